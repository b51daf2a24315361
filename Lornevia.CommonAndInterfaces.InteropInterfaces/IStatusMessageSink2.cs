namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// The core's status-message sink: takes the messages that components post.
    /// </summary>
    public interface IStatusMessageSink2
    {
        /// <summary>
        /// Posts a message; messageType is one of the MessageType bits (1 debug, 2 error, 4 system
        /// alarm, 8 operational alarm, 0x10 warning, 0x20 information, 0x40 maintenance).
        /// </summary>
        void NotifyNewMessage(string bstrMessage, string bstrSource, int messageType, int flags);
    }
}
