using System.ServiceModel;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

namespace Lornevia.TopsideApiContracts.PingManagement
{
    /// <summary>
    ///     Defines the operations to control the Bridges Ping Configurations
    /// </summary>
    [ServiceContract( Namespace = "http://Lornevia.TopsideApiContracts.PingManagement", CallbackContract = typeof(IPingConfigurationServiceCallback),
        SessionMode = SessionMode.Required )]
    public interface IPingConfigurationService
    {
        /// <summary>
        ///     Used to update a PingTx configuration at the Topside. If successful, the update will be distributed via
        ///     NotifyPingTxConfigurationUpdated.
        /// </summary>
        [OperationContract]
        bool UpdatePingTxConfiguration(PingTxConfigurations pingTxConfigurations, string hint);

        /// <summary>
        ///     Used to request the PingTx configuration at the Topside.
        /// </summary>
        [OperationContract]
        PingTxConfigurations GetPingTxConfigurations();


        /// <summary>
        ///     Used to update a PingRx configuration at the Topside. If successful, the update will be distributed via
        ///     NotifyPingRxConfigurationUpdated.
        /// </summary>
        [OperationContract]
        bool UpdatePingRxConfiguration(PingRxConfigurations pingRxConfigurations, string hint);



        /// <summary>
        ///     Used to request the PingRx configuration at the Topside.
        /// </summary>
        [OperationContract]
        PingRxConfigurations GetPingRxConfigurations();

        /// <summary>
        /// Used to update a TransceiverBasedRx configuration at the Topside. If successful, the update will be distributed via NotifyTransceiverBasedRxConfigurationUpdated.
        /// </summary>
        [OperationContract]
        bool UpdateTransceiverBasedRxConfiguration(TransceiverBasedRxConfigurations transceiversBasedRxConfiguration, string hint);

        /// <summary>
        ///     Used to request the TransceiverBasedRx configuration at the Topside.
        /// </summary>
        [OperationContract]
        TransceiverBasedRxConfigurations GetTransceiverBasedRxConfiguration();
  
        /// <summary>
        /// Used to request the current RxConfiguration mode at the Topside.
        /// </summary>
        [OperationContract]
        RxConfigurationMode GetCurrentRxConfigurationMode();

        /// <summary>
        ///     Used to request the FanConfiguration at the Topside.
        /// </summary>
        [OperationContract]
        ConfigurationData GetFanConfiguration();



        /// <summary>
        ///     Used to subscribe for PingRxConfigurationupdates.
        /// </summary>
        [OperationContract]
        bool SubscribePingConfigurationChanges();
    
        /// <summary>
        ///     Used to unsubscribe for PingRxConfigurationupdates.
        /// </summary>
        [OperationContract]
        bool UnsubscribePingConfigurationChanges();

        /// <summary>
        /// Set Beam Bearing for pingName
        /// </summary>
        /// <param name="pingName"></param>
        /// <param name="bearingHcs"></param>
        [OperationContract]
        void SetBearing(string pingName, double bearingHcs);

        /// <summary>
        /// Set Beam Tilt for Pingname
        /// </summary>
        [OperationContract]
        void SetTilt(string pingName, double tiltHcs);
        /// <summary>
        /// Sets bearing and tilt for the named ping in one call, with both angles in HCS as for
        /// SetBearing and SetTilt. Use it rather than two separate calls when both angles change
        /// together, so the ping is not left with a new bearing and the old tilt between calls.
        /// Unlike SetAudioBearing and SetAudioTilt, this targets one ping by name, so pingName must
        /// match a ping known to the topside. Like the other setters it returns nothing, so the
        /// caller gets no result telling whether the angles were taken; read the configuration back
        /// or wait for NotifyPingTxConfigurationUpdated to see the stored values.
        /// </summary>
        [OperationContract]
        void SetBearingAndTilt(string pingName, double bearingHcs, double tiltHcs);

        /// <summary>
        ///     Bearing angle Setting in HCS. No check of validity of the beams.
        /// </summary>
        [OperationContract]
        void SetAudioBearing(double bearingHcs);

        /// <summary>
        ///     Tilt angle Setting in HCS. No check of validity of the beams.
        /// </summary>
        [OperationContract]
        void SetAudioTilt(double tiltHcs);

        /// <summary>
        /// Fetch status friendly text from server.
        /// </summary>
        [OperationContract]
        string GetStatusText();
    }
}
