/*
 * Registers view control models per worksheet name and tracks the active and optional worksheet
 * names.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IExternCommandController
    {
        void RegisterView(string worksheetName, IViewControlViewModel viewControlViewModel);

        string ActiveWorksheetName {  get;  set; }

        void SetOptionalWorksheetName(string optionalWorksheetName);
    }
}
