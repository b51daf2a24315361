using System;

namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// Decoder of an on/off parameter ("1" or "true" is on).
    /// </summary>
    public class BoolButtonXmlNodeDecoder : ButtonXmlNodeDecoder<bool>
    {
        public BoolButtonXmlNodeDecoder(IServiceProvider serviceProvider)
        {
        }

        protected override bool ConvertValue(string text)
        {
            return text == "1" || text == "true";
        }
    }
}
