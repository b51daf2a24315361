using System.Windows.Controls;

namespace Lornevia.Calibration.CalibrationEK80
{
    /// <summary>
    /// The EK80 calibration page; its view model is CalibrationFormControlViewModel.
    /// </summary>
    public partial class CalibrationView : UserControl
    {
        public CalibrationView()
        {
            InitializeComponent();
        }
    }
}
