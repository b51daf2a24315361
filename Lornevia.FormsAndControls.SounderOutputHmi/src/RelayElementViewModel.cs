/*
 * Configures the per-output form for relay outputs: port settings are shown and changeable, with
 * Port as the destination, while file settings, channel selectors, depth parameters and group are
 * all hidden. RelayOutputFormControlViewModel binds it to each relay item by name.
 */
#region Using Directives

using System.Windows;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

#endregion

namespace Lornevia.FormsAndControls.SounderOutputHmi
{
    internal class RelayElementViewModel : BaseOutputFormControlViewModel
    {
        public RelayElementViewModel(IFormService formService)
            : base(formService)
        {
            HelpId = "relay_output.html";
            PortConfigurationVisible = Visibility.Visible;
            ShowMultipleChannels = Visibility.Collapsed;
            ShowOneChannel = Visibility.Collapsed;
            DepthParametersOn = Visibility.Collapsed;
            FileConfigurationVisible = Visibility.Collapsed;
            OutputDestination = EnumOutputDestination.Port; 
            ChangePortAllowed = true;                       
            GroupVisible = Visibility.Collapsed;
        }
    }
}
