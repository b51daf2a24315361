namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    /// <summary>
    /// Alarm state of the crane and winch cable, as the CraneAndWinchCableAlarmState parameter
    /// carries it.
    /// </summary>
    public enum CraneAndWinchCableAlarmState
    {
    }
}
