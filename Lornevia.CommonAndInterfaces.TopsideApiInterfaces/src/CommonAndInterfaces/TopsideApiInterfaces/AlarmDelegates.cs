namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    using System;
    using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

    /// <summary> Delegate for alarm limit change. </summary>
    /// <param name="alarmLimit">New limit in radians.</param>
    public delegate void OnAlarmLimitEventHandler(double alarmLimit);

    /// <summary> Delegate for alarm sound enabled/disable. </summary>
    /// <param name="audioOn">True if audio alarm should be on.</param>
    public delegate void OnAlarmSoundEnabledEventHandler(bool audioOn);

    /// <summary> Delegate for alarm state changed. </summary>
    /// <param name="alarmState">New alarm state.</param>
    public delegate void OnAlarmStateEventHandler(AlarmState alarmState);
}
