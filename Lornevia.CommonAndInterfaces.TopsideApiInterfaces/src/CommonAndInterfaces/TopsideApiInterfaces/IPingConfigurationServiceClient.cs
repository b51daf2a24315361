namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

    /// <summary>
    /// Interface for the service provided by ping configuration.
    /// </summary>
    public interface IPingConfigurationServiceClient
    {
        /// <summary>
        /// Notification that the Ping TX configuration has been updated.
        /// </summary>
        /// <param name="pingTxConfigurations">The updated configuration.</param>
        /// <param name="hint"> Hint </param>
        void NotifyPingTxConfigurationUpdated(PingTxConfigurations pingTxConfigurations, string hint);

        /// <summary>
        /// Notification that the Ping RX configuration has been updated.
        /// </summary>
        /// <param name="pingRxConfigurations">The updated configuration.</param>
        /// <param name="hint"> Hint </param>
        void NotifyPingRxConfigurationUpdated(PingRxConfigurations pingRxConfigurations, string hint);

        /// <summary>
        /// Notification that the Ping RX Transceiver based configuration has been updated.
        /// </summary>
        /// <param name="transceiversBasedRxConfiguration">The updated configuration.</param>
        /// <param name="hint"> Hint </param>
        void NotifyTransceiverBasedRxConfigurationUpdated(TransceiverBasedRxConfigurations transceiversBasedRxConfiguration, string hint);

        /// <summary> Notify that FAN configuration has been updated </summary>
        /// <param name="configuration"> FAN configuration </param>
        /// <param name="hint"> Hint </param>
        void NotifyFanConfigurationUpdated(ConfigurationData configuration, string hint);
    }
}
