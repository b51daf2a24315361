using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    /// <summary> Hands out the alarm operation of each alarm type </summary>
    public interface IAlarmManager
    {
        IAlarmOperation GetAlarmOperation(AlarmType alarmType);
    }
}
