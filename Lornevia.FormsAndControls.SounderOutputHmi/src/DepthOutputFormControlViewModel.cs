/*
 * Sets up the depth variant of the general output form, naming DepthElementViewModel as the child
 * view model and "DepthOutput" as the data type.
 */
using System.Windows;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.LanguageManagement.LanguageTexts.Properties;

namespace Lornevia.FormsAndControls.SounderOutputHmi
{
    class DepthOutputFormControlViewModel : GeneralOutputFormControlViewModel
    {
        public DepthOutputFormControlViewModel(IFormService formService)
            : base(formService)
        {
            HelpId = "depth_output.html";
            // typeof(...).ToString() gives the namespace-qualified type name.
            ChildViewModelName = typeof(DepthElementViewModel).ToString();
            DataType = "DepthOutput";
            DataTypeLongName = Resources.DepthOutput_Generic;
        }

        public override void OnAcquireServices(object[] parameters)
        {
            base.OnAcquireServices(parameters);
            SetDefaultOutputTypeString();
        }

    }
}
