using System.ServiceModel;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

namespace Lornevia.TopsideApiContracts.PingManagement
{
    /// <summary>
    ///     Callbackfunctions from the service to the users of the service.
    /// </summary>
    public interface IPingConfigurationServiceCallback
    {
        /// <summary>
        ///     Pingconfigurations has been updated.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void NotifyPingTxConfigurationUpdated( PingTxConfigurations pingTxConfigurations, string hint);

        /// <summary>
        ///     PingRxConfigurations has been updated.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void NotifyPingRxConfigurationUpdated( PingRxConfigurations pingRxConfigurations, string hint);

        /// <summary>
        /// TransceiverBasedRxConfigurations has been updated.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void NotifyTransceiverBasedRxConfigurationUpdated( TransceiverBasedRxConfigurations transceiversBasedRxConfiguration, string hint);
        

        /// <summary>
        ///     FanConfiguration has been updated.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void NotifyFanConfigurationUpdated( ConfigurationData configuration, string hint);
    }
}
