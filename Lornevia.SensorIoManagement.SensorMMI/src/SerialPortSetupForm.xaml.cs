using Lornevia.FormsAndControls.CommonWpfControls.FormBase;

namespace Lornevia.SensorIoManagement.SensorMMI
{
    /// <summary>
    /// Interaction logic for SerialPortSetupForm.xaml: baud rate, data bits and parity of a serial
    /// port. Initialize takes { port name, display name }.
    /// </summary>
    public partial class SerialPortSetupForm : FormBase2
    {
        public SerialPortSetupForm()
        {
            InitializeComponent();
            ViewModel = new SerialPortSetupViewModel();
            formBottomLine.Content = ViewModel;
        }

        /// <summary>
        /// The settings are only shown.
        /// </summary>
        public void DisableEditing()
        {
            ((SerialPortSetupViewModel)ViewModel).IsEditable = false;
        }
    }
}
