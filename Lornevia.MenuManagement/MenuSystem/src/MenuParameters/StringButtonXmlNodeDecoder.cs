using System;

namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// Decoder of a text parameter; the attribute texts are the values.
    /// </summary>
    public class StringButtonXmlNodeDecoder : ButtonXmlNodeDecoder<string>
    {
        public StringButtonXmlNodeDecoder(IServiceProvider serviceProvider)
        {
        }

        protected override string ConvertValue(string text)
        {
            return text;
        }
    }
}
