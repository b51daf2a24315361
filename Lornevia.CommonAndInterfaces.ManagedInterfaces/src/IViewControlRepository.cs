using System.Collections.Generic;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IViewControlRepository
    {
        /// <summary>
        /// Registers an element, positioned at a specified design-time landmark in the UserControl (or any other container class or control).
        /// Any such placement of designated elements makes sense at design-time - and this call connects the actual element instance with this landmark at run-time.
        /// In XAML UserControls this should be done when the UserControl is initialized, in IUserControl.Initialize().
        /// </summary>
        bool RegisterViewControl(IViewControlViewModel view, string viewName);

        /// <summary>
        /// Registers a selectable UI element.
        /// </summary>
        bool RegisterSelectableElement(IDisplayElement selectableElement, string elementName);

        IViewControlViewModel GetViewControl(string viewName);

        IDisplayElement GetSelectableElement(string elementName);

        /// <summary>
        /// Returns a new List, so callers may not modify the repository through it.
        /// </summary>
        List<IViewDataManager> GetAllViewDataManagers();
    }
}
