/*
 * Builds the echogram settings dialog from its markup and gives one new view model to both the
 * form and its bottom line.
 */
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;

namespace Lornevia.EchoSounderViews.WpfEchogram
{
    /// <summary>
    /// The echogram settings dialog.
    /// </summary>
    public partial class EchogramForm : FormBase2
    {
        public EchogramForm()
        {
            InitializeComponent();
            ViewModel = new EchogramFormViewModel();
            formBottomLine.Content = ViewModel;
        }
    }
}
