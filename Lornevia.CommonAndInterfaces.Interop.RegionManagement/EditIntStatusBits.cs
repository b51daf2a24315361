namespace Lornevia.CommonAndInterfaces.Interop.RegionManagement
{
    /// <summary>
    /// The bits of a region's editing state.
    /// </summary>
    public enum EditIntStatusBits
    {
        /// <summary>
        /// The region is left out of the integration.
        /// </summary>
        RIDF_EXCLUDED = 0x1
    }
}
