/*
 * A managed factory that creates a component by type name and returns it typed as T.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IComponentFactoryM
    {
        T CreateComponent<T>(string theComponentType);
    }
}
