/*
 * Exposes the view position texts from CommonTexts.ViewPosition as static string properties, each
 * null for a null source field and a new copy otherwise.
 */
namespace Lornevia.CommonAndInterfaces.Interop.ParameterText
{
    public class ViewPosition
    {
        /// <summary>
        /// LeftString, TopString, WidthString and HeightString each read their own field and are
        /// independent of the ScreenManagement view size texts.
        /// </summary>
        public static unsafe string LeftString
        {
            get { return CommonTexts.ViewPosition.LeftString == null ? null : new string(CommonTexts.ViewPosition.LeftString); }
        }

        public static unsafe string TopString
        {
            get { return CommonTexts.ViewPosition.TopString == null ? null : new string(CommonTexts.ViewPosition.TopString); }
        }

        public static unsafe string WidthString
        {
            get { return CommonTexts.ViewPosition.WidthString == null ? null : new string(CommonTexts.ViewPosition.WidthString); }
        }

        public static unsafe string HeightString
        {
            get { return CommonTexts.ViewPosition.HeightString == null ? null : new string(CommonTexts.ViewPosition.HeightString); }
        }
    }
}
