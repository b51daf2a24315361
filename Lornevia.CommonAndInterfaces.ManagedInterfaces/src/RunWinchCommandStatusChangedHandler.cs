/*
 * Callback that passes a winch command status.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public delegate void RunWinchCommandStatusChangedHandler(RunWinchCommandStatusEventArgs runWinchCommandStatus);
}
