/*
 * Returns menu element plugin info for a given path.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IMenuElementPluginsManager
    {
        MenuElementInfo GetMenuElementPlugin(string path);
    }
}
