/*
 * Callback that passes an ITruId when an id changes.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public delegate void OnIdChangedEventHandler(ITruId truId);
}
