using System;
using System.ServiceModel;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

namespace Lornevia.TopsideApiContracts.AlarmManagement
{
    /// <summary>
    /// Callback of the alarm operation service.
    /// </summary>
    public interface IAlarmOperationServiceCallback
    {
        /// <summary>
        /// The state of an alarm has changed.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void NotifyAlarmChange(AlarmType alarmType, AlarmState alarmState);

        /// <summary>
        /// The sound of an alarm was switched on or off.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void NotifyAlarmAudioOnChange(AlarmType alarmType, bool audioOn);

        /// <summary>
        /// The first limit of an alarm has changed.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void NotifyFirstAlarmLimitChange(AlarmType alarmType, double alarmLimit);

        /// <summary>
        /// The second limit of an alarm has changed.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void NotifySecondAlarmLimitChange(AlarmType alarmType, double alarmLimit);

        /// <summary>
        /// The elements causing an alarm have changed.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void NotifyElementsCausingAlarmChange(AlarmType alarmType, AlarmElement[] alarmElements);

        /// <summary>
        /// The elements enabled for an alarm have changed.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void NotifyElementsAlarmActivationChange(AlarmType alarmType, AlarmEnabledElement[] alarmEnabledElement);
    }
}
