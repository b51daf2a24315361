/*
 * Configures the per-output form for marker outputs. The constructor shows the port and file
 * settings, hides the channel selectors, depth parameters and group, sets File as the output
 * destination and allows the port to be changed; MarkersOutputFormControlViewModel binds it to
 * each item by name.
 */
#region Using Directives

using System.Windows;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

#endregion

namespace Lornevia.FormsAndControls.SounderOutputHmi
{
    internal class MarkersElementViewModel : BaseOutputFormControlViewModel
    {
        public MarkersElementViewModel(IFormService formService) 
            : base(formService)
        {
            HelpId = "markers.html";
            PortConfigurationVisible = Visibility.Visible;
            FileConfigurationVisible = Visibility.Visible;
            ShowMultipleChannels = Visibility.Collapsed;
            ShowOneChannel = Visibility.Collapsed;
            DepthParametersOn = Visibility.Collapsed;
            OutputDestination = EnumOutputDestination.File;
            ChangePortAllowed = true;
            GroupVisible = Visibility.Collapsed; 
        }
    }
}
