namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Navigates among worksheets and views by name.
    /// </summary>
    public interface IRegionNavigationService
    {
        void NavigateTo(string worksheetName);

        void MaximizeView(string viewName);
    }
}
