using System.ServiceModel;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

namespace Lornevia.TopsideApiContracts.PingManagement
{
    /// <summary>
    /// Defines the operations to control the Bridges PingRx Configurations.
    /// </summary>
    [ServiceContract(Namespace = "http://Lornevia.TopsideApiContracts.PingManagement", CallbackContract = typeof(IPingRxConfigurationServiceClient), SessionMode = SessionMode.Required)]
    internal interface IPingRxConfigurationService
    {
        /// <summary>
        /// Used to update a PingRx configuration at the Topside. If successful, the update will be distributed via NotifyPingRxConfigurationUpdated.
        /// </summary>
        [OperationContract]
        bool UpdatePingRxConfiguration(PingRxConfigurations pingRxConfigurations);

        /// <summary>
        /// Used to request the PingRx configuration at the Topside.
        /// </summary>
        [OperationContract]
        PingRxConfigurations GetPingRxConfigurations();

        /// <summary>
        /// Used to subscribe for PingRxConfigurationupdates.
        /// </summary>
        [OperationContract]
        bool SubscribePingRxConfiguration();
    
        /// <summary>
        /// Used to unsubscribe for PingRxConfigurationupdates.
        /// </summary>
        [OperationContract]
        bool UnsubscribePingRxConfiguration();
    }
}
