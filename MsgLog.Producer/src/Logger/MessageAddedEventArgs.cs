using System;

namespace MsgLog.Producer.Logger
{
    /// <summary>
    /// Tells that a message was added to an IMessageQueue.
    /// </summary>
    public class MessageAddedEventArgs : EventArgs
    {
    }
}
