namespace Lornevia.CommonAndInterfaces.Interop.RegionManagement
{
    /// <summary>
    /// The shape of an integration region.
    /// </summary>
    public enum RegionType
    {
        LAYER,
        SCHOOL_BOX,
        // The interpretation form's (051) names: a layer, a school box, and a region not yet interpreted.
        Layer = LAYER,
        School = SCHOOL_BOX,
        Uninterpreted
    }
}
