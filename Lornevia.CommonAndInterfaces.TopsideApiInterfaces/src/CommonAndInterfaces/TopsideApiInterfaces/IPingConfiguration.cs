namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

    /// <summary>
    /// Configuration interface.
    /// </summary>
    public interface IPingConfiguration
    {
        /// <summary>
        /// Update the Tx ping configuration.
        /// </summary>
        /// <param name="pingTxConfigurations">The new configuration.</param>
        /// <param name="hint"> Hint </param>
        /// <returns>True if successful.</returns>
        bool UpdatePingTxConfiguration(PingTxConfigurations pingTxConfigurations, string hint);

        /// <summary>
        /// Retrieve the (TX) Tranmission configuration.
        /// </summary>
        /// <returns>Transmissions configuration.</returns>
        PingTxConfigurations GetPingTxConfigurations();

        /// <summary>
        /// Update the Rx transceiver based configuration.
        /// </summary>
        /// <param name="transceiversBasedRxConfiguration">The new configuration.</param>
        /// <param name="hint"> Hint </param>
        /// <returns>True if successful.</returns>
        bool UpdateTransceiverBasedRxConfiguration(TransceiverBasedRxConfigurations transceiversBasedRxConfiguration, string hint);

        /// <summary>
        /// Retrieve the (RX) Transceiver based configuration.
        /// </summary>
        /// <returns>Transceiver based Rx configuration.</returns>
        TransceiverBasedRxConfigurations GetTransceiverBasedRxConfiguration();

        /// <summary>
        /// Retrieves the current Rx configuration mode.
        /// </summary>
        /// <returns>Current configuration mode.</returns>
        RxConfigurationMode GetCurrentRxConfigurationMode();

        /// <summary> Gets the FAN confoguration </summary>
        /// <returns> FAN configuration </returns>
        ConfigurationData GetFanConfiguration();

        /// <summary> Gets or sets ping currently selected </summary>
        string SelectedPingName { get; set; }

        /// <summary> Gets status from Config </summary>
        string StatusText { get; }

        /// <summary> Subscribe for ping configuration changes </summary>
        /// <param name="theSubscriber"> subscriber </param>
        /// <returns> True if subscription was successful </returns>
        bool SubscribePingConfigurationChanges(IPingConfigurationServiceClient theSubscriber);

        /// <summary> Subscribe </summary>
        /// <param name="theSubscriber"> subscriber </param>
        /// <returns> True if unsubscription was successful </returns>
        bool UnsubscribePingConfigurationChanges(IPingConfigurationServiceClient theSubscriber);

        /// <summary>
        /// Set new bearing
        /// </summary>
        /// <param name="pingName">Ping identifier as shown in the topside display.</param>
        /// <param name="bearingHcs">New bearing in radians or NaN if to be ignored.</param>
        void SetBearing(string pingName, double bearingHcs);

        /// <summary>
        /// Set new Tilt
        /// </summary>
        /// <param name="pingName">Ping identifier as shown in the topside display.</param>
        /// <param name="tiltHcs">New tilt in radians or NaN if to be ignored.</param>
        void SetTilt(string pingName, double tiltHcs);

        /// <summary>
        /// Set new bearing
        /// </summary>
        /// <param name="pingName">Ping identifier as shown in the topside display.</param>
        /// <param name="bearingHcs">New bearing in radians or NaN if to be ignored.</param>
        /// <param name="tiltHcs">New tilt in radians or NaN if to be ignored.</param>
        void SetBearingAndTilt(string pingName, double bearingHcs, double tiltHcs);

        /// <summary> Set Audio bearing </summary>
        /// <param name="bearingHcs">New bearing in radians or NaN if to be ignored.</param>
        void SetAudioBearing(double bearingHcs);

        /// <summary> Set Audio tilt </summary>
        /// <param name="tiltHcs">New tilt in radians or NaN if to be ignored.</param>
        void SetAudioTilt(double tiltHcs);
    }
}
