/*
 * Hosts the external info settings form; it takes its view model from the DataContext set in XAML
 * and shows it in the bottom line.
 */
using System.Windows.Controls;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.FormsAndControls.CommonWpfForms
{
    public partial class ExternalInfoSettingsView : Lornevia.FormsAndControls.CommonWpfControls.FormBase.FormBase2
    {
        public ExternalInfoSettingsView()
        {
            InitializeComponent();
            // The cast throws if the DataContext is non-null and does not implement
            // IFormViewModel.
            base.ViewModel = (IFormViewModel)DataContext;
            formBottomLine.Content = base.ViewModel;
        }
    }
}
