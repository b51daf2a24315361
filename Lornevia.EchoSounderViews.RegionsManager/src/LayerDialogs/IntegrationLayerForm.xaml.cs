using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;

namespace Lornevia.EchoSounderViews.RegionsManager.LayerDialogs
{
    /// <summary>
    /// Interaction logic for IntegrationLayerForm.xaml
    /// </summary>
    public partial class IntegrationLayerForm
    {
        public IntegrationLayerForm()
        {
            InitializeComponent();
            //set the View Model
            ViewModel = new IntegrationLayerFormViewModel();
            ((IntegrationLayerFormViewModel)ViewModel).SetSlides(StartRange,Range);
            
            // set the reset Button & OK & Cancel text
            formBottomLine.Content = ViewModel;
        }
    }
}
