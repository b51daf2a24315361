/*
 * Connects through the plain form of Initialize, without a callback, and turns each LogMessage
 * call into a true or false result instead of an exception.
 */
using System;
using Lornevia.WcfUtilities.Intranet;
using Zalrozo.MsgLog.Api.Contracts;

namespace MsgLog.Producer.Proxy
{
    /// <summary>
    /// The client proxy of the message log service.
    /// </summary>
    [ServiceProxyBehavior]
    public class MessageLoggerProxy : IntranetProxyBase<IMessageLoggerService>, IMessageLoggerProxy
    {
        public override void ConnectToServer(string baseAddress)
        {
            Initialize(baseAddress);
        }

        public override void Shutdown()
        {
            Terminate();
        }

        public bool LogMessage(MessageInfo message)
        {
            // A faulted proxy returns false at once, without trying the channel.
            if (ServiceIsFaulted) return false;
            try
            {
                Service.LogMessage(message);
                return true;
            }
            catch (Exception ex)
            {
                // Any exception is logged at level 0 and gives false.
                LogMessage("Exception in LogMessage: " + ex.Message, 0);
                return false;
            }
        }
    }
}
