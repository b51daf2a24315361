/*
 * Keeps a bounded, time-ordered history of one value and answers what the value was at a given
 * time. Producers call AddValue with a value and its timestamp. Readers call ValueByTime, which
 * takes the lock and runs CalculateIndexes to place the requested time between two stored entries
 * through the shared IndexBelow and IndexAbove fields, and the subclass then turns that pair into
 * a result. Doubles are interpolated linearly with wrap-around at 360, ints linearly with integer
 * division, and strings take the nearer entry. CalculateIndexes takes the same lock again, which
 * works because C# monitors are reentrant.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lornevia.ShipAndEnvironmentData.OwnShipManager.Telegrams
{
    public abstract class ParameterValueHistory<TU> : IParameterValueHistory<TU>
    {
        public class TimeValue<T>
        {
            public ulong Time { get; private set; }
            public T Value { get; private set; }

            public TimeValue(T value, ulong time)
            {
                Value = value;
                Time = time;
            }
        }

        /// <summary>
        /// Entries are ordered oldest first. Lookups rely on timestamps rising from index 0, so
        /// callers must add values in rising time order.
        /// </summary>
        protected readonly List<TimeValue<TU>> TimeValues;
        private readonly int _noOfValues;

        protected int IndexAbove; // next time in time line
        protected int IndexBelow; // past time in time line

        public abstract TU ValueByTime(ulong time);

        protected ParameterValueHistory(int noOfValues)
        {
            _noOfValues = noOfValues;
            TimeValues = new List<TimeValue<TU>>(_noOfValues);
            IndexBelow = 0;
        }

        /// <summary>
        /// Add a value to the history. Added values can be returned from ValueByTime.
        /// </summary>
        public void AddValue(TU value, ulong time)
        {
            if (TimeValues != null)
            {
                lock (TimeValues)
                {
                    if (IsReplay)
                    {
                        if (TimeValues.Count > 0)
                        {
                            // In replay, a timestamp more than 10,000,000 units older than the
                            // newest entry is treated as a jump back, and the old history is
                            // dropped before the new value is added.
                            if (time < (TimeValues[TimeValues.Count - 1].Time - 10000000))
                                TimeValues.Clear();
                        }
                    }
                    // Keeps at most noOfValues entries by dropping the oldest before the add. For
                    // example, with noOfValues 3 and three entries, 3 > 2 removes index 0 and the
                    // add brings the count back to 3. A noOfValues of zero or less gives a limit
                    // of one entry.
                    if (TimeValues.Count > (_noOfValues - 1 < 0 ? 0 : _noOfValues - 1))
                        TimeValues.RemoveAt(0);
                    // This Add runs inside the lock, so it is serialized with readers and with the
                    // trimming above.
                    TimeValues.Add(new TimeValue<TU>(value, time));
                } 
            }
        }

        public bool IsReplay { private get; set; }

        /// <summary>
        /// Find indices IndexAbove and IndexBelow for given time in the history
        /// </summary>
        /// <param name="time">time in utc [us]</param>
        protected void CalculateIndexes(ulong time)
        {
            if (TimeValues == null)
                return;

            lock (TimeValues)
            {
                try
                {
                    //initial values
                    IndexBelow = 0;

                    // The default result is IndexBelow 0 and IndexAbove on the newest index. It
                    // stays in place with fewer than two entries or with a time outside the stored
                    // range, and ValueByTime then answers with the first or last value.
                    var last = IndexAbove = Math.Max(0, TimeValues.Count - 1);
                    if (last == 0 || time < TimeValues[0].Time || (TimeValues.Count > last && time > TimeValues[last].Time))
                        return;

                    var index = last;
                    // Walks back from the newest entry until it meets one at or before the
                    // requested time, leaving IndexBelow on it and IndexAbove on its successor.
                    // With times 10, 20 and 30 and a request for 25, index 2 (30) does not match
                    // and index 1 (20) does, giving 1 and 2. A request for exactly 30 stops at
                    // once with both indexes at 2.
                    while (index >= 0)
                    {
                        if (TimeValues.Count <= index)
                            break;

                        var currentTime = TimeValues[index].Time;
                        IndexBelow = index;
                        IndexAbove = Math.Min(index + 1, TimeValues.Count - 1);
                        index--;
                        if (currentTime <= time)
                            break;

                    }
                }
                catch (Exception e)
                {
                    CommonAndInterfaces.Utility.Logging.MsgLog.LogDebugMessage(e.Message + "in CalculateIndexes, IndexBelow:" + IndexBelow + ",IndexAbove:" + IndexAbove + ", Count:" + TimeValues.Count);
                }
            }
        }

    }

    public class DoubleParameterValueHistory : ParameterValueHistory<double>
    {
        public DoubleParameterValueHistory(int noOfValues)
            : base(noOfValues)
        {
        }

        public override double ValueByTime(ulong time)
        {
            if (TimeValues == null)
                return 0;

            lock (TimeValues)
            {
                CalculateIndexes(time);
                // Guards against indexes that lie past the end of the list.
                if (TimeValues.Count <= IndexBelow || TimeValues.Count <= IndexAbove)
                {
                    return 0;
                }

                try
                {
                    if (TimeValues.Count == 0)
                        return 0;

                    double valueAbove = TimeValues[IndexAbove].Value;

                    // check extreme cases
                    if (IndexAbove == IndexBelow) 
                        return valueAbove;
                    // A request before the oldest entry leaves the default indexes, so it is
                    // caught here and answered with the oldest value. A request after the newest
                    // entry is answered with the newest value on the next check.
                    if (time < TimeValues[0].Time)
                        return TimeValues[0].Value;
                    if (time > TimeValues[IndexAbove].Time)
                        return valueAbove;

                    double Dv = TimeValues[IndexAbove].Value - TimeValues[IndexBelow].Value;
                    bool FromZeroTo360 = false;
                    // A difference beyond ±180 is taken as crossing the 0/360 boundary and
                    // replaced by the short way round. For example, 350 followed by 10 gives Dv
                    // -340, which is corrected to +20. Halfway between them the sum is 360, which
                    // is brought back to 0 below.
                    if (Dv > 180)
                    {
                        Dv -= 360;
                        FromZeroTo360 = true;
                    }
                    if (Dv < -180)
                    {
                        Dv = 360 + Dv;
                        FromZeroTo360 = true;
                    }

                    long Dt = (long)(TimeValues[IndexAbove].Time - TimeValues[IndexBelow].Time);
                    // Equal timestamps give zero, and the newer value is used instead of dividing
                    // by zero.
                    if (Dt <= 0)
                        return valueAbove;

                    long H = (long)(time - TimeValues[IndexBelow].Time);
                    // Linear interpolation, where H is the time elapsed since the lower entry.
                    double v = TimeValues[IndexBelow].Value + Dv * H / Dt;
                    // Only wrapped results are brought back into 0 to 360, and others are returned
                    // unchanged.
                    if (FromZeroTo360)
                    {
                        if (v >= 360) v -= 360;
                        if (v < 0) v = 360 + v;
                    }
                    return v;
                }
                catch (Exception e)
                {
                    CommonAndInterfaces.Utility.Logging.MsgLog.LogDebugMessage(e.Message + " in ValueByTime, IndexBelow:" + IndexBelow + ",IndexAbove:" + IndexAbove + ", Count:" + TimeValues.Count);
                    return 0;
                }
            }
        }
    }

    public class IntParameterValueHistory : ParameterValueHistory<int>
    {
        public IntParameterValueHistory(int noOfValues)
            : base(noOfValues)
        {
        }

        public override int ValueByTime(ulong time)
        {
            lock (TimeValues)
            {
                CalculateIndexes(time);
                if (TimeValues.Count == 0)
                    return 0;

                int valueAbove = TimeValues[IndexAbove].Value;

                // check extreme cases
                if (IndexAbove == IndexBelow)
                    return valueAbove;
                if (time < TimeValues[0].Time)
                    return TimeValues[0].Value;
                if (time > TimeValues[IndexAbove].Time)
                    return valueAbove;

                int Dv = TimeValues[IndexAbove].Value - TimeValues[IndexBelow].Value;

                ulong Dt = TimeValues[IndexAbove].Time - TimeValues[IndexBelow].Time;
                if (Dt <= 0)
                    return valueAbove;

                // Integer division truncates. Values 10 and 20 at times 0 and 100 give 10 +
                // 10*25/100 = 12 at time 25. The product is computed as long because the elapsed
                // time is cast to long.
                return TimeValues[IndexBelow].Value + (int)(Dv * (long)(time - TimeValues[IndexBelow].Time) / (long)Dt);
            }
        }
    }

    public class StringParameterValueHistory : ParameterValueHistory<string>
    {
        public StringParameterValueHistory(int noOfValues)
            : base(noOfValues)
        {
        }

        public override string ValueByTime(ulong time)
        {
            lock (TimeValues)
            {
                CalculateIndexes(time);
                if (TimeValues.Count == 0)
                    return string.Empty;

                string valueAbove = TimeValues[IndexAbove].Value;

                // check extreme cases
                if (IndexAbove == IndexBelow) return valueAbove;
                if (time < TimeValues[0].Time)
                    return TimeValues[0].Value;
                if (time > TimeValues[IndexAbove].Time)
                    return valueAbove;

                ulong Dt = TimeValues[IndexAbove].Time - TimeValues[IndexBelow].Time;
                if (Dt <= 0)
                    return valueAbove;

                // The nearer entry wins, and an exact midpoint goes to the newer one. With times 0
                // and 100 and a request for 50, the fraction is 0.5 and the upper value is
                // returned.
                double fraction = (time - TimeValues[IndexBelow].Time) / (double)Dt;

                return fraction < .5 ? TimeValues[IndexBelow].Value : valueAbove;
            }
        }
    }
}
