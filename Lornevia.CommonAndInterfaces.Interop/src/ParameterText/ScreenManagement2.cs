/*
 * Exposes further screen texts from CommonTexts.ScreenManagement2 as static string properties.
 * Each returns null for a null source field and a new managed copy otherwise, independent of the
 * ScreenManagement class.
 */
namespace Lornevia.CommonAndInterfaces.Interop.ParameterText
{
    public class ScreenManagement2
    {
        public static unsafe string ModeControlString
        {
            get { return CommonTexts.ScreenManagement2.ModeControlString == null ? null : new string(CommonTexts.ScreenManagement2.ModeControlString); }
        }

        public static unsafe string LowerEchogramString
        {
            get
            {
                return CommonTexts.ScreenManagement2.LowerEchogramString == null ? null : new string(CommonTexts.ScreenManagement2.LowerEchogramString);
            }
        }

        public static unsafe string UpperEchogramString
        {
            get
            {
                return CommonTexts.ScreenManagement2.UpperEchogramString == null ? null : new string(CommonTexts.ScreenManagement2.UpperEchogramString);
            }
        }

        /// <summary>
        /// This reads CommonTexts.ScreenManagement2.PaletteString, which is a different field from
        /// ScreenManagement.PaletteString.
        /// </summary>
        public static unsafe string PaletteString
        {
            get { return CommonTexts.ScreenManagement2.PaletteString == null ? null : new string(CommonTexts.ScreenManagement2.PaletteString); }
        }

        /// <summary>
        /// SelectedPaletteString and ColorSchemeString are independent texts; neither getter
        /// relates them to PaletteString.
        /// </summary>
        public static unsafe string SelectedPaletteString
        {
            get
            {
                return CommonTexts.ScreenManagement2.SelectedPaletteString == null ? null : new string(CommonTexts.ScreenManagement2.SelectedPaletteString);
            }
        }

        public static unsafe string ColorSchemeString
        {
            get
            {
                return CommonTexts.ScreenManagement2.ColorSchemeString == null ? null : new string(CommonTexts.ScreenManagement2.ColorSchemeString);
            }
        }
    }
}
