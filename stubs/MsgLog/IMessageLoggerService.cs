// Stand-in for the message-log product's service contract (Zalrozo.MsgLog.Api.Contracts.
// IMessageLoggerService): the service that applications send their messages to.
using System.ServiceModel;

namespace Zalrozo.MsgLog.Api.Contracts
{
    /// <summary>
    /// Takes the messages of the applications into the log.
    /// </summary>
    [ServiceContract(Namespace = "http://Zalrozo.MsgLog.Api.Contracts")]
    public interface IMessageLoggerService
    {
        [OperationContract]
        void LogMessage(MessageInfo message);
    }
}
