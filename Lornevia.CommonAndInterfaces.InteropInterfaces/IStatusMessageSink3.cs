namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// The status-message sink with messages that carry an identifier (e.g. "AAA1") and additional
    /// information.
    /// </summary>
    public interface IStatusMessageSink3 : IStatusMessageSink2
    {
        void NotifyNewMessageByID(string bstrMsgIdentifier, string bstrSource, int messageType, string bstrMessage, string bstrAdditionalInfo, int flags);
    }
}
