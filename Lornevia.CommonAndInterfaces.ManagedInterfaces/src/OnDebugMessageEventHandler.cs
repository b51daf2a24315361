/*
 * Callback that passes a debug message string.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public delegate void OnDebugMessageEventHandler(string message);
}
