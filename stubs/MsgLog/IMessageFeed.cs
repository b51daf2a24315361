// Stand-in for the message-log product's consumer API (MsgLog.Consumer.Interfaces.IMessageFeed and
// IMessageFeedControl): the published messages as a viewer follows and handles them.
using System;
using System.Collections.Generic;

namespace MsgLog.Consumer.Interfaces
{
    /// <summary>
    /// The new, acknowledged and deleted messages, and the messages received so far.
    /// </summary>
    public interface IMessageFeed
    {
        event Action<List<Message>> NewMessages;

        event Action<List<Guid>> MessagesAcknowledged;

        event Action<List<Guid>> MessagesDeleted;

        List<Message> CachedMessages { get; }

        void ClearMesssageCache();
    }

    /// <summary>
    /// Deletes and acknowledges published messages.
    /// </summary>
    public interface IMessageFeedControl
    {
        void DeleteMessage(List<Guid> messageIds);

        void AcknowledgeMessage(List<Guid> messageIds);
    }
}
