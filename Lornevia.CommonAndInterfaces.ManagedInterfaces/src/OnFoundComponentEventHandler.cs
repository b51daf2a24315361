/*
 * Callback that passes the data of a found component.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public delegate void OnFoundComponentEventHandler(ComponentData componentData);
}
