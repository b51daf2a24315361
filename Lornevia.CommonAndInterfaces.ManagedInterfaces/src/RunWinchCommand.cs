/*
 * Winch commands signed by direction: negative values winch in, zero stops, and positive values
 * winch out.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public enum RunWinchCommand
    {
        WinchInFullSpeed = -2,
        WinchInHalfSpeed = -1,
        WinchStop = 0,
        WinchOutHalfSpeed = 1,
        WinchOutFullSpeed = 2,
    }
}
