using System;

namespace MsgLog.Producer.Logger
{
    /// <summary>
    /// Owns the message queue and sends its messages to the message log service found by
    /// discovery within a scope.
    /// </summary>
    public interface IMessageOutputController : IDisposable
    {
        bool Initialize(Uri scope = null);

        IMessageQueue MessageQueue { get; }
    }
}
