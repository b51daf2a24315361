/*
 * Returns the menu elements as an array of element info.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IMenuElementProvider
    {
        MenuElementInfo[] GetMenuElements();
    }
}
