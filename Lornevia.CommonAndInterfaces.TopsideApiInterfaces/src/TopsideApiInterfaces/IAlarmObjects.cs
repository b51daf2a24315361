namespace Lornevia.TopsideApiInterfaces
{
    /// <summary>
    /// Provides functionality to get info about position objects that are alarms
    /// </summary>
    public interface IAlarmObjects
    {
        /// <summary>
        /// Getting upsdated alarm objects
        /// </summary>
        event AlarmObjectsUpdatedDataEventHandler OnObjectAlarmsUpdated;
    }
}
