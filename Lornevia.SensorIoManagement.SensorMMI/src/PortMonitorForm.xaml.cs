using Lornevia.FormsAndControls.CommonWpfControls.FormBase;

namespace Lornevia.SensorIoManagement.SensorMMI
{
    /// <summary>
    /// Interaction logic for PortMonitorForm.xaml: the sent and received data of one port.
    /// </summary>
    public partial class PortMonitorForm : FormBase2
    {
        public PortMonitorForm()
        {
            InitializeComponent();
            var viewModel = new PortMonitorViewModel();
            // The view model posts the port's data onto this window's dispatcher.
            viewModel.Parent = this;
            ViewModel = viewModel;
            formBottomLine.Content = ViewModel;
            deleteTxButton.Click += viewModel.deleteTxButton_Click;
            deleteRxButton.Click += viewModel.deleteRxButton_Click;
        }
    }
}
