/*
 * Calibration window that puts a CalibrationFormViewModel in its bottom line and forwards
 * start-button clicks to that model's StartCalibration.
 */
using System.Windows;
using Lornevia.EquipmentManagement.Properties;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;

namespace Lornevia.EquipmentManagement
{
    /// <summary>
    /// Interaction logic for CalibrationForm.xaml
    /// </summary>
    public partial class CalibrationForm : FormBase2
    {
        public CalibrationForm()
        {
            InitializeComponent();
            ViewModel = new CalibrationFormViewModel(this);
            formBottomLine.Content = ViewModel;
            startCalibration.Click += startCalibration_Click;
        }

        /// <summary>
        /// ViewModel is cast back to the type assigned in the constructor.
        /// </summary>
        private void startCalibration_Click(object sender, RoutedEventArgs e)
        {
            ((CalibrationFormViewModel) ViewModel).StartCalibration();
        }
    }
}
