namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// The core's status-message log. messageTypes is a mask of MessageType bits; a filter, when
    /// given, selects the messages of that source.
    /// </summary>
    public interface IStatusMessageLogger
    {
        /// <summary>
        /// The client (an IStatusMessageEventSink) is told of the messages that match.
        /// </summary>
        void AddEventClient(object client, uint messageTypes, string filter);
        void RemoveEventClient(object client);

        /// <summary>
        /// An IEnumUnknown over the logged messages that match.
        /// </summary>
        void EnumMessages(uint messageTypes, string filter, out object enumMessages);
        void AcknowledgeMessage(IStatusMessage message);
        void DeleteMessage(IStatusMessage message);
        void DeleteAllMessages(uint messageTypes, string filter);
        void GetMessageCountNotAcknowledged(uint messageTypes, string filter, ref int count);
    }
}
