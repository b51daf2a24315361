/*
 * Parameterless callback for a stop notification.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public delegate void OnStoppedEventHandler();
}
