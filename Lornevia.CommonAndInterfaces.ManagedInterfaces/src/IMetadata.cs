namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Base of the MEF export metadata views (IViewMetadata, ILayerMetadata).
    /// </summary>
    public interface IMetadata
    {
    }
}
