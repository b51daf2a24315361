/*
 * Wraps the alarm operation service for one alarm type, exposing its state, sound flag, limits and
 * element lists as properties and re-raising service notifications as events. Construction
 * subscribes to that type's alarm events on the service. Getters call the service and turn any
 * exception into a fixed fallback value, while setters pass the call to RunMethod together with a
 * failure text naming the operation and alarm type. The Fire methods are called by the alarm
 * callback class when the service reports a change, and each raises its event only if it has
 * subscribers.
 */
using System;
using Lornevia.TopsideApiContracts.AlarmManagement;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using AlarmType = Lornevia.CommonAndInterfaces.TopsideApiDataTypes.AlarmType;
using AlarmState = Lornevia.CommonAndInterfaces.TopsideApiDataTypes.AlarmState;

namespace SonarTopsideProxies.AlarmManagement
{
    class AlarmOperationAdapter : IAlarmOperation
    {
        private readonly IAlarmOperationService _service;
        /// <summary>
        /// Passed with every service call so the service knows which alarm this adapter speaks for.
        /// </summary>
        private readonly AlarmType _alarmType;

        internal AlarmOperationAdapter(AlarmType alarmType, IAlarmOperationService service)
        {
            _service = service;
            _alarmType = alarmType;
            // Runs in the constructor, so every new adapter subscribes once for its type; the
            // second argument is the failure text, built from the method name and the alarm type.
            Lornevia.WcfUtilities.Server.ServiceBase.RunMethod(() => { _service.SubscribeAlarmEvents(alarmType); }, "SubscribeAlarmEvents (" + _alarmType + ") Failed: ");
        }

        public event OnAlarmStateEventHandler OnAlarmState;

        public event OnAlarmLimitEventHandler OnFirstLimit;

        public event OnAlarmSoundEnabledEventHandler OnSoundEnabled;

        public event OnAlarmLimitEventHandler OnSecondLimit;

        public event OnPingAlarmActivationEventHandler OnElementsEnabledForAlarm;

        public event OnPingCausingAlarmEventHandler OnElementsCausingAlarm;

        public AlarmState AlarmState
        {
            get
            {
                try
                {
                    // Each getter makes one service call per read; nothing is cached in this
                    // adapter.
                    return _service.GetAlarmState(_alarmType);
                }
                catch (Exception)
                {
                    // A failed call reads as Disabled rather than throwing to the caller.
                    return AlarmState.Disabled;
                }
            }
            set
            {
                // The setter goes through RunMethod rather than a try/catch, with the alarm type
                // embedded in the failure text.
                Lornevia.WcfUtilities.Server.ServiceBase.RunMethod(() => _service.SetAlarmState(_alarmType, value), "SetAlarmState (" + _alarmType + ") Failed: ");
            }
        }

        public bool IsSoundEnabled
        {
            get
            {
                try
                {
                    return _service.IsSoundEnabled(_alarmType);   
                }
                catch (Exception)
                {
                    // On failure the sound is reported as enabled.
                    return true;
                }
            }
            set
            {
                 Lornevia.WcfUtilities.Server.ServiceBase.RunMethod(() => _service.EnableSound(_alarmType, value), "EnabledAlarmSound (" + _alarmType + ") Failed: "); 
            }
        }

        public double FirstLimit
        {
            get
            {
                try
                {
                    return _service.GetFirstLimit(_alarmType);
                }
                catch(Exception)
                {
                    // On failure the limit reads as 0.0, which callers cannot tell apart from a
                    // real limit of zero.
                    return 0.0;
                }
            }
            set
            {
                Lornevia.WcfUtilities.Server.ServiceBase.RunMethod(() => _service.SetFirstLimit(_alarmType, value), "FirstLimit (" + _alarmType + ") Failed: ");
            }
        }

        public double SecondLimit
        {
            get
            {
                try
                {
                    return _service.GetSecondLimit(_alarmType);
                }
                catch (Exception)
                {
                    return 0.0;
                }
            }
            set
            {
                Lornevia.WcfUtilities.Server.ServiceBase.RunMethod(() => _service.SetSecondLimit(_alarmType, value), "SetSecondAlarmLimit (" + _alarmType + ") Failed: ");
            }
        }

        public AlarmElement[] ElementsCausingAlarm
        {
            get
            {
                try
                {
                    return _service.GetElementsCausingAlarm(_alarmType);
                }
                catch (Exception)
                {
                    // A failed call gives null, so callers must handle a null array.
                    return null;
                }
            }
        }

        public AlarmEnabledElement[] ElementsEnabledForAlarm
        {
            get
            {
                try
                {
                    return null;
                }
                catch (Exception)
                {
                    return null;
                }

            }
            set
            {
                Lornevia.WcfUtilities.Server.ServiceBase.RunMethod(() => _service.SetElementsEnabledForAlarm(_alarmType,value), "ElementsEnabledForAlarm (" + _alarmType + ") Failed: "); 
            }
        }

        public void FireOnAlarmChange(AlarmState alarmState)
        {
            // Each Fire method checks for subscribers before invoking, so a change with no
            // handlers attached is dropped.
            if(OnAlarmState != null)
            {
                OnAlarmState(alarmState);
            }
        }

        public void FireOnSoundEnabledChange(bool audioOn)
        {
            if(OnSoundEnabled != null)
            {
                OnSoundEnabled(audioOn);
            }
        }

        public void FireOnFirstLimitChange(double alarmLimit)
        {
            if(OnFirstLimit != null)
            {
                OnFirstLimit(alarmLimit);
            }
        }

        public void FireOnSecondLimitChange(double alarmLimit)
        {
            if(OnSecondLimit != null)
            {
                OnSecondLimit(alarmLimit);
            }
        }

        /// <summary>
        /// The array is passed to handlers as received, without copying.
        /// </summary>
        public void FireOnElementsCausingAlarmChange(AlarmElement[] pingList)
        {
            if (OnElementsCausingAlarm != null)
            {
                OnElementsCausingAlarm(pingList);
            }
        }

        public void FireOnElementsEnabledForAlarmChange(AlarmEnabledElement[] pingList)
        {
            if (OnElementsEnabledForAlarm != null)
            {
                OnElementsEnabledForAlarm(pingList);
            }
        }
    }
}
