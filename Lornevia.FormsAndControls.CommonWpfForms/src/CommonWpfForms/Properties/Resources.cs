/*
 * Returns fixed English texts through static read-only properties. Each getter returns a literal,
 * so no lookup, culture or resource file is involved and every call gives the same string.
 */
namespace Lornevia.FormsAndControls.CommonWpfForms.Properties
{
    /// <summary>
    /// The texts of the dialogs of this assembly.
    /// </summary>
    public static class Resources
    {
        public static string BackButton { get { return "Back"; } }

        public static string CloseButton { get { return "Close"; } }

        public static string OpenBrowserButton { get { return "Open browser"; } }

        public static string CA_CFAR { get { return "CA-CFAR"; } }

        public static string GO_CFAR { get { return "GO-CFAR"; } }

        public static string SO_CFAR { get { return "SO-CFAR"; } }

        /// <summary>
        /// The transducer messages come in numbered parts that hold no line breaks; whatever joins
        /// the parts supplies the breaks or spacing between them.
        /// </summary>
        public static string ChangeTransducerMsgBoxTitle { get { return "Change transducer"; } }

        /// <summary>
        /// Ends with a space so that following text can be appended directly.
        /// </summary>
        public static string ChangeTransducerMsgBoxLine1 { get { return "The transducer connected to this channel is "; } }

        public static string ChangeTransducerMsgBoxLine2 { get { return "It differs from the installed transducer."; } }

        public static string ChangeTransducerMsgBoxLine3 { get { return "Check the transducer installation."; } }

        public static string InstallTransducerMsgBoxTitle { get { return "Install transducer"; } }

        /// <summary>
        /// Line1a ends with a space and Line1b starts with one, so they surround an inserted text:
        /// "The transducer " + X + " is connected to this channel."
        /// </summary>
        public static string InstallTransducerMsgBoxLine1a { get { return "The transducer "; } }

        public static string InstallTransducerMsgBoxLine1b { get { return " is connected to this channel."; } }

        public static string InstallTransducerMsgBoxLine2 { get { return "Install it in the transducer installation."; } }

        public static string InstallMuxTransducerMsgBoxLine { get { return "Install the multiplexed transducer on all its channels."; } }

        public static string CommunicationModeBroadcast { get { return "Broadcast"; } }

        public static string CommunicationModePointToPoint { get { return "Point to point"; } }

        public static string MoreInfoViewModel__progressText_Collecting_Module_Info___ { get { return "Collecting module info..."; } }

        public static string MoreInfoViewModelFinishedCollectingInfo { get { return "Finished collecting info"; } }

        public static string TransceiverBusy { get { return "Busy"; } }

        public static string TransceiverProhibited { get { return "Prohibited"; } }

        public static string TransceiverInstallationChange { get { return "The transceiver installation will change. Continue?"; } }

        public static string TransceiverInstallationConfirmation { get { return "Confirmation"; } }

        /// <summary>
        /// The five TruLampGroup_ texts keep their odd property names, and the names must match
        /// exactly wherever they are used.
        /// </summary>
        public static string TruLampGroup_Beamformer_PC_s_Online_ { get { return "Beamformer PCs online"; } }

        public static string TruLampGroup_Beamformer_Service_Connected { get { return "Beamformer service connected"; } }

        public static string TruLampGroup_Power_Switches_for_TRU_Rack_ { get { return "Power switches for TRU rack"; } }

        public static string TruLampGroup_TRU_Init_States_ { get { return "TRU init states"; } }

        public static string TruLampGroup_WakeUp_Beamformer_PC_ { get { return "Wake up beamformer PC"; } }
    }
}
