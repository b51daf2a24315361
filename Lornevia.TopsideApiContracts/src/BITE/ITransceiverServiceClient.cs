using System;
using System.ServiceModel;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

namespace Lornevia.TopsideApiContracts.BITE
{
    /// <summary>
    /// Callback of the transceiver repository service.
    /// </summary>
    public interface ITransceiverServiceClient
    {
        /// <summary>
        /// The transceiver page of a transceiver was activated.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void TransceiverPageActivated(string name);

        /// <summary>
        /// The transceiver page of a transceiver was deactivated.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void TransceiverPageDeactivated(string name);
    }
}
