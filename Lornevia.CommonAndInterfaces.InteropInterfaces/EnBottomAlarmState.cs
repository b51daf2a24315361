namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// Values of the bottom alarm state parameter (0=Disabled, 1=Off, 2=On).
    /// </summary>
    public enum EnBottomAlarmState
    {
        enBottomAlarmStateDisabled = 0,
        enBottomAlarmStateNotActive = 1,
        enBottomAlarmStateOn = 2,
    }
}
