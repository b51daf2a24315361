/*
 * Surfaces the menu-control texts held in CommonTexts.MenuControl as static string properties.
 * Each getter checks only its own source field for null before copying it.
 */
namespace Lornevia.CommonAndInterfaces.Interop.ParameterText
{
    public class MenuControl
    {
        /// <summary>
        /// A null source yields null here, not an empty string, so callers must check for null
        /// before using the result.
        /// </summary>
        public static unsafe string LookUpPathString
        {
            get { return CommonTexts.MenuControl.LookUpPathString == null ? null : new string(CommonTexts.MenuControl.LookUpPathString); }
        }

        public static unsafe string MyLocationString
        {
            get { return CommonTexts.MenuControl.MyLocationString == null ? null : new string(CommonTexts.MenuControl.MyLocationString); }
        }

        public static unsafe string ColorScaleDialogString
        {
            get { return CommonTexts.MenuControl.ColorScaleDialogString == null ? null : new string(CommonTexts.MenuControl.ColorScaleDialogString); }
        }

        public static unsafe string DeleteLayerString
        {
            get { return CommonTexts.MenuControl.DeleteLayerString == null ? null : new string(CommonTexts.MenuControl.DeleteLayerString); }
        }
    }
}
