/*
 * Specializes the general output page for the MarkersOutput data type, using the markers display
 * name and MarkersElementViewModel as the view model of each item.
 */
#region Using Directives

using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.LanguageManagement.LanguageTexts;
using Properties = Lornevia.LanguageManagement.LanguageTexts.Properties;

#endregion

namespace Lornevia.FormsAndControls.SounderOutputHmi
{
    internal class MarkersOutputFormControlViewModel : GeneralOutputFormControlViewModel
    {
        public MarkersOutputFormControlViewModel(IFormService formService) 
                : base(formService)
        {
            HelpId = "markers.html";
            Name = "MarkersOutputFormControlViewModel";
            ChildViewModelName = "Lornevia.FormsAndControls.SounderOutputHmi.MarkersElementViewModel";
            DataType = "MarkersOutput";
            DataTypeLongName = Properties.Resources.Markers_Generic;
        }

        /// <summary>
        /// The default output type is picked only after the base has loaded AvailableOutputTypes;
        /// calling it first would find no list and leave the selection empty.
        /// </summary>
        public override void OnAcquireServices(object[] parameters)
        {
            base.OnAcquireServices(parameters);

            SetDefaultOutputTypeString();
        }

    }
}
