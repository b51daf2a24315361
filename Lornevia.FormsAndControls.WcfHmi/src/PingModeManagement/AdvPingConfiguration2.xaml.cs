namespace Lornevia.FormsAndControls.WcfHmi.PingModeManagement
{
    /// <summary>
    /// The ping configuration page over the ping configuration service: AdvPingConfigurationViewModel2 (one
    /// dialog, the ping chosen in it) and AdvPingConfigurationViewModel3 (one page a ping, added by 007's
    /// PingsControlViewModel), whose properties are the same.
    /// </summary>
    public partial class AdvPingConfiguration2
    {
        public AdvPingConfiguration2()
        {
            InitializeComponent();
        }
    }
}
