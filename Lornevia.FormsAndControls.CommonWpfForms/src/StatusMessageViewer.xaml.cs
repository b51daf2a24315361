using Lornevia.FormsAndControls.CommonWpfControls.FormBase;

namespace Lornevia.FormsAndControls
{
    /// <summary>
    /// The status-message viewer: one MessageViewerView a message type, over StatusMessageViewerViewModel.
    /// </summary>
    public partial class StatusMessageViewer : FormBase2
    {
        public StatusMessageViewer()
        {
            InitializeComponent();
            ViewModel = new StatusMessageViewerViewModel();
            formBottomLine.Content = ViewModel;
        }
    }
}
