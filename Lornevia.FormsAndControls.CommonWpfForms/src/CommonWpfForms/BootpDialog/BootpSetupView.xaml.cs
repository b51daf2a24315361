using System.Windows.Controls;

namespace Lornevia.FormsAndControls.CommonWpfForms.BootpDialog
{
    /// <summary>
    /// The BOOTP page; its view model is BootpSetupViewModel.
    /// </summary>
    public partial class BootpSetupView : UserControl
    {
        public BootpSetupView()
        {
            InitializeComponent();
        }
    }
}
