using System.ServiceModel;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

namespace Lornevia.TopsideApiContracts.PingManagement
{
    /// <summary>
    /// Defines the operations to control the Bridges TransceiverBasedRx Configurations.
    /// </summary>
    [ServiceContract(Namespace = "http://Lornevia.TopsideApiContracts.PingManagement", CallbackContract = typeof(ITransceiverBasedRxConfigurationServiceClient), SessionMode = SessionMode.Required)]
    internal interface ITransceiverBasedRxConfigurationService
    {
        /// <summary>
        /// Used to update a TransceiverBasedRx configuration at the Topside.
        /// </summary>
        [OperationContract]
        bool UpdateTransceiverBasedRxConfiguration(TransceiverBasedRxConfiguration[] transceiversBasedRxConfiguration);

        /// <summary>
        /// Used to request the TransceiverBasedRx configuration at the Topside.
        /// </summary>
        [OperationContract]
        TransceiverBasedRxConfiguration[] GetTransceiverBasedRxConfiguration();

        /// <summary>
        /// Used to subscribe for TransceiverBasedRx Configurationupdates.
        /// </summary>
        [OperationContract]
        bool SubscribeTransceiversBasedRxConfiguration();
    
        /// <summary>
        /// Used to unsubscribe for TransceiversBasedRx Configurationupdates.
        /// </summary>
        [OperationContract]
        bool UnsubscribeTransceiversBasedRxConfiguration();
    }
}
