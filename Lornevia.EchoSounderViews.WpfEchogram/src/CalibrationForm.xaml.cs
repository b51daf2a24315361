using Lornevia.FormsAndControls.CommonWpfControls.FormBase;

namespace Lornevia.EchoSounderViews.WpfEchogram
{
    /// <summary>
    /// The calibration dialog: the reference and measured target give the gain correction.
    /// </summary>
    public partial class CalibrationForm : FormBase2
    {
        public CalibrationForm()
        {
            InitializeComponent();
            ViewModel = new CalibrationFormViewModel();
            formBottomLine.Content = ViewModel;
        }
    }
}
