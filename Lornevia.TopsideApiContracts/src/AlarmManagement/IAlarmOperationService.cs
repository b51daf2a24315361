using System;
using System.ServiceModel;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

namespace Lornevia.TopsideApiContracts.AlarmManagement
{
    /// <summary>
    /// The alarm operations of the server, one per alarm type: state, sound, limits and elements.
    /// </summary>
    [ServiceContract(Namespace = "http://Lornevia.TopsideApiContracts.AlarmManagement", CallbackContract = typeof(IAlarmOperationServiceCallback), SessionMode = SessionMode.Required)]
    public interface IAlarmOperationService
    {
        /// <summary>
        /// Subscribes to the events of an alarm type.
        /// </summary>
        [OperationContract]
        void SubscribeAlarmEvents(AlarmType alarmType);

        /// <summary>
        /// The state of an alarm.
        /// </summary>
        [OperationContract]
        AlarmState GetAlarmState(AlarmType alarmType);

        /// <summary>
        /// Sets the state of an alarm.
        /// </summary>
        [OperationContract]
        void SetAlarmState(AlarmType alarmType, AlarmState alarmState);

        /// <summary>
        /// Whether the sound of an alarm is enabled.
        /// </summary>
        [OperationContract]
        bool IsSoundEnabled(AlarmType alarmType);

        /// <summary>
        /// Enables or disables the sound of an alarm.
        /// </summary>
        [OperationContract]
        void EnableSound(AlarmType alarmType, bool enable);

        /// <summary>
        /// The first limit of an alarm.
        /// </summary>
        [OperationContract]
        double GetFirstLimit(AlarmType alarmType);

        /// <summary>
        /// Sets the first limit of an alarm.
        /// </summary>
        [OperationContract]
        void SetFirstLimit(AlarmType alarmType, double limit);

        /// <summary>
        /// The second limit of an alarm.
        /// </summary>
        [OperationContract]
        double GetSecondLimit(AlarmType alarmType);

        /// <summary>
        /// Sets the second limit of an alarm.
        /// </summary>
        [OperationContract]
        void SetSecondLimit(AlarmType alarmType, double limit);

        /// <summary>
        /// The elements causing an alarm.
        /// </summary>
        [OperationContract]
        AlarmElement[] GetElementsCausingAlarm(AlarmType alarmType);

        /// <summary>
        /// Sets the elements enabled for an alarm.
        /// </summary>
        [OperationContract]
        void SetElementsEnabledForAlarm(AlarmType alarmType, AlarmEnabledElement[] elements);
    }
}
