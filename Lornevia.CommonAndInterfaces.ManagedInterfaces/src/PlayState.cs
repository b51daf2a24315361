/*
 * Playback states stopped, paused and playing, coded 0 to 2.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public enum PlayState
    {
        Stopped = 0,
        Paused = 1,
        Playing = 2
    }
}
