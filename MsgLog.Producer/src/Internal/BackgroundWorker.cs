/*
 * Runs one below-normal-priority thread that waits on two auto-reset events with a timeout of the
 * configured period. A Trigger runs the callback passed to Start, the terminate event ends the
 * loop, and a timeout with no signal raises PeriodElapsed. The callback and the event handlers
 * therefore run on the worker thread, not on the caller's. Start must come before Trigger has any
 * effect, and Dispose signals terminate and then joins the thread.
 */
using System;
using System.Threading;

namespace MsgLog.Producer.Internal
{
    public class BackgroundWorker : IDisposable, IBackgroundWorker
    {
        #region fields
        private readonly AutoResetEvent _terminateThread = new AutoResetEvent(false);
        /// <summary>
        /// Auto-reset, so several Trigger calls made while the callback is running collapse into
        /// one further callback run.
        /// </summary>
        private readonly AutoResetEvent _newTrigerEvent = new AutoResetEvent(false);
        /// <summary>
        /// Default only; Start overwrites it before the thread exists.
        /// </summary>
        private TimeSpan _period = TimeSpan.FromSeconds(10);
        private Thread _workerThread;
        private Action _callback;
        #endregion

        #region events
        public event EventHandler PeriodElapsed;
        #endregion

        #region methods

        public void Trigger()
        {
            // Only sets the event; the callback runs later on the worker thread.
            _newTrigerEvent.Set();
        }

        public void Start(Action callback, TimeSpan period)
        {
            // Assigned before the thread starts so the thread reads the new callback and period.
            _callback = callback;
            _period = period;
            _workerThread = new Thread(WorkerThread) { Name = "MsgLogApi.Producer.BackgroundWorker", Priority = ThreadPriority.BelowNormal };
            _workerThread.Start();
        }

        #region IDisposable members
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && _workerThread != null)
            {
                // Waits at most one second for the thread. The events it waits on are disposed only
                // once it has ended; a thread still in its callback sees terminate on its next wait.
                _terminateThread.Set();
                if (_workerThread.Join(1000))
                {
                    _terminateThread.Dispose();
                    _newTrigerEvent.Dispose();
                }
                _workerThread = null;
            }
        }
        #endregion

        private void WorkerThread()
        {
            var waitHandles = new[]{_newTrigerEvent, _terminateThread};
            bool exit = false;
            while (!exit)
            {
                // The timeout restarts on every wake, so it measures quiet time since the last
                // signal: with period 10s and a Trigger every 5s, PeriodElapsed is never raised.
                // If both events are set, WaitAny returns the lower index 0, so a pending trigger
                // runs before termination is seen.
                int evt = WaitHandle.WaitAny(waitHandles, _period);
                switch (evt)
                {
                    case 0: //New trigger
                        // Read once into a local so the null check and the call use the same
                        // delegate.
                        var callback = _callback;
                        if (callback != null) callback();
                        break;
                    case 1: // terminate
                        exit = true;
                        break;
                    case WaitHandle.WaitTimeout: //timed out
                        RaisePeriodElapsedEvent();
                        break;
                }
            }
        }

        private void RaisePeriodElapsedEvent()
        {
            // Copied first so a handler removed between the check and the call cannot leave a null
            // invocation.
            var handler = PeriodElapsed;
            if (handler == null) return;
            handler(this, EventArgs.Empty);
        }
        #endregion


    }
}
