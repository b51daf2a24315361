using Lornevia.FormsAndControls.CommonWpfControls.FormBase;

namespace Lornevia.FormsAndControls.CommonWpfForms
{
    /// <summary>
    /// The colours dialog; its view model is ColorHandlingFormViewModel.
    /// </summary>
    public partial class ColorHandlingForm : FormBase2
    {
        public ColorHandlingForm()
        {
            InitializeComponent();
            ViewModel = new ColorHandlingFormViewModel();
            formBottomLine.Content = ViewModel;
        }
    }
}
