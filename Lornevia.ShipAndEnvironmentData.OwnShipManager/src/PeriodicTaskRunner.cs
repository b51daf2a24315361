using System;
using System.Threading;

namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
    /// <summary>
    /// Calls the callback every Period milliseconds on a timer thread with the TimeManager's time.
    /// </summary>
    public class PeriodicTaskRunner : IPeriodicTaskRunner
    {
        private Timer _timer;
        private Action<ulong> _callback;

        public int Period { get; set; } = 1000;

        public ITimeManager TimeManager { get; set; } = new TimeManager();

        /// <summary>
        /// A running runner is restarted with the new callback.
        /// </summary>
        public bool Start(Action<ulong> callback)
        {
            if (callback == null || Period <= 0)
                return false;

            Stop();
            _callback = callback;
            _timer = new Timer(OnTimer, null, Period, Period);
            return true;
        }

        public bool Stop()
        {
            var timer = _timer;
            _timer = null;
            _callback = null;
            if (timer == null)
                return false;

            timer.Dispose();
            return true;
        }

        private void OnTimer(object state)
        {
            var callback = _callback;
            if (callback != null)
            {
                callback(TimeManager.GetCurrentTime());
            }
        }
    }
}
