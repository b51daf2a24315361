using System;
using Zalrozo.MsgLog.Api.Contracts;

namespace MsgLog.Producer.Logger
{
    /// <summary>
    /// The messages waiting to be sent to the message log service, oldest first.
    /// </summary>
    public interface IMessageQueue
    {
        /// <summary>
        /// Raised after each Push.
        /// </summary>
        event EventHandler<MessageAddedEventArgs> MessageAdded;

        int MessagesInQueue { get; }

        void Push(MessageInfo message);

        /// <summary>
        /// The oldest message, or null when the queue is empty.
        /// </summary>
        MessageInfo GetFirstWithoutRemovingFromQueue();

        void RemoveFirstInQueue();
    }
}
