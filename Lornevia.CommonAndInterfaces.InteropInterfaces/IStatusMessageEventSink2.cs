namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// Event client of the status-message logger that is also told of acknowledged and deleted
    /// messages.
    /// </summary>
    public interface IStatusMessageEventSink2 : IStatusMessageEventSink
    {
        void NotifyMessageAcknowledged(IStatusMessage pIStatusMessage);
        void NotifyMessageDeleted(IStatusMessage pIStatusMessage);
    }
}
