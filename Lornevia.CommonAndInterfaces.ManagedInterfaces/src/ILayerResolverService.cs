/*
 * Resolver for layer view models that can also create a layer by layer type.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface ILayerResolverService : IGenericResolverService<ILayerViewModel>
    {
        ILayer CreateLayer(string layerType);
        ILayerViewModel CreateLayerViewModelByName(string name);
    }
}
