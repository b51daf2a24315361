/*
 * Specializes the general output page for the PreInformation data type, whose display name is
 * fixed text rather than a resource string, with PreInformationElementViewModel bound to each
 * item.
 */
#region Using Directives

using Lornevia.CommonAndInterfaces.ManagedInterfaces;

#endregion

namespace Lornevia.FormsAndControls.SounderOutputHmi
{
    internal class PreInformationOutputFormControlViewModel : GeneralOutputFormControlViewModel
    {
        public PreInformationOutputFormControlViewModel(IFormService formService)
                : base(formService)
        {
            HelpId = "markers.html";
            Name = "PreInformationOutputFormControlViewModel";
            ChildViewModelName = "Lornevia.FormsAndControls.SounderOutputHmi.PreInformationElementViewModel";
            DataType = "PreInformation";
            DataTypeLongName = "PreInformation";
        }

        /// <summary>
        /// Runs after the base so that the default selection comes from the loaded type list.
        /// </summary>
        public override void OnAcquireServices(object[] parameters)
        {
            base.OnAcquireServices(parameters);

            SetDefaultOutputTypeString();
        }
    }
}
