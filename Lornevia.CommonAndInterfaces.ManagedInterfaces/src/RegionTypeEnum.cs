namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// The kinds of region as the regions manager's channels name them; each is a RegionType2.
    /// </summary>
    public enum RegionTypeEnum
    {
        DepthLayerRegion = (int)RegionType2.DepthLayer,
    }
}
