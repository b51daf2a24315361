// Stand-in for the message-log product's service (a host): a discoverable IMessageLoggerService that
// records the messages it receives, in order, and writes each to standard output.
using System;
using System.Collections.Generic;
using Lornevia.WcfUtilities.Intranet;
using Zalrozo.MsgLog.Api.Contracts;

namespace Lornevia.MsgLogStandIns
{
    /// <summary>
    /// Records every message that an application sends. One instance serves each session, so the
    /// record is shared by all.
    /// </summary>
    [IntranetServiceBehavior(Discoverable = true)]
    public class MessageLoggerService : IMessageLoggerService
    {
        private static readonly List<MessageInfo> ReceivedMessages = new List<MessageInfo>();

        /// <summary>
        /// The messages received so far, oldest first.
        /// </summary>
        public static List<MessageInfo> Received
        {
            get { lock (ReceivedMessages) { return new List<MessageInfo>(ReceivedMessages); } }
        }

        public void LogMessage(MessageInfo message)
        {
            lock (ReceivedMessages)
            {
                ReceivedMessages.Add(message);
            }
            Console.Out.WriteLine("Message log service: " + message.SequenceNo + " " + message.MessageType + " " + message.Application + " " +
                message.Source + ": " + message.Text);
        }
    }
}
