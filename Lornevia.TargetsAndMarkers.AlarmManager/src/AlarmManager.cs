/*
 * Hands out alarm operation objects by alarm type, and publishes crane and winch alarm data as
 * events. AlarmManager receives the service provider in AcquireServices. GetAlarmOperation then
 * either takes track and object alarms from an IAlarmOperations service or builds a
 * BottomAlarmOperation, and it caches each non-null result per type. WinchAlarmOperation binds
 * parameter proxies under the CraneAndWinchController path, and four of them re-raise their value
 * changes as typed events. The bottom and winch operations need AcquireServices to have run first,
 * because they read services from the stored provider when they are built.
 */
using System;
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;

namespace Lornevia.TargetsAndMarkers.AlarmManager
{
    /// <summary>
    /// Among the run-control methods only AcquireServices does any work; the others just return
    /// true.
    /// </summary>
    public class AlarmManager : IAlarmManager, IComponentRunControl
    {
        /// <summary>
        /// Holds the operations already handed out. Only non-null operations are stored, so every
        /// later call for a type returns the same instance.
        /// </summary>
        private readonly Dictionary<AlarmType, IAlarmOperation> _alarmOperations =
            new Dictionary<AlarmType, IAlarmOperation>();

        /// <summary>
        /// Set in AcquireServices and null until then.
        /// </summary>
        private IServiceProvider _integrator;
        /// <summary>
        /// Null when the provider has no IAlarmOperations service or returns an object of another
        /// type, because of the as cast.
        /// </summary>
        private IAlarmOperations _positionObjectsAlarmOperations;

        /// <summary>
        /// Returns the cached operation for the type if there is one; otherwise it picks a source
        /// by type and caches the result. A type not listed in the switch gives null.
        /// </summary>
        public IAlarmOperation GetAlarmOperation(AlarmType alarmType)
        {
            IAlarmOperation alarmOperation = null;

            if (_alarmOperations.ContainsKey(alarmType) == false)
            {
                switch (alarmType)
                {
                    case AlarmType.TrackAlarm:
                        // Without an IAlarmOperations service the result stays null and nothing is
                        // cached, so a later call made after AcquireServices has found the service
                        // looks it up again.
                        if (_positionObjectsAlarmOperations != null)
                        {
                            alarmOperation = _positionObjectsAlarmOperations.TrackAlarmOperation;
                        }
                        break;
                    case AlarmType.ObjectAlarm:
                        if (_positionObjectsAlarmOperations != null)
                        {
                            alarmOperation = _positionObjectsAlarmOperations.ObjectAlarmOperation;
                        }
                        break;
                    // Each of the three bottom types gets its own BottomAlarmOperation. All three
                    // are built the same way and read the same parameter paths, but they are
                    // separate objects with separate event subscribers.
                    case AlarmType.BottomAlarm:
                        alarmOperation = new BottomAlarmOperation(_integrator);
                        break;
                    case AlarmType.BottomDepthAlarm:
                        alarmOperation = new BottomAlarmOperation(_integrator);
                        break;
                    case AlarmType.BottomProfileAlarm:
                        alarmOperation = new BottomAlarmOperation(_integrator);
                        break;
                }

                // Caching only non-null results means a missing source is never remembered as
                // absent.
                if (alarmOperation != null)
                {
                    _alarmOperations.Add(alarmType, alarmOperation);
                }
            }
            else
            {
                alarmOperation = _alarmOperations[alarmType];
            }

            return alarmOperation;
        }

        /// <summary>
        /// Builds a new WinchAlarmOperation, with its own parameter subscriptions, on every call;
        /// nothing is cached here.
        /// </summary>
        public ICraneAndWinchAlarmOperation GetCraneAndWinchAlarmOperation()
        {
            return new WinchAlarmOperation(_integrator);
        }

        #region IComponentRunControl Interface
        public bool LoadConfiguration(IHierarchicalParameterStg stg)
        {
            //no configuration to load
            return true;
        }

        /// <summary>
        /// Returns true even when the IAlarmOperations service is absent.
        /// </summary>
        public bool AcquireServices(IServiceProvider integrator)
        {
            _integrator = integrator;

            _positionObjectsAlarmOperations =
                integrator.GetService(typeof (IAlarmOperations)) as IAlarmOperations;

            return true;
        }

        public bool Start()
        {
            return true;
        }

        public bool Stop()
        {
            return true;
        }

        public bool ReleaseServices()
        {
            return true;
        }
        #endregion
    }



    /// <summary>
    /// Publishes the crane and winch cable alarm state, running state, cable length and alarm sound
    /// flag as events fed by parameter proxies.
    /// </summary>
    public class WinchAlarmOperation : ICraneAndWinchAlarmOperation
    {
        private readonly IIntParameterProxy _craneAndWinchCableAlarmState = new IntParameterProxy();
        private readonly IIntParameterProxy _craneAndWinchCableRunningState = new IntParameterProxy();
        private readonly IBoolParameterProxy _clearCraneAndWinchCableAlarmState = new BoolParameterProxy();
        private readonly IDoubleParameterProxy _craneAndWinchCableLength = new DoubleParameterProxy();
        private readonly IBoolParameterProxy _craneAndWinchAlarmAudioIsOnParameterProxy = new BoolParameterProxy();
        private readonly IServiceProvider _integrator;

