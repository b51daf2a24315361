/*
 * The player runs either with intervals or at real speed.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public enum PlayerMode
    {
        WithIntervals,
        WithRealSpeed
    }
}
