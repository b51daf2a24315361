namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    using System;

    /// <summary>
    /// Delegate for cable length change.
    /// </summary>
    /// <param name="cableLength">New cable length in meters.</param>
    public delegate void OnCraneAndWinchCableLengthEventHandler(double cableLength);

    /// <summary>
    /// Delegate for running state changed.
    /// </summary>
    /// <param name="runningState">New running state.</param>
    public delegate void OnCraneAndWinchRunningStateEventHandler(CraneAndWinchCableRunningState runningState);

    /// <summary>
    /// Delegate for alarm state changed.
    /// </summary>
    /// <param name="alarmState">New alarm state.</param>
    public delegate void OnCraneAndWinchAlarmStateEventHandler(CraneAndWinchCableAlarmState alarmState);

    /// <summary>
    /// Delegate for alarm sound enabled/disable.
    /// </summary>
    /// <param name="audioOn">True if audio alarm should be on.</param>
    public delegate void OnCraneAndWinchAlarmAudioOnEventHandler(bool audioOn);
}
