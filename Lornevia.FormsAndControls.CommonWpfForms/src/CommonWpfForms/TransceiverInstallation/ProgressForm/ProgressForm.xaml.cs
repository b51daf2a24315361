namespace Lornevia.FormsAndControls.CommonWpfForms.TransceiverInstallation.ProgressForm
{
    /// <summary>
    /// Shows the progress of a transceiver software download; the transceiver manager reports to
    /// the form's view model.
    /// </summary>
    public partial class ProgressForm
    {
        public ProgressForm()
        {
            InitializeComponent();
            ViewModel = new ProgressFormViewModel();
            DataContext = ViewModel;
        }

        public ProgressFormViewModel ViewModel { get; private set; }
    }
}
