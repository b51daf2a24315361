using System.Windows.Controls;

namespace Lornevia.FormsAndControls.CommonWpfForms.TransceiverInstallation
{
    /// <summary>
    /// The transceiver installation page; its view model is TransceiverInstallationSetupViewModel.
    /// </summary>
    public partial class TransceiverInstallationView : UserControl
    {
        public TransceiverInstallationView()
        {
            InitializeComponent();
        }
    }
}
