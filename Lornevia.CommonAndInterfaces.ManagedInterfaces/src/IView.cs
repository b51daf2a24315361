namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// A view, exported through MEF with IViewMetadata and imported by the view resolver.
    /// </summary>
    public interface IView
    {
    }
}
