/*
 * Configures the per-output form for processed data outputs. The constructor starts with file
 * settings shown, port settings hidden and the port fixed, Port as the destination and the change
 * flag cleared. CheckOutputType then adjusts channel, group and port visibility to the selected
 * output type before handing on to the base.
 */
#region Using Directives

using System.Windows;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.LanguageManagement.LanguageTexts;
using Properties = Lornevia.LanguageManagement.LanguageTexts.Properties;

#endregion

namespace Lornevia.FormsAndControls.SounderOutputHmi
{
    internal class ProcessedDataElementViewModel : BaseOutputFormControlViewModel
    {
        #region Constructors

        public ProcessedDataElementViewModel(IFormService formService) : base(formService)
        {
            HelpId = "processed_data_output.html";
            DepthParametersOn = Visibility.Collapsed;
            FileConfigurationVisible = Visibility.Visible;
            PortConfigurationVisible = Visibility.Collapsed;
            ChangePortAllowed = false;                                  //Ports edited in Port Overview
            GroupVisible = Visibility.Visible;
            OutputDestination = EnumOutputDestination.Port;
            HasChanges = false;
        }

        #endregion


        /// <summary>
        /// Starts with both channel selectors and the group hidden. For example, "ASCII" shows the
        /// single channel and the group but keeps the previous SelectChannelText, "NMEA" also sets
        /// the vertical channel prompt, "XML" and "JSON" additionally show the port settings, and
        /// any other type keeps all three hidden.
        /// </summary>
        protected override void CheckOutputType(string outputTypeName)
        {
            ShowMultipleChannels = Visibility.Collapsed;
            ShowOneChannel = Visibility.Collapsed;
            GroupVisible = Visibility.Collapsed;

            //Show Vertical Channel?
            if ((outputTypeName == "NMEA") || (outputTypeName == "ASCII") ||
                 (outputTypeName == "KSSD") || (outputTypeName == "XML") ||
                 (outputTypeName == "JSON"))
            {
                if ((outputTypeName == "NMEA") || (outputTypeName == "XML") ||
                    (outputTypeName == "JSON"))
                {
                    SelectChannelText = Properties.Resources.SelectVerticalChannelMessage;
                }
                ShowOneChannel = Visibility.Visible;
                GroupVisible = Visibility.Visible;
            }

            if ((outputTypeName == "XML") || (outputTypeName == "JSON"))
            {
                PortConfigurationVisible = Visibility.Visible;
            }
            base.CheckOutputType(outputTypeName);

        }
    }
}
