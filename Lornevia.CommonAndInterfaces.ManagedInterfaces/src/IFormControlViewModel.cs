using Lornevia.CommonAndInterfaces.InteropInterfaces;
using System;
using System.Xml;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// View model of a user control hosted in a form; it reports changes and accepts or cancels
    /// them on request.
    /// </summary>
    public interface IFormControlViewModel
    {
        event ChangesEventHandler OnChanges;
        IOptionsDialogManager OptionsDialogManager { get; set; }
        string Name { get; set; }
        string HelpId { get; set; }
        bool HasChanges { get; set; }
        bool UseKeyboard { get; set; }
        /// <summary>
        /// Services are acquired with the provider and extra parameters, and must be given back
        /// through ReleaseServices.
        /// </summary>
        void AcquireServices(IServiceProvider serviceProvider, object[] parameters);
        void ReleaseServices();
        /// <summary>
        /// Callback from the form to UserControl, 
        /// indicating that this UserControl has been changed and must be applied to COM interface(s)
        /// Returns true if contains legal data
        /// </summary>
        bool AcceptChanges();
        /// <summary>
        /// Callback from form, indicationg that a cancelation is invoked
        /// Returns true if it's OK to cancel at this moment.
        /// </summary>
        bool AbortCancel();
        void LoadMenuConfig(XmlNode menuNode);
        /// <summary>
        /// This method is provided for handling the situation where the form, containing this UserControl is made visible and action is needed
        /// </summary>
        /// <param name="isActivated">Current activation state was set to this value</param>
        /// <remarks>E.g. preselect some data in the visible UserControl</remarks>
        void OnActivationChanged(bool isActivated);
        /// <summary>
        /// Called when the control receives focus or is entered.
        /// </summary>
        void OnEnter();
    }
}
