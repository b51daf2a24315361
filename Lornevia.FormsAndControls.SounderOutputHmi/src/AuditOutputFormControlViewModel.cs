/*
 * Configures the audit output form and, for each output added to the options dialog, chooses which
 * audit element view model edits it: HTML or CSV. It then hands the output on to the base class.
 */
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.FormsAndControls.CommonWpfControls;

namespace Lornevia.FormsAndControls.SounderOutputHmi
{
    class AuditOutputFormControlViewModel : GeneralOutputFormControlViewModel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public AuditOutputFormControlViewModel(IFormService formService)
            : base(formService)
        {
            HelpId = "parameter_logging.html";
            Name = "AuditOutputFormControlViewModel";
            // The HTML element view model is the child type until AddOutputToOptionsDialog picks
            // another one.
            ChildViewModelName = typeof(HtmlAuditElementViewModel).FullName; 
            DataType = "AuditOutput";
            DataTypeLongName = Lornevia.LanguageManagement.LanguageTexts.Properties.Resources.AuditOutput_Generic;
        }

        /// <summary>
        /// Lets the viewmodel set up and initialize data, then sets the default output type string.
        /// </summary>
        /// <param name="parameters"></param>
        public override void OnAcquireServices(object[] parameters)
        {
            base.OnAcquireServices(parameters);
            // Called only after base.OnAcquireServices has finished.
            SetDefaultOutputTypeString();
        }

        public override bool AddOutputToOptionsDialog(BaseOutputConfiguration newOutput, bool launchForm = false)
        {
            // Matching compares against the enum member names. Any other type name leaves
            // ChildViewModelName at its last value. For example, after a CSV output, an
            // unrecognised type still gets the CSV view model.
            if (newOutput.OutputTypeName == EnumAuditOutputType.HTML.ToString())
            {
                ChildViewModelName = typeof(HtmlAuditElementViewModel).FullName;
            }
            else if (newOutput.OutputTypeName == EnumAuditOutputType.CSV.ToString())
            {
                ChildViewModelName = typeof(CsvAuditElementViewModel).FullName;
            }


            // The base call works with the child type chosen above.
            return base.AddOutputToOptionsDialog(newOutput, launchForm);
        }
    }
}
