using System.ServiceModel;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

namespace Lornevia.TopsideApiContracts.PingManagement
{
    /// <summary>
    /// Callbackfunctions from the service to the users of the service.
    /// </summary>
    public interface IPingTxConfigurationServiceClient
    {
        /// <summary>
        /// PingTx configurations have been updated. One-way, so the service does not wait for the
        /// client to handle it.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void NotifyPingTxConfigurationUpdated( PingTxConfiguration[] pingTxConfigurations);
    }
}
