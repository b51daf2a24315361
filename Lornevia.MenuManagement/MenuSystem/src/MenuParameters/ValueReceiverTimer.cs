/*
 * Signals when a reply to a sent value is overdue. Start arms a background-priority dispatcher
 * timer and Stop disarms it. Each tick sets IsTimeout and raises OnReciveTimeout.
 */
using System;
using System.Windows.Threading;

namespace Lornevia.MenuManagement.MenuParameters
{

    public class ValueReceiverTimer : IValueReceiverTimer
    {
        private readonly DispatcherTimer _timer;

        public event ReciveTimeoutEventHandler OnReciveTimeout;

        public ValueReceiverTimer(int timeoutMs)
        {
            TimeoutMs = timeoutMs;
            IsTimeout = false;
            _timer = new DispatcherTimer(DispatcherPriority.Background) { Interval = TimeSpan.FromMilliseconds(timeoutMs) };
            _timer.Tick += CheckStatus;
        }

        /// <summary>
        /// The chained constructor sets TimeoutMs to 2000 and clears IsTimeout. _timer is then
        /// replaced by a two-second timer bound to the given dispatcher, with CheckStatus passed as
        /// its tick handler.
        /// </summary>
        public ValueReceiverTimer(Dispatcher dispatcher) : this(2000)
        {
            _timer = new DispatcherTimer(new TimeSpan(0, 0, 2), DispatcherPriority.Background, CheckStatus, dispatcher);
        }

        public int TimeoutMs { get; set; }

        public bool IsTimeout { get; private set; }

        /// <summary>
        /// Start and Stop both clear IsTimeout, so it is true only after a tick and before the next
        /// call to either.
        /// </summary>
        public void Start()
        {
            IsTimeout = false;
            _timer.Start();
        }

        public void Stop()
        {
            IsTimeout = false;
            _timer.Stop();
        }

        /// <summary>
        /// The timer keeps running after a timeout, so the event repeats every interval until
        /// Stop is called.
        /// </summary>
        private void CheckStatus(object sender, EventArgs args)
        {
            IsTimeout = true;
            if (OnReciveTimeout != null)
            {
                OnReciveTimeout();
            }
        }
    }
}
