namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// The layer view model locator: a member read by name creates that layer view model.
    /// </summary>
    public interface ILayerViewModelLocator
    {
    }
}
