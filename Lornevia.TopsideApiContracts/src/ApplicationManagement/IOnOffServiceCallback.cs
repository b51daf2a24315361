using System;
using System.ServiceModel;
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;
using Lornevia.TopsideApiDataTypes.OnOff;

namespace Lornevia.TopsideApiContracts.ApplicationManagement
{
    /// <summary>
    /// Callback of the on/off service.
    /// </summary>
    public interface IOnOffServiceCallback
    {
        /// <summary>
        /// The state of a transceiver unit has changed.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void NotifyTransceiverUnitStateChanged(TransceiverUnitName transceiverUnitName, TruState onOffStateDataEventArgs);

        /// <summary>
        /// The info data of a transceiver unit has changed.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void NotifyTransceiverUnitInfoDataChanged(TransceiverUnitName transceiverUnitName, TransceiverUnitInfo beamformerInfo);

        /// <summary>
        /// The id of a transceiver unit has changed.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void NotifyOnIdChanged(TransceiverUnitName transceiverUnitName, TransceiverUnitId transceiverUnitId);

        /// <summary>
        /// A debug message of a transceiver unit.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void NotifyTransceiverUnitDebugMessage(TransceiverUnitName transceiverUnitName, string message);

        /// <summary>
        /// An error message of a transceiver unit.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void NotifyTransceiverUnitErrorMessage(TransceiverUnitName transceiverUnitName, string message);

        /// <summary>
        /// The lamp definitions of a transceiver unit have changed.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void NotifyTransceiverUnitLampsDefinitionChanged(TransceiverUnitName transceiverUnitName, LampGroupInfo[] stateLampsDefinitions);
    }
}
