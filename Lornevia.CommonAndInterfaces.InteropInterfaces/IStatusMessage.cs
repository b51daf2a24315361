namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// One message of the core's status-message log; Type is one of the MessageType bits and ID
    /// its sequence number in the log.
    /// </summary>
    public interface IStatusMessage
    {
        string Source { get; }
        string MessageText { get; }
        int Type { get; }
        int ID { get; }
    }
}
