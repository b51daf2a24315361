/*
 * Specialises the base output form for depth outputs. The destination is fixed to a port with one
 * channel shown, and the form also loads and saves the TalkerID held in the configuration's
 * DepthOutputConfiguration. For the "DepthAndSounderSampleDepth" output type, the channel, group
 * and depth parameter sections are hidden.
 */
using System.Windows;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.LanguageManagement.LanguageTexts.Properties;

namespace Lornevia.FormsAndControls.SounderOutputHmi
{
    class DepthElementViewModel : BaseOutputFormControlViewModel
    {
        private DepthOutputConfiguration _depthOutput;
        public DepthElementViewModel(IFormService formService)
            : base(formService)
        {
            HelpId = "depth_output.html";
            FileConfigurationVisible = Visibility.Collapsed;
            PortConfigurationVisible = Visibility.Visible;
            ShowMultipleChannels = Visibility.Collapsed;
            ShowOneChannel = Visibility.Visible;
            // Through the setter, this also enables port changes and marks HasChanges.
            OutputDestination = EnumOutputDestination.Port;
            ChangePortAllowed = true;
            GroupVisible = Visibility.Visible;
            DepthParametersOn = Visibility.Visible;
        }

        /// <summary>
        /// Runs when base OnAcquireServices sets OutputTypeName, after the constructor, so these
        /// Collapsed settings override the constructor's Visible ones.
        /// </summary>
        protected override void CheckOutputType(string outputTypeName)
        {
            if (outputTypeName == "DepthAndSounderSampleDepth") // Sounder sample para
            {
                ShowOneChannel = Visibility.Collapsed;
                GroupVisible = Visibility.Collapsed;

                DepthParametersOn = Visibility.Collapsed;
            }
            base.CheckOutputType(outputTypeName);
        }

        public override void OnAcquireServices(object[] parameters)
        {
            base.OnAcquireServices(parameters);

            BaseOutputConfiguration theBaseOutput;
            // Read again from the parameters, because the base sets TheBaseOutput only when the
            // output manager service was found.
            if (parameters == null)
            {
                theBaseOutput = TheBaseOutput;
            }
            else
            {
                theBaseOutput = parameters[0] as BaseOutputConfiguration;
            }

            _depthOutput = theBaseOutput?.SpecificOutputConfiguration as DepthOutputConfiguration;

            if (_depthOutput != null)
            {
                TalkerID = _depthOutput.TalkerID;
            }
            // Reset because the TalkerID setter marks changes.
            HasChanges = false;
        }

        public override bool OnAcceptChanges()
        {
            if (_depthOutput == null)
            {
                return base.OnAcceptChanges();
            }

            // TalkerID is written into the depth configuration before the base writes the channel
            // and port settings.
            _depthOutput.TalkerID = TalkerID;

            return base.OnAcceptChanges();
        }

    }
}
