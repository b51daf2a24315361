/*
 * Serves as the client-side callback for alarm events and hands out one adapter per alarm type,
 * built on first request and kept in a locked dictionary. Each incoming Notify call looks up the
 * cached adapter for its type and raises the matching event on it, while crane and winch cable
 * notifications are dropped here. The Service property must be set before any adapter is
 * requested, because each adapter keeps the service it is given at construction.
 */
using System.Collections.Generic;
using Lornevia.WcfUtilities.Client;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.TopsideApiContracts.AlarmManagement;
using AlarmType = Lornevia.CommonAndInterfaces.TopsideApiDataTypes.AlarmType;
using AlarmState = Lornevia.CommonAndInterfaces.TopsideApiDataTypes.AlarmState;

namespace SonarTopsideProxies.AlarmManagement
{
    class AlarmManagementServiceCallback : ServiceCallbackBase, IAlarmOperationServiceCallback, IAlarmManager
    {
        /// <summary>
        /// Holds AlarmOperationAdapter or WinchAlarmOperationAdapter instances as object, keyed by
        /// alarm type; every read and write happens while this dictionary is locked.
        /// </summary>
        private readonly Dictionary<AlarmType, object> _alarmOperationAdapters = new Dictionary<AlarmType, object>();

        public IAlarmOperationService Service { get; set; }

        /// <summary>
        /// Clears the cache, so a later Get call builds a fresh adapter, and the
        /// AlarmOperationAdapter constructor then subscribes to that type's events again.
        /// </summary>
        public void Terminate()
        {
            lock (_alarmOperationAdapters)
            {
                _alarmOperationAdapters.Clear();
            }
        }

        public IAlarmOperation GetAlarmOperation(AlarmType alarmType)
        {
            lock (_alarmOperationAdapters)
            {
                if(!_alarmOperationAdapters.ContainsKey(alarmType))
                {
                    // The adapter takes the current Service value; setting Service afterwards does
                    // not reach adapters already cached.
                    var adapter = new AlarmOperationAdapter(alarmType, Service);
                    _alarmOperationAdapters.Add(alarmType, adapter);
                }
                return (IAlarmOperation)_alarmOperationAdapters[alarmType];
            }
        }

        public ICraneAndWinchAlarmOperation GetCraneAndWinchAlarmOperation()
        {
            lock (_alarmOperationAdapters)
            {
                if (!_alarmOperationAdapters.ContainsKey(AlarmType.CraneAndWinchCable))
                {
                    var adapter = new WinchAlarmOperationAdapter(Service);
                    _alarmOperationAdapters.Add(AlarmType.CraneAndWinchCable, adapter);
                }
                return (ICraneAndWinchAlarmOperation)_alarmOperationAdapters[AlarmType.CraneAndWinchCable];
            }
        }

        /// <summary>
        /// The cached adapter of this type as IAlarmOperation, looked up under the lock.
        /// </summary>
        private IAlarmOperation AlarmOperation(AlarmType alarmType)
        {
            // The dictionary indexer throws on a missing key, so an entry for this type must
            // already exist from a Get call; 'as' yields null when the stored object is not an
            // IAlarmOperation, which the callers check.
            lock (_alarmOperationAdapters)
            {
                return _alarmOperationAdapters[alarmType] as IAlarmOperation;
            }
        }

        /// <summary>
        /// For example, a state change for a type whose adapter is cached raises that adapter's
        /// OnAlarmState with the new state; the sound, limit and element notifications follow the
        /// same steps.
        /// </summary>
        public void NotifyAlarmChange(AlarmType alarmType, AlarmState alarmState)
        {
            // Crane and winch alarms are not handled through the general alarm operations
            if (alarmType == AlarmType.CraneAndWinchCable)
            {
                return;
            }

            // Only the lookup runs under the lock; the event handlers are called after it is
            // released.
            IAlarmOperation alarmOp = AlarmOperation(alarmType);
            if (alarmOp != null)
            {
                alarmOp.FireOnAlarmChange(alarmState);
            }
        }

        public void NotifyAlarmAudioOnChange(AlarmType alarmType, bool audioOn)
        {
            // Crane and winch alarms are not handled through the general alarm operations
            if (alarmType == AlarmType.CraneAndWinchCable)
            {
                return;
            }

            IAlarmOperation alarmOp = AlarmOperation(alarmType);
            if (alarmOp != null)
            {
                alarmOp.FireOnSoundEnabledChange(audioOn);
            }
        }

        public void NotifyFirstAlarmLimitChange(AlarmType alarmType, double alarmLimit)
        {
            // Crane and winch alarms are not handled through the general alarm operations
            if (alarmType == AlarmType.CraneAndWinchCable)
            {
                return;
            }

            IAlarmOperation alarmOp = AlarmOperation(alarmType);
            if (alarmOp != null)
            {
                alarmOp.FireOnFirstLimitChange(alarmLimit);
            }
        }

        public void NotifySecondAlarmLimitChange(AlarmType alarmType, double alarmLimit)
        {
            // Crane and winch alarms are not handled through the general alarm operations
            if (alarmType == AlarmType.CraneAndWinchCable)
            {
                return;
            }

            IAlarmOperation alarmOp = AlarmOperation(alarmType);
            if (alarmOp != null)
            {
                alarmOp.FireOnSecondLimitChange(alarmLimit);
            }
        }

        public void NotifyElementsCausingAlarmChange(AlarmType alarmType, AlarmElement[] alarmElements)
        {
            // Unlike the other Notify methods, the type check, lookup and event run inside a
            // delegate handed to the base class's ScheduleAsyncHandlingOfTask instead of running
            // inline.
            ScheduleAsyncHandlingOfTask(
                () =>
                    {
                        // Crane and winch alarms are not handled through the general alarm operations
                        if (alarmType == AlarmType.CraneAndWinchCable)
                        {
                            return;
                        }
            
                        IAlarmOperation alarmOp = AlarmOperation(alarmType);
                        if (alarmOp != null)
                        {
                            alarmOp.FireOnElementsCausingAlarmChange(alarmElements);
                        }
                    });
        }

        public void NotifyElementsAlarmActivationChange(AlarmType alarmType, AlarmEnabledElement[] alarmEnabledElement)
        {
            // Crane and winch alarms are not handled through the general alarm operations
            if (alarmType == AlarmType.CraneAndWinchCable)
            {
                return;
            }

            IAlarmOperation alarmOp = AlarmOperation(alarmType);
            if (alarmOp != null)
            {
                alarmOp.FireOnElementsEnabledForAlarmChange(alarmEnabledElement);
            }
        }
    }
}
