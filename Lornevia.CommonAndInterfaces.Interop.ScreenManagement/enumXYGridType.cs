namespace Lornevia.CommonAndInterfaces.Interop.ScreenManagement
{
    /// <summary>
    /// What the display grid follows.
    /// </summary>
    public enum enumXYGridType
    {
        XYGridApplProcessingSettings,
    }
}
