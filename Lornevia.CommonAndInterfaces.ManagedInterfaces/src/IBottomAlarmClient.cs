namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// The bottom alarm client component, which publishes the bottom alarm state, sound switch and
    /// profile lists as parameters; the alarm operations bind to them when it is present.
    /// </summary>
    public interface IBottomAlarmClient
    {
    }
}
