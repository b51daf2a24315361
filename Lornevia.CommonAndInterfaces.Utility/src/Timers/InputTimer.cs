/*
 * Adds a second timer that polls a data source every base interval and passes each result to
 * ReceiveData, so callbacks always get the latest polled value.
 */
using System;

namespace Lornevia.CommonAndInterfaces.Utility.Timers
{
    public class InputTimer<T> : CyclicTimer<T>
    {
        public delegate T GetDataDelegate();
        private GetDataDelegate _getData;
        private System.Timers.Timer _inputTimer = new System.Timers.Timer();

        public InputTimer(TimeSpan baseInterval, GetDataDelegate getData) : base(baseInterval)
        {
            _getData = getData;
            _inputTimer.Interval = baseInterval.TotalMilliseconds;
            _inputTimer.Elapsed += InputTimer_Elapsed;
        }

        /// <summary>
        /// The poll timer starts before the base Start, but its first poll comes only after one
        /// base interval. As a result, the forced update at start still sees the default data.
        /// </summary>
        public override void Start()
        {
            _inputTimer.Start();
            base.Start();
        }

        public override void Dispose()
        {
            _inputTimer.Stop();
            base.Dispose();

            _inputTimer.Dispose();						_inputTimer = null;
            _getData = null;
        }

        void InputTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Stopping the timer during a poll prevents overlapping calls to getData. The finally
            // block restarts polling even when getData throws.
            _inputTimer.Stop();
            try
            {
                ReceiveData(_getData.Invoke());
            }
            finally
            {
                _inputTimer.Start();
            }
        }
    }
}
