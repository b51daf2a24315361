using System.Windows.Controls;

namespace Lornevia.RemotingServices.RemoteClientMMI.RemoteForms
{
    /// <summary>
    /// The "Application information" page; its view model is
    /// ApplicationInformationFormControlViewModel.
    /// </summary>
    public partial class ApplicationInformationFormControl : UserControl
    {
        public ApplicationInformationFormControl()
        {
            InitializeComponent();
        }
    }
}
