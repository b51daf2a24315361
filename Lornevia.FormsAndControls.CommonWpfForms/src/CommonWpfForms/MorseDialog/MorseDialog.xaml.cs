/*
 * Code-behind for a FormBase2 dialog. Once the XAML is loaded, it takes the view model from the
 * DataContext and shows it in the bottom line. InitializeComponent must run first, because the
 * DataContext comes from the markup.
 */
using System.Windows.Controls;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;

namespace Lornevia.FormsAndControls.CommonWpfForms.MorseDialog
{
    /// <summary>
    /// Interaction logic for MorseDialog.xaml
    /// </summary>
    public partial class MorseDialog : FormBase2
    {
        public MorseDialog()
        {
            InitializeComponent();

            ViewModel = (Lornevia.CommonAndInterfaces.ManagedInterfaces.IFormViewModel)this.DataContext;
            formBottomLine.Content = ViewModel;
        }
    }
}
