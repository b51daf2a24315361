/*
 * Configures the per-output form for pre-information outputs: port settings are shown and
 * changeable, the channel selectors, depth parameters and group are hidden, and File is the output
 * destination. Unlike the markers form, it leaves FileConfigurationVisible as the base sets it.
 */
#region Using Directives

using System.Windows;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

#endregion

namespace Lornevia.FormsAndControls.SounderOutputHmi
{
    internal class PreInformationElementViewModel : BaseOutputFormControlViewModel
    {
        public PreInformationElementViewModel(IFormService formService) 
            : base(formService)
        {
            HelpId = "preinformation.html";
            PortConfigurationVisible = Visibility.Visible;
            ShowMultipleChannels = Visibility.Collapsed;
            ShowOneChannel = Visibility.Collapsed;
            DepthParametersOn = Visibility.Collapsed;
            OutputDestination = EnumOutputDestination.File;
            ChangePortAllowed = true;
            GroupVisible = Visibility.Collapsed;
        }
    }
}
