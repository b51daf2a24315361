/*
 * The sender peeks at the oldest message and removes it only after it has gone out, so a message
 * whose send fails stays at the head for the next try.
 */
using System;
using System.Collections.Generic;
using Zalrozo.MsgLog.Api.Contracts;

namespace MsgLog.Producer.Logger
{
    /// <summary>
    /// A first-in, first-out queue of messages that the subscriber thread pushes to and the
    /// background worker empties.
    /// </summary>
    public class MessageQueue : IMessageQueue
    {
        private readonly Queue<MessageInfo> _messages = new Queue<MessageInfo>();

        public event EventHandler<MessageAddedEventArgs> MessageAdded;

        public int MessagesInQueue
        {
            get { lock (_messages) { return _messages.Count; } }
        }

        public void Push(MessageInfo message)
        {
            lock (_messages)
            {
                _messages.Enqueue(message);
            }
            // The event is raised outside the lock from a local copy, so handlers may call back
            // into the queue.
            var handler = MessageAdded;
            if (handler != null) handler(this, new MessageAddedEventArgs());
        }

        public MessageInfo GetFirstWithoutRemovingFromQueue()
        {
            lock (_messages)
            {
                return _messages.Count > 0 ? _messages.Peek() : null;
            }
        }

        public void RemoveFirstInQueue()
        {
            lock (_messages)
            {
                // On an empty queue this does nothing rather than throw.
                if (_messages.Count > 0) _messages.Dequeue();
            }
        }
    }
}
