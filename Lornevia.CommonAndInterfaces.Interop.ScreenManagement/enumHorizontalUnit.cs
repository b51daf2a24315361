namespace Lornevia.CommonAndInterfaces.Interop.ScreenManagement
{
    /// <summary>
    /// Unit of the horizontal (time) interval.
    /// </summary>
    public enum enumHorizontalUnit
    {
        HUnitMinutes,
    }
}
