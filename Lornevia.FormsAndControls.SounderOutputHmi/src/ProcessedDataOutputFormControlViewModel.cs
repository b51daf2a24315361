/*
 * Specializes the general output page for the ProcessedData data type and chooses an item view
 * model per output type: echogram and EK500 outputs get their own view models, and all others get
 * ProcessedDataElementViewModel. The base loads the type list, and the first type is selected
 * afterwards.
 */
#region Using Directives
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.LanguageManagement.LanguageTexts;
using Properties = Lornevia.LanguageManagement.LanguageTexts.Properties;

#endregion

namespace Lornevia.FormsAndControls.SounderOutputHmi
{
    internal class ProcessedDataOutputFormControlViewModel : GeneralOutputFormControlViewModel
    {
        public ProcessedDataOutputFormControlViewModel(IFormService formService) : base(formService)
        {
            HelpId = "processed_data_output.html";
            Name = "ProcessedDataOutputFormControlViewModel";
            ChildViewModelName = "Lornevia.FormsAndControls.SounderOutputHmi.ProcessedDataElementViewModel";
            DataType = "ProcessedData";
            DataTypeLongName = Properties.Resources.ProcessedDataOutput_Generic;
        }

        public override void OnAcquireServices(object[] parameters)
        {
            base.OnAcquireServices(parameters);

            SetDefaultOutputTypeString();
        }

        /// <summary>
        /// Sets ChildViewModelName before the base builds any node, because MakeBaseOutputXmlNode
        /// reads it at that point; the value stays set until the next call. This applies to
        /// existing outputs too, since the base acquire calls this override for each one.
        /// </summary>
        public override bool AddOutputToOptionsDialog(BaseOutputConfiguration newOutput, bool launchForm = false)
        {
            if (newOutput.OutputTypeName == EnumOutputType.Echogram.ToString())
            {
                ChildViewModelName = "Lornevia.FormsAndControls.SounderOutputHmi.EchogramElementViewModel";
            }
            else if (newOutput.OutputTypeName == EnumOutputType.EK500.ToString())
            {
                ChildViewModelName = "Lornevia.FormsAndControls.SounderOutputHmi.EK500ElementViewModel";
            }
            else
            {
                ChildViewModelName = "Lornevia.FormsAndControls.SounderOutputHmi.ProcessedDataElementViewModel";
            }

            return base.AddOutputToOptionsDialog(newOutput, launchForm);
        }
    }
}
