/*
 * Hosts the environment settings form: it creates its view model with this window as owner and
 * shows that view model in the form's bottom line.
 */
using System.Windows.Controls;

namespace Lornevia.FormsAndControls.CommonWpfForms
{
    public partial class EnvironmentForm : Lornevia.FormsAndControls.CommonWpfControls.FormBase.FormBase2
    {
        public EnvironmentForm()
        {
            InitializeComponent();
            base.ViewModel = new EnvironmentFormViewModel(this);
            formBottomLine.Content = base.ViewModel;
        }
    }
}
