namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// A view model, exported through MEF and created by IViewResolverService.
    /// </summary>
    public interface IViewModel
    {
    }
}