        public event OnCraneAndWinchAlarmStateEventHandler OnCraneAndWinchAlarmState;
        public event OnCraneAndWinchRunningStateEventHandler OnCraneAndWinchRunningState;
        public event OnCraneAndWinchCableLengthEventHandler OnCraneAndWinchCableLength;
        public event OnCraneAndWinchAlarmAudioOnEventHandler OnCraneAndWinchAlarmAudioOn;
        /// <summary>
        /// These four properties are plain stored values. Nothing in this class writes them from
        /// parameter changes, so they hold only what callers assign.
        /// </summary>
        public CraneAndWinchCableAlarmState CraneAndWinchCableAlarmState { get; set; }
        public CraneAndWinchCableRunningState CraneAndWinchCableRunningState { get; set; }
        public bool ClearCraneAndWinchCableAlarmState { get; set; }
        public bool AudioAlarmForCraneAndWinchIsOn { get; set; }

        /// <summary>
        /// Parameters are bound and subscribed during construction, so events can fire as soon as
        /// handlers are attached.
        /// </summary>
        public WinchAlarmOperation(IServiceProvider integrator)
        {
            _integrator = integrator;
            InitializeParameters();
        }

        private void InitializeParameters()
        {
            var uiParametersSet = new ParameterProxySet(_integrator.GetService(typeof (IParameterServerDN)));
            // Without an ICraneAndWinchController service no proxy is added or hooked, yet the
            // empty set is still subscribed, so no parameter change raises any event.
            if (_integrator.GetService(typeof (ICraneAndWinchController)) != null)
            {
                uiParametersSet.Add(
                    _craneAndWinchCableAlarmState.Initialize("CraneAndWinchController/AlarmMonitor/CraneAndWinchCableAlarmState"));
                uiParametersSet.Add(
                    _craneAndWinchCableRunningState.Initialize("CraneAndWinchController/CraneAndWinchCableRunningState"));
                uiParametersSet.Add(
                    _clearCraneAndWinchCableAlarmState.Initialize("CraneAndWinchController/AlarmMonitor/ClearCraneAndWinchCableAlarmState"));
                uiParametersSet.Add(
                    _craneAndWinchCableLength.Initialize("CraneAndWinchController/CableLength"));
                uiParametersSet.Add(
                    _craneAndWinchAlarmAudioIsOnParameterProxy.Initialize("CraneAndWinchController/AlarmMonitor/EnableMessageSound"));

                // The clear-alarm proxy is registered but gets no change handler, so only four
                // values raise events.
                _craneAndWinchCableAlarmState.ValueChangeEvent += CraneAndWinchCableAlarmStateValueChangeEvent;
                _craneAndWinchCableRunningState.ValueChangeEvent += CraneAndWinchCableRunningStateValueChangeEvent;
                _craneAndWinchCableLength.ValueChangeEvent += CraneAndWinchCableLengthValueChangeEvent;
                _craneAndWinchAlarmAudioIsOnParameterProxy.ValueChangeEvent += CraneAndWinchAlarmAudioIsOnParameterProxyValueChangeEvent;
            }
            uiParametersSet.Subscribe("local");
        }

        /// <summary>
        /// parameterValue arrives boxed, and the null check skips empty updates before unboxing.
        /// </summary>
        private void CraneAndWinchAlarmAudioIsOnParameterProxyValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // Only an int equal to exactly 1 counts as on, so 0, or any other value such as 2,
            // raises the event with false.
            var audioIsOnAsInt = args.parameterValue;
            if (audioIsOnAsInt == null)
                return;
            
            // the int is 0 or 1, indicating state being false or true;

            FireOnCraneAndWinchAlarmAudioOnChange((int)audioIsOnAsInt == 1);
        }


        private void CraneAndWinchCableLengthValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            var cableLength = args.parameterValue;
            if (cableLength == null) 
                return;
            // The cast unboxes, so the parameter has to deliver a boxed double; a boxed int would
            // throw InvalidCastException.
            FireOnCraneAndWinchCableLengthChange((double)cableLength);
        }

        private void CraneAndWinchCableRunningStateValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            var newValue = args.parameterValue;
            if (newValue == null)
                return;
            // The boxed value is cast straight to the enum, so the raw number becomes the enum
            // value with no range check.
            FireOnCraneAndWinchRunningChange((CraneAndWinchCableRunningState)newValue);
        }

        private void CraneAndWinchCableAlarmStateValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            var newValue = args.parameterValue;
            if (newValue == null)
                return;
            FireOnCraneAndWinchAlarmChange((CraneAndWinchCableAlarmState)newValue);
        }

        /// <summary>
        /// Each Fire method raises its event only when a handler is attached. Being public, they
        /// can also be called from outside the proxy handlers to raise the events directly.
        /// </summary>
        public void FireOnCraneAndWinchAlarmChange(CraneAndWinchCableAlarmState alarmState)
        {
            if (OnCraneAndWinchAlarmState != null)
                OnCraneAndWinchAlarmState(alarmState);
        }

        public void FireOnCraneAndWinchRunningChange(CraneAndWinchCableRunningState runningState)
        {
            if (OnCraneAndWinchRunningState != null)
                OnCraneAndWinchRunningState(runningState);
        }

        public void FireOnCraneAndWinchCableLengthChange(double cableLength)
        {
            if (OnCraneAndWinchCableLength != null)
                OnCraneAndWinchCableLength(cableLength);
        }

        public void FireOnCraneAndWinchAlarmAudioOnChange(bool audioOn)
        {
            if (OnCraneAndWinchAlarmAudioOn != null)
                OnCraneAndWinchAlarmAudioOn(audioOn);
        }

    }
}
