using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.FormsAndControls.CommonWpfForms.TransceiverInstallation.ProgressForm
{
    /// <summary>
    /// The progress (0 to 100) and the step text of a transceiver software download.
    /// </summary>
    public class ProgressFormViewModel : ViewModelBase
    {
        private int _progress;
        private string _text;

        public int Progress
        {
            get { return _progress; }
            set { _progress = value; OnPropertyChanged("Progress"); }
        }

        public string Text
        {
            get { return _text; }
            set { _text = value; OnPropertyChanged("Text"); }
        }
    }
}
