namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// Client of the status-message logger: told of each new message of the types it subscribed
    /// to.
    /// </summary>
    public interface IStatusMessageEventSink
    {
        void NotifyNewMessage(IStatusMessage pIStatusMessage);
    }
}
