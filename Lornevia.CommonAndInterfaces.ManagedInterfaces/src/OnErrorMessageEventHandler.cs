/*
 * Callback that passes an error message string.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public delegate void OnErrorMessageEventHandler(string message);
}
