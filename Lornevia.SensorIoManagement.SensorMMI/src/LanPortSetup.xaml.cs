using Lornevia.FormsAndControls.CommonWpfControls.FormBase;

namespace Lornevia.SensorIoManagement.SensorMMI
{
    /// <summary>
    /// Interaction logic for LanPortSetup.xaml: local port, remote address and remote port of a LAN
    /// port. Initialize takes { port name, local editable, remote editable, output path or null,
    /// display name }.
    /// </summary>
    public partial class LanPortSetup : FormBase2
    {
        public LanPortSetup()
        {
            InitializeComponent();
            ViewModel = new LanPortSetupViewModel();
            formBottomLine.Content = ViewModel;
        }

        /// <summary>
        /// The settings are only shown, whatever the flags given to Initialize.
        /// </summary>
        public void DisableEditing()
        {
            ((LanPortSetupViewModel)ViewModel).IsEditable = false;
        }
    }
}
