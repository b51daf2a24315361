namespace Lornevia.CommonAndInterfaces.Interop.ScreenManagement
{
    /// <summary>
    /// The overlay kinds of a channel window: the surface echogram and the second (bottom
    /// expansion) echogram.
    /// </summary>
    public enum ScreenOverlayDf
    {
        ScreenOverlayEchogramView = 1,
        ScreenOverlayEchogramView2 = 2
    }
}
