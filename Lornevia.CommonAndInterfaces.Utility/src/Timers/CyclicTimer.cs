/*
 * Delivers the most recent data item to registered callbacks, each at its own interval, driven by
 * one System.Timers.Timer. ReceiveData stores the latest item. On each tick, HandleUpdate calls
 * every due callback with that item and finds the earliest next due time, and the tick handler
 * sets the timer to fire then. A lock shared with HandleUpdate guards the callback list. Start
 * begins the cycle by updating all callbacks at once.
 */
using System;
using System.Collections.Generic;

namespace Lornevia.CommonAndInterfaces.Utility.Timers
{
    public class CyclicTimer<T>
    {
        protected DateTime _nextUpdateTime;
        protected T _data;
        protected bool _run;
        protected TimeSpan _baseInterval;

        private const double _updateDeltaFactor = 1.1;
        protected TimeSpan _updateDelta;
        private const bool ForceUpdateAll = true;

        private object _callbacksLock = new object();
        private IList<CallbackData> _callbacks = new List<CallbackData>();
        private IDictionary<ICallback<T>, CallbackData> _callbackDataDictionary = new Dictionary<ICallback<T>, CallbackData>();
        
        protected System.Timers.Timer _outputTimer = new System.Timers.Timer();

        private DateTime _dataReceivedTime = DateTime.Now;

        public CyclicTimer(TimeSpan baseInterval)
        {
            _baseInterval = baseInterval;
            // The timer never sleeps much longer than one base interval: a wait longer than 1.1
            // times the base is cut to the base interval. For example, with a 1 s base and a 5 s
            // callback, the next due time is 5 s away, which is above 1.1 s, so the timer wakes
            // after 1 s.
            _updateDelta = TimeSpan.FromSeconds(_baseInterval.TotalSeconds * _updateDeltaFactor);
            _outputTimer.Elapsed += OutputTimer_Elapsed;
            _run = true;
        }

        public virtual void Dispose()
        {
            _outputTimer.Elapsed += null;
            _run = false;
            _data = default(T);
            _outputTimer.Stop();
            lock (_callbacksLock)
                _callbacks.Clear();

            _outputTimer.Dispose();		_outputTimer = null;

            _callbackDataDictionary.Clear();
            _callbackDataDictionary = null;

            _callbacksLock = null;
            _callbacks = null;
        }

        public void AddCallback(TimeSpan interval, ICallback<T> callback)
        {
            // A zero interval means the base interval is used.
            if (interval == default(TimeSpan))
                interval = _baseInterval;

            var callbackData = new CallbackData(callback, interval);
            lock (_callbacksLock)
                _callbacks.Add(callbackData);
            // A callback can be registered only once, because Dictionary.Add throws on a duplicate
            // key.
            _callbackDataDictionary.Add(callback, callbackData);
        }

        public void RemoveCallback(ICallback<T> callback)
        {
            // Throws KeyNotFoundException for a callback that was never added.
            lock (_callbacksLock)
                _callbacks.Remove(_callbackDataDictionary[callback]);

            _callbackDataDictionary.Remove(callback);
        }

        public virtual void Start()
        {
            _outputTimer.Stop();
            // The forced update calls every callback at once with the current data, which stays
            // the default value until ReceiveData has run. With no callbacks, the next time is
            // DateTime.MaxValue, which the cap turns into now plus the base interval.
            _nextUpdateTime = HandleUpdate(DateTime.Now, ForceUpdateAll);
            _outputTimer.Interval = _nextUpdateTime.Subtract(DateTime.Now).TotalMilliseconds;
            _outputTimer.Start();
        }

        public virtual void ReceiveData(T data)
        {
            _dataReceivedTime = DateTime.Now;

            // After Dispose, incoming data is no longer stored.
            if (!_run)
                return;

            _data = data;
        }

        private readonly TimeSpan epsilonT = TimeSpan.FromMilliseconds(1);

        private void OutputTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Stopping the timer inside the handler keeps ticks from overlapping while callbacks
            // run. The timer is restarted at the end with the new interval.
            _outputTimer.Stop();
            try
            {
                // The scheduled time is passed instead of the actual time, so each callback's next
                // due time is measured from its schedule and does not drift with handler delay.
                _nextUpdateTime = HandleUpdate(_nextUpdateTime);
                var now = DateTime.Now;
                // If the next due time has already passed or is within 1 ms, the timer falls back
                // to the base interval, since System.Timers.Timer rejects an interval of zero or
                // less.
                if (_nextUpdateTime > now.Add(epsilonT))
                    _outputTimer.Interval = _nextUpdateTime.Subtract(DateTime.Now).TotalMilliseconds;
                else
                {
                    _nextUpdateTime = DateTime.Now.Add(_baseInterval);
                    _outputTimer.Interval = _baseInterval.TotalMilliseconds;
                }
            }
            catch (Exception)
            {
                // An exception from a callback is swallowed here, and the timer reschedules one
                // base interval ahead, so a failing callback does not end the cycle.
                _nextUpdateTime = DateTime.Now.Add(_baseInterval);
                _outputTimer.Interval = _baseInterval.TotalMilliseconds;
            }
            _outputTimer.Start();
        }

        protected DateTime HandleUpdate(DateTime updateTime, bool forceUpdate = false)
        {
            var nextUpdateTime = DateTime.MaxValue;
            lock (_callbacksLock)
            {
                foreach (var callback in _callbacks)
                {
                    if (callback.NeedsUpdate(updateTime) || forceUpdate)
                        callback.Update(_data, updateTime);

                    if (callback.NextUpdateTime < nextUpdateTime)
                        nextUpdateTime = callback.NextUpdateTime;
                }
            }

            var now = DateTime.Now;
            if (nextUpdateTime.Subtract(now) > _updateDelta)
                return now.Add(_baseInterval);
            return nextUpdateTime;
        }

        /// <summary>
        /// Tracks one callback's interval and next due time. A new entry is due the first time it
        /// is checked, because NeedsUpdate first sets its next time to the time being checked.
        /// After each Update, the next time is the given time plus the interval.
        /// </summary>
        internal class CallbackData
        {
            private ICallback<T> _callback;
            private TimeSpan _updateInterval;
            private DateTime _nextUpdateTime;
            private bool _initialized;

            public CallbackData(ICallback<T> callback, TimeSpan updateInterval)
            {
                _callback = callback;
                _updateInterval = updateInterval;
                _initialized = false;
            }

            public void Update(T data, DateTime currentTime)
            {
                if (!_initialized)
                    _initialized = true;

                _callback.Callback(data);

                _nextUpdateTime = currentTime.Add(_updateInterval);
            }

            public bool NeedsUpdate(DateTime t)
            {
                if(!_initialized)
                    _nextUpdateTime = t;
                return t >= _nextUpdateTime;
            }

            public DateTime NextUpdateTime { get { return _nextUpdateTime; } }
        }

    }
}
