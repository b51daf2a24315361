namespace Lornevia.FormsAndControls.WcfHmi.PingModeManagement
{
    /// <summary>
    /// The ping configuration page over the parameter server (AdvPingConfigurationViewModel).
    /// </summary>
    public partial class AdvPingConfiguration
    {
        public AdvPingConfiguration()
        {
            InitializeComponent();
        }
    }
}
