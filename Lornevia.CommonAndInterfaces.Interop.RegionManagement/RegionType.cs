namespace Lornevia.CommonAndInterfaces.Interop.RegionManagement
{
    /// <summary>
    /// The shape of an integration region.
    /// </summary>
    public enum RegionType
    {
        LAYER,
        SCHOOL_BOX
    }
}
