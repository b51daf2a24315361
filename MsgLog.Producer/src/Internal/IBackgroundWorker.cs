using System;

namespace MsgLog.Producer.Internal
{
    /// <summary>
    /// Runs a callback on a thread of its own each time it is triggered, and tells when a whole
    /// period passes without a trigger.
    /// </summary>
    public interface IBackgroundWorker : IDisposable
    {
        event EventHandler PeriodElapsed;

        void Trigger();

        void Start(Action callback, TimeSpan period);
    }
}
