namespace Lornevia.CommonAndInterfaces.Interop.ParameterText
{
    /// <summary>
    /// Holds the regions manager's parameter names. Each returns null when the native table has no
    /// entry for it.
    /// </summary>
    public class RegionManager
    {
        /// <summary>
        /// The target list a background layer hands out. A fresh string is returned on each read.
        /// </summary>
        public static unsafe string TargetData
        {
            get { return CommonTexts.RegionManager.TargetData == null ? null : new string(CommonTexts.RegionManager.TargetData); }
        }
    }
}
