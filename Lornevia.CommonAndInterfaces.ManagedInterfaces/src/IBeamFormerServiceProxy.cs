namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Controls one beamformer: configuration, per-ping preparation, transmission and settings.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(true)]
    public interface IBeamFormerServiceProxy : IServiceProxy
    {
        /// <summary>
        /// Initializes the beam structure after PingModeManager is instantiated.
        /// </summary>
        /// <returns><see langword="true" /> if operation was successful otherwise <see langword="false" /></returns>
        bool InitBeamFormerConfig(
                string theTransceiverName, 
                IPingConfigurationDatasetU thePingConfiguration, 
                IPingModeManagerU thePingModeManager);

        /// <summary>
        /// Updates the beam structure after PingModeManager is instantiated.
        /// </summary>
        /// <returns><see langword="true" /> if operation was successful otherwise <see langword="false" /></returns>
        bool UpdateBeamFormerConfig(
                string theTransceiverName, 
                IPingConfigurationDatasetU thePingConfiguration, 
                IPingModeManagerU thePingModeManager, 
                string theChangeHint);

        /// <summary>
        /// Updates the processing configuration.
        /// </summary>
        /// <param name="thePingConfiguration">The ping configuration dataset.</param>
        /// <param name="theChangeHint">The change hint.</param>
        /// <returns><see langword="true" /> if operation was successful otherwise <see langword="false" /></returns>
        bool UpdateProcessingConfig(
                IPingConfigurationDatasetU thePingConfiguration, 
                string theChangeHint);

        /// <summary>
        /// Updates the Transmission configuration.
        /// </summary>
        /// <param name="theConfig">The transceiver config.</param>
        /// <param name="theHint">The change hint to update.</param>
        /// <returns></returns>
        bool UpdateTransmissionConfig(
                ITransceiverConfigurationU theConfig, 
                string theHint);
            
        /// <summary>
        /// The matrix is passed as a flat float array.
        /// </summary>
        bool UpdateArray2VesselMatrix(string arrayName, float[] theMatrix);
        bool UpdateMru2VesselMatrix(string mruName, float[] theMatrix);

        /// <summary>
        /// Prepare buffers and params for the next ping
        /// </summary>
        /// <returns><see langword="true" /> if operation was successful otherwise <see langword="false" /></returns>
        bool PrepareNextPing(int thePingNumber, int theSamplesRequested, VectorI theSpeed);

        /// <summary>
        /// Progress of the transmission is reported through the callback.
        /// </summary>
        bool Transmit(bool immediate, ITransmitProgress callback);
        bool Abort();

        bool SetTransmissionMode(bool theActiveFlag);
        bool SetAudioBeam(int theBeamIndex);
        bool SetSpecialProcessing(int theProcessing);
        bool SetBeamDecimationFactor(int theDecimationFactor);
        /// <summary>
        /// Chooses the beam-data destination address and port, and TCP or not.
        /// </summary>
        bool SetCommunicationSettings(string theBeamDataTxIp, int theBeamDataTxPort, bool theUseTcpFlag);
        bool SetSoundSpeed(float theSpeed);

        TransducerInformation GetTransducerInfo();
        string GetTransceiverSoftwareVersion();
    }
}
