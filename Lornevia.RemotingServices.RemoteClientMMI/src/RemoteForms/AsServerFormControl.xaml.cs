using System.Windows.Controls;

namespace Lornevia.RemotingServices.RemoteClientMMI.RemoteForms
{
    /// <summary>
    /// The "As server" page; its view model is AsServerFormControlViewModel.
    /// </summary>
    public partial class AsServerFormControl : UserControl
    {
        public AsServerFormControl()
        {
            InitializeComponent();
        }
    }
}
