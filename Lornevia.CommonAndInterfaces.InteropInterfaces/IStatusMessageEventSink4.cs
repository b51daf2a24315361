namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// Logger client told of acknowledgements and deletions with their flags (and the deleted
    /// identifiers), and of changed message contents.
    /// </summary>
    public interface IStatusMessageEventSink4 : IStatusMessageEventSink2
    {
        void NotifyMessageAcknowledgedEx(IStatusMessage pIStatusMessage, uint dwFlags);
        void NotifyMessageContentsUpdated(IStatusMessage pIStatusMessage);
        void NotifyMessageDeletedEx(IStatusMessage pIStatusMessage, uint dwFlags, string ids);
    }
}
