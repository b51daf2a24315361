namespace Lornevia.CommonAndInterfaces.Interop.RegionManagement
{
    /// <summary>
    /// The per-channel data fields of an integration region.
    /// </summary>
    public enum regionDataFields
    {
        IntRegion_EditingState
    }
}
