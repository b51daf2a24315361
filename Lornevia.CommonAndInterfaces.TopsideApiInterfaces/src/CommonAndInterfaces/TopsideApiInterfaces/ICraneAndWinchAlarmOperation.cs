/*
 * Each state has an event and a FireOn method that takes the new value, so an implementer raises
 * the event through that method. Cable length has an event and a Fire method but no property.
 */
namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    /// <summary> The crane and winch cable alarm: its alarm and running state, cable length and sound </summary>
    public interface ICraneAndWinchAlarmOperation
    {
        event OnCraneAndWinchAlarmStateEventHandler OnCraneAndWinchAlarmState;
        event OnCraneAndWinchRunningStateEventHandler OnCraneAndWinchRunningState;
        event OnCraneAndWinchCableLengthEventHandler OnCraneAndWinchCableLength;
        event OnCraneAndWinchAlarmAudioOnEventHandler OnCraneAndWinchAlarmAudioOn;

        CraneAndWinchCableAlarmState CraneAndWinchCableAlarmState { get; set; }
        CraneAndWinchCableRunningState CraneAndWinchCableRunningState { get; set; }
        /// <summary>
        /// This flag has no event or Fire method of its own.
        /// </summary>
        bool ClearCraneAndWinchCableAlarmState { get; set; }
        bool AudioAlarmForCraneAndWinchIsOn { get; set; }

        void FireOnCraneAndWinchAlarmChange(CraneAndWinchCableAlarmState alarmState);
        void FireOnCraneAndWinchRunningChange(CraneAndWinchCableRunningState runningState);
        void FireOnCraneAndWinchCableLengthChange(double cableLength);
        void FireOnCraneAndWinchAlarmAudioOnChange(bool audioOn);
    }
}
