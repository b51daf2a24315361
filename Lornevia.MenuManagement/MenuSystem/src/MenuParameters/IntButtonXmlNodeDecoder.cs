/*
 * Decodes whole-number attribute texts with the invariant culture. Text such as "3.5", an empty
 * string or null gives 0. The service provider passed to the constructor is not used.
 */
using System;
using System.Globalization;

namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// Decoder of a whole-number parameter.
    /// </summary>
    public class IntButtonXmlNodeDecoder : ButtonXmlNodeDecoder<int>
    {
        public IntButtonXmlNodeDecoder(IServiceProvider serviceProvider)
        {
        }

        protected override int ConvertValue(string text)
        {
            int value;
            // NumberStyles.Integer allows a sign and surrounding spaces, so " -4 " parses to -4.
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }
    }
}
