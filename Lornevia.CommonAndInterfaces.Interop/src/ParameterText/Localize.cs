/*
 * Publishes the single language text from CommonTexts.Localize as a static string: null when the
 * source field is null, otherwise a new copy.
 */
namespace Lornevia.CommonAndInterfaces.Interop.ParameterText
{
    public class Localize
    {
        public static unsafe string LanguageString
        {
            get { return CommonTexts.Localize.LanguageString == null ? null : new string(CommonTexts.Localize.LanguageString); }
        }
    }
}
