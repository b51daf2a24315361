using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// One item of a pick list: the shown (translated) text, a default mark and the untranslated text.
    /// </summary>
    public class ParameterShowValues : IParameterShowValues
    {
        public ParameterShowValues(string theValue, string defaultSign, string untranslatedValue)
        {
            TheValue = theValue;
            DefaultSign = defaultSign;
            UntranslatedValue = untranslatedValue;
        }

        public string DefaultSign { get; set; }

        public string TheValue { get; set; }

        public string UntranslatedValue { get; private set; }
    }
}
