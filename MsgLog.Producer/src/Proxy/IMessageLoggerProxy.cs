using Zalrozo.MsgLog.Api.Contracts;

namespace MsgLog.Producer.Proxy
{
    /// <summary>
    /// Sends messages to the message log service.
    /// </summary>
    public interface IMessageLoggerProxy
    {
        /// <summary>
        /// False when the message could not be sent.
        /// </summary>
        bool LogMessage(MessageInfo message);
    }
}
