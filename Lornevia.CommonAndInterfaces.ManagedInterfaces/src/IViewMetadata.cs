/*
 * Two metadata contracts, one for views and one for view models, each adding a name.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IViewMetadata : IMetadata
    {
        string Name { get; }
    }

    public interface IViewModelMetadata : IMetadata
    {
        string Name { get; }
    }
}
