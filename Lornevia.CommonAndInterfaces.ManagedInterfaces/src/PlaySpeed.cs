/*
 * Playback speeds, coded 0 to 5, with a callback that passes the chosen speed.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public enum PlaySpeed
    {
        Single = 0,
        X1 = 1,  
        X2 = 2, 
        X4 = 3, 
        X8 = 4, 
        Max = 5 
    }

    public delegate void PlaySpeedEventHandler(PlaySpeed playSpeed);
}
