using System;
using System.ServiceModel;
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;
using Lornevia.TopsideApiDataTypes.OnOff;

namespace Lornevia.TopsideApiContracts.ApplicationManagement
{
    /// <summary>
    /// Switches the transceiver units on and off and follows their state.
    /// </summary>
    [ServiceContract(Namespace = "http://Lornevia.TopsideApiContracts.ApplicationManagement", CallbackContract = typeof(IOnOffServiceCallback), SessionMode = SessionMode.Required)]
    public interface IOnOffService
    {
        /// <summary>
        /// Sets the system ready state.
        /// </summary>
        [OperationContract]
        void SetSystemReadyState(SystemReadyState systemReadyState);

        /// <summary>
        /// Starts a transceiver unit.
        /// </summary>
        [OperationContract]
        void StartTransceiverUnit(TransceiverUnitName transceiverUnitName);

        /// <summary>
        /// Restarts a transceiver unit.
        /// </summary>
        [OperationContract]
        void RestartTransceiverUnit(TransceiverUnitName transceiverUnitName);

        /// <summary>
        /// Stops a transceiver unit.
        /// </summary>
        [OperationContract]
        void StopTransceiverUnit(TransceiverUnitName transceiverUnitName);

        /// <summary>
        /// Shuts a transceiver unit down.
        /// </summary>
        [OperationContract]
        void ShutdownTransceiverUnit(TransceiverUnitName transceiverUnitName);

        /// <summary>
        /// Asks a transceiver unit for its state.
        /// </summary>
        [OperationContract]
        void PollTransceiverUnitState(TransceiverUnitName transceiverUnitName);

        /// <summary>
        /// Subscribes to the events of a transceiver unit.
        /// </summary>
        [OperationContract]
        void SubscribeTransceiverUnitEvents(TransceiverUnitName transceiverUnitName);

        /// <summary>
        /// Ends the subscription to the events of a transceiver unit.
        /// </summary>
        [OperationContract]
        void UnsubscribeTransceiverUnitEvents(TransceiverUnitName transceiverUnitName);
    }
}
