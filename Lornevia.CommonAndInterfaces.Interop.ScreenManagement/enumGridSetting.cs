namespace Lornevia.CommonAndInterfaces.Interop.ScreenManagement
{
    /// <summary>
    /// How the display grid is set.
    /// </summary>
    public enum enumGridSetting
    {
        GridSettingSameAsPingLogInterval,
    }
}
