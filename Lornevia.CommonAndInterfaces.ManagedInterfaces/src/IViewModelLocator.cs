namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// The application's view model locator: a member read by name creates that view model.
    /// </summary>
    public interface IViewModelLocator
    {
    }
}
