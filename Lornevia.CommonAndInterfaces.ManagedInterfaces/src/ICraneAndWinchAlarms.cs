/*
 * Reports crane and winch alarm states and link quality, each with its own change event, and
 * resets a given set of alarms.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface ICraneAndWinchAlarms
    {
        event AlarmChangedHandler AlarmStatusChanged;

        bool GetAlarmState(CraneAndWinchAlarms type);
        IAlarmItemInfo[] GetActiveAlarms();

        event LinkQualityChangedHandler LinkQualityChanged;

        LinkQuality GetLinkQuality();
        bool ResetAlarms(IAlarmItemInfo[] alarms);
    }
}
