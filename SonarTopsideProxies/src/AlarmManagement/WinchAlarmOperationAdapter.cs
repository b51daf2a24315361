/*
 * Holds crane and winch cable alarm values and raises events for their changes. The state and flag
 * properties are plain stored values, not forwarded to the service, and each public Fire method
 * calls a protected virtual raiser so subclasses can change how events are raised.
 */
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.TopsideApiContracts.AlarmManagement;
using Lornevia.WcfUtilities.Client;

namespace SonarTopsideProxies.AlarmManagement
{
    internal delegate void OnRunMethodErrorHandler(string errorMessage);

    internal class WinchAlarmOperationAdapter : ICraneAndWinchAlarmOperation
    {
        /// <summary>
        /// Raised through OnOnRunMethodError with the error text.
        /// </summary>
        internal event OnRunMethodErrorHandler OnRunMethodError;

        protected virtual void OnOnRunMethodError(string errormessage)
        {
            // Copying the handler to a local before the null check keeps the invoke from seeing
            // null if the last subscriber leaves in between; the other raisers follow the same
            // pattern.
            OnRunMethodErrorHandler handler = OnRunMethodError;
            if (handler != null) handler(errormessage);
        }

        internal WinchAlarmOperationAdapter(IAlarmOperationService service)
        {
            // Stored as given; null is not rejected here.
            Service = service;
        }

        public event OnCraneAndWinchRunningStateEventHandler OnCraneAndWinchRunningState;

        public event OnCraneAndWinchAlarmStateEventHandler OnCraneAndWinchAlarmState;

        public event OnCraneAndWinchCableLengthEventHandler OnCraneAndWinchCableLength;

        public event OnCraneAndWinchAlarmAudioOnEventHandler OnCraneAndWinchAlarmAudioOn;

        protected virtual void OnOnCraneAndWinchAlarmState(CraneAndWinchCableAlarmState alarmstate)
        {
            OnCraneAndWinchAlarmStateEventHandler handler = OnCraneAndWinchAlarmState;
            if (handler != null) handler(alarmstate);
        }

        protected virtual void OnOnCraneAndWinchRunningState(CraneAndWinchCableRunningState runningstate)
        {
            OnCraneAndWinchRunningStateEventHandler handler = OnCraneAndWinchRunningState;
            if (handler != null) handler(runningstate);
        }

        protected virtual void OnOnCraneAndWinchCableLength(double cablelength)
        {
            OnCraneAndWinchCableLengthEventHandler handler = OnCraneAndWinchCableLength;
            if (handler != null) handler(cablelength);
        }

        protected virtual void OnOnCraneAndWinchAlarmAudioOn(bool audioon)
        {
            OnCraneAndWinchAlarmAudioOnEventHandler handler = OnCraneAndWinchAlarmAudioOn;
            if (handler != null) handler(audioon);
        }

        /// <summary>
        /// Setting these properties raises none of the events; only the Fire methods do.
        /// </summary>
        public CraneAndWinchCableAlarmState CraneAndWinchCableAlarmState { get; set; }
        public CraneAndWinchCableRunningState CraneAndWinchCableRunningState { get; set; }
        public bool ClearCraneAndWinchCableAlarmState { get; set; }
        public bool AudioAlarmForCraneAndWinchIsOn { get; set; }
        public IAlarmOperationService Service { get; set; }

        /// <summary>
        /// Makes the protected raiser callable from outside with a new alarm state, adding nothing
        /// else.
        /// </summary>
        public void FireOnCraneAndWinchAlarmChange(CraneAndWinchCableAlarmState alarmState)
        {
            OnOnCraneAndWinchAlarmState(alarmState);
        }

        public void FireOnCraneAndWinchRunningChange(CraneAndWinchCableRunningState runningState)
        {
            OnOnCraneAndWinchRunningState(runningState);
        }

        public void FireOnCraneAndWinchCableLengthChange(double cableLength)
        {
            // For example, FireOnCraneAndWinchCableLengthChange(12.5) invokes every
            // OnCraneAndWinchCableLength handler with 12.5.
            OnOnCraneAndWinchCableLength(cableLength);
        }

        public void FireOnCraneAndWinchAlarmAudioOnChange(bool audioOn)
        {
            OnOnCraneAndWinchAlarmAudioOn(audioOn);
        }
    }
}
