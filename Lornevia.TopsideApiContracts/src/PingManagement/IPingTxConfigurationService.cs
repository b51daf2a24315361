using System.ServiceModel;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

namespace Lornevia.TopsideApiContracts.PingManagement
{
    /// <summary>
    /// Defines the operations to control the Bridges PingTx Configurations.
    /// </summary>
    [ServiceContract(Namespace = "http://Lornevia.TopsideApiContracts.PingManagement", CallbackContract = typeof(IPingTxConfigurationServiceClient), SessionMode = SessionMode.Required)]
    internal interface IPingTxConfigurationService
    {
        /// <summary>
        /// Used to update a PingTx configuration at the Topside. If successful, the update will be distributed via NotifyPingTxConfigurationUpdated.
        /// </summary>
        [OperationContract]
        bool UpdatePingTxConfiguration(PingTxConfiguration[] pingTxConfigurations);

        /// <summary>
        /// Used to request the PingTx configuration at the Topside.
        /// </summary>
        [OperationContract]
        PingTxConfiguration[] GetPingTxConfigurations();

        /// <summary>
        /// Used to subscribe for PingTxConfigurationupdates.
        /// </summary>
        [OperationContract]
        bool SubscribePingTxConfiguration();
    
        /// <summary>
        /// Used to unsubscribe for PingTxConfigurationupdates.
        /// </summary>
        [OperationContract]
        bool UnsubscribePingTxConfiguration();
    }
}
