using System.Windows.Controls;

namespace Lornevia.RemotingServices.RemoteClientMMI.RemoteForms
{
    /// <summary>
    /// The "As client" page, added to the group only while option RemotingAsClient is on; its
    /// view model is AsClientFormControlViewModel.
    /// </summary>
    public partial class AsClientFormControl : UserControl
    {
        public AsClientFormControl()
        {
            InitializeComponent();
        }
    }
}
