using System.ServiceModel;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

namespace Lornevia.TopsideApiContracts.PingManagement
{
    /// <summary>
    /// Callbackfunctions from the service to the users of the service.
    /// </summary>
    public interface IPingRxConfigurationServiceClient
    {
        /// <summary>
        /// PingRx configurations have been updated. One-way, so the service does not wait for the
        /// client to handle it.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void NotifyPingRxConfigurationUpdated( PingRxConfigurations pingRxConfigurations);
    }
}
