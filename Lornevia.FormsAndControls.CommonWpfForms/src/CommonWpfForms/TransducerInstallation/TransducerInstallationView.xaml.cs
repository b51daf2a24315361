using System.Windows.Controls;

namespace Lornevia.FormsAndControls.CommonWpfForms.TransducerInstallation
{
    /// <summary>
    /// The transducer installation page; its view model is TransducerInstallationFormControlViewModel.
    /// </summary>
    public partial class TransducerInstallationView : UserControl
    {
        public TransducerInstallationView()
        {
            InitializeComponent();
        }
    }
}
