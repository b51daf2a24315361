namespace Lornevia.CommonAndInterfaces.Interop.EKDefinitions
{
    /// <summary>
    /// Vertical is 0 and is therefore the default.
    /// </summary>
    public enum enumTransducerOrientation
    {
        Vertical,
        Port,
        Starboard,
        Horizontal,
        // The side-scan and bottom-looking orientations that 050 and 063 tell apart by name.
        BottomSideScan,
        UpperSideScan,
        Bottom,
    }
}
