namespace Lornevia.CommonAndInterfaces.Interop.RegionManagement
{
    /// <summary>
    /// The core's region manager: holds the integration regions drawn in the echogram.
    /// </summary>
    public interface IRegionManager
    {
        /// <summary>
        /// The region selected now (an IIntegrationRegion), or null.
        /// </summary>
        void GetSelectedRegion(ref object region);
    }
}
