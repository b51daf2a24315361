/*
 * Playback pacing: maximum, real time or fixed.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public enum PlaySpeedMode
    {
        Max,
        RealTime,
        Fixed
    }
}
