/*
 * Keeps a bounded, numbered store of received pings plus a list that assigns one ping number to
 * each horizontal column of the echogram, and converts between ping, time, distance, depth and
 * column. Data enters through AddSonarPing, which assembles a ping from sample chunks, or through
 * AddNewPing; each gives the ping the next number and evicts the oldest ping when the store is
 * full. SetCurrentPing2 marks the newest complete ping. FindScroll then appends columns for it
 * according to the horizontal axis, while RecalculateBuffer rebuilds every column from the stored
 * pings. The store is guarded by lock and the column list by Monitor.TryEnter with a one-second
 * timeout; methods holding both take them in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using System.Threading;

namespace Lornevia.EchoSounderViews.WpfEchogram.Echogram
{
    internal class DataContainer
    {
        #region Private fields

        /// <summary>
        /// Stored pings keyed by ping number. Because the list is sorted, Keys[0] is the oldest
        /// retained ping and the last key is the newest.
        /// </summary>
        private readonly SortedList<long, PingInfo> _pingData = new SortedList<long, PingInfo>();
        /// <summary>
        /// Ping number drawn in each column, oldest at index 0. One ping can fill several
        /// consecutive columns, and under compression some pings get no column at all.
        /// </summary>
        private readonly List<long> _displayedPings = new List<long>();
        /// <summary>
        /// Ping number of the first column. It is reset to _displayedPings[0] whenever columns are
        /// trimmed or rebuilt, and raised when eviction removes an older ping.
        /// </summary>
        private readonly IntParameter _startPing = new IntParameter();
        /// <summary>
        /// Number of the ping currently being received. It is incremented before each new ping is
        /// stored, so the first ping is number 1.
        /// </summary>
        private long _currentPingNumber;
        /// <summary>
        /// Number of the last ping marked complete by SetCurrentPing2. Rebuilds skip pings above
        /// it, so a ping still arriving in chunks is not laid out.
        /// </summary>
        private long _currentPingNumber2;
        /// <summary>
        /// Pings per column on the time and nautical-mile axes. 1 gives one column per ping, 2
        /// gives one column every second ping, and 0.5 gives two columns per ping.
        /// </summary>
        private double _pingCompression = 1.0;
        /// <summary>
        /// Accumulator for compression. Each ping adds 1, and each column added subtracts
        /// _pingCompression while the value is still at or above zero.
        /// </summary>
        private double _nextCompressPing = -1.0;
        /// <summary>
        /// Log distance at which the next column is due. It advances by _distanceInterval for every
        /// column added on the distance axis.
        /// </summary>
        private double _nextDistanceLine;
        /// <summary>
        /// Log distance covered by one column, computed as _distanceSpan / ActualLength.
        /// </summary>
        private double _distanceInterval = 0.01;
        /// <summary>
        /// Time covered by one column, in 100 ns ticks.
        /// </summary>
        private ulong _timeInterval = 10000;
        /// <summary>
        /// Ping time at which the next column is due on the date-time axis, in ticks.
        /// </summary>
        private ulong _nextNewLine;
        /// <summary>
        /// Seconds shown across the view; it is multiplied by TimeSpan.TicksPerSecond to get ticks.
        /// </summary>
        private int _timeSpan;
        private double _distanceSpan;
        /// <summary>
        /// Advance speed and ping span are kept so that RecalculateBuffer can reapply
        /// SetPingCompression with the current ActualLength.
        /// </summary>
        private int _advanceSpeed;
        private int _pingSpan;
        /// <summary>
        /// Tolerance used when testing _nextDistanceLine against zero.
        /// </summary>
        private const double Epsilon = 1e-05;

        #endregion

        #region Internal methods

        /// <summary>
        /// Looks up the stored time of a ping. It returns that time with result 0; it returns 0
        /// with result 2 when the ping is not held, or result 1 after an exception.
        /// </summary>
        public UInt64 Ping2Time(long ping, uint flag, out int result)
        {
            try
            {
                lock (_pingData)
                {
                    if (_pingData.Keys.Contains(ping))
                    {
                        result = 0;
                        return _pingData[ping].PingTime;
                    }
                }
                result = 2;
            }
            catch (Exception ex)
            {
                MsgLog.LogDebugMessage("Echogram caught exception in Ping2Time. " + ex.Message);
                result = 1;
            }
            return 0;
        }

        /// <summary>
        /// Finds the first column whose ping has a log distance at or beyond the target. It returns
        /// that ping with result 0, or with result 2 when the target is clamped to the oldest or
        /// newest column. Otherwise it returns 0 with result 1.
        /// </summary>
        public Int64 Distance2Ping(double distance, uint flag, out int result)
        {
            result = 1;
            try
            {
                lock (_pingData)
                {
                    // With no columns there is nothing to map, so the method returns 0 and result
                    // stays 1.
                    if (DisplayedPingCounts < 1)
                        return 0;
                    // With the forwards flag, the distance is measured back from the newest
                    // column. For example, a newest distance of 12.5 and an argument of 0.5 give a
                    // target of 12.0.
                    if ((flag & (uint)enumMfmSearchFlags.MFM_SEARCH_DIR_FORWARDS) == (uint)enumMfmSearchFlags.MFM_SEARCH_DIR_FORWARDS)
                        // Search from newest
                        distance = _pingData[_displayedPings[_displayedPings.Count-1]].LogDistance - distance;
                    // The first column can refer to a ping that has already been evicted from
                    // _pingData. In that case its number is returned with result 2 instead of
                    // being dereferenced.
                    if (!_pingData.ContainsKey(FirstPingNumber()))
                    {
                        result = 2;
                        return FirstPingNumber();
                    }
                    if (distance < _pingData[FirstPingNumber()].LogDistance)
                    {
                        result = 2;
                        return FirstPingNumber();	// Beyond oldest
                    }
                    if (distance > _pingData[_displayedPings[_displayedPings.Count-1]].LogDistance)
                    {
                        result = 2;
                        return _displayedPings[_displayedPings.Count-1];	// Beyond newest
                    }

                    long ping = -1;
                    // The scan walks the columns in order and keeps the first match. If the lock
                    // is not obtained within one second, ping stays -1.
                    if (Monitor.TryEnter(_displayedPings, 1000))
                    {
                        try
                        {
                            foreach (long key in _displayedPings)
                            {
                                if (_pingData[key].LogDistance >= distance)
                                {
                                    ping = key;
                                    break;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            MsgLog.LogDebugMessage("Exception in lock in Distance2Ping. " + ex.Message);
                        }
                        finally
                        {
                            Monitor.Exit(_displayedPings);
                        }
                    }
                    else
                    {
                        MsgLog.LogDebugMessage("Failed to enter lock in Distance2Ping.");
                    }
                    // Ping numbers start at 1, so a positive value means a match was found. A
                    // timeout or a scan with no match falls through to 0 with result 1.
                    if (ping > 0)
                    {
                        result = 0;
                        return ping;
                    }
                }
            }
            catch (Exception ex)
            {
                MsgLog.LogDebugMessage("Echogram caught exception in Distance2Ping. " + ex.Message);
                result = 1;
            }
            return 0;
        }

        /// <summary>
        /// Converts a ping time to an x position in a view ActualLength columns wide, with the
        /// columns aligned to the right edge. Empty columns or a time past the newest column give
        /// ActualLength; a time before the view gives -1 with result 2.
        /// </summary>
        public double Time2Pixel(ulong time, uint flag, out int result)
        {
            result = 1;
            try
            {
                if (_displayedPings.Count < 1)
                    return ActualLength; 

                lock (_pingData)
                {
                    // With the forwards flag, the time is taken as an offset back from the newest
                    // column's ping time.
                    if ((flag & (uint)enumMfmSearchFlags.MFM_SEARCH_DIR_FORWARDS) == (uint)enumMfmSearchFlags.MFM_SEARCH_DIR_FORWARDS)
                        // Search from newest
                        time = _pingData[_displayedPings[_displayedPings.Count-1]].PingTime - time;
                    // Math.Max uses the later of the first column and the oldest stored ping, so
                    // the lower bound is never looked up below the store's oldest key.
                    if (time < _pingData[Math.Max(FirstPingNumber(), _pingData.Keys[0])].PingTime)
                    {
                        result = 2;
                        return -1;
                    }
                    if (time > _pingData[_displayedPings[_displayedPings.Count-1]].PingTime)
                        return ActualLength;

                    long pixel = -1;
                    if (Monitor.TryEnter(_displayedPings, 1000))
                    {
                        try
                        {
                            foreach (long key in _displayedPings)
                            {
                                if (_pingData[key].PingTime >= time)
                                {
                                    pixel = _displayedPings.IndexOf(key);
                                    break;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            MsgLog.LogDebugMessage("Exception in lock in Time2Pixel. " + ex.Message);
                        }
                        finally
                        {
                            Monitor.Exit(_displayedPings);
                        }
                    }
                    else
                    {
                        MsgLog.LogDebugMessage("Failed to enter lock in Time2Pixel.");
                    }
                    // Only a column index above zero counts as a hit. Any other outcome returns 0
                    // with result 1.
                    if (pixel > 0)
                    {
                        result = 0;
                        // Shifts the index right when there are fewer columns than the view is
                        // wide. For example, with 300 columns in a 500-wide view, index 100 maps
                        // to 100 + 500 - 300 = 300.
                        return pixel + ActualLength - DisplayedPingCounts;
                    }
                }
                
            }
            catch (Exception ex)
            {
                MsgLog.LogDebugMessage("Echogram caught exception in Time2Pixel. " + ex.Message);
                result = 1;
            }
            return 0;
        }

        /// <summary>
        /// Searches all stored pings, not just the displayed ones. An empty store gives -1 with
        /// result 1, a time before the oldest gives -1 with result 3, and a time after the newest
        /// gives the newest key with result 2.
        /// </summary>
        public Int64 Time2Ping(ulong time, uint flag, out int result)
        {
            result = 1;
            try
            {
                lock (_pingData)
                {
                    if (_pingData.Count == 0)
                        return -1;

                    if (time < _pingData[_pingData.Keys[0]].PingTime)
                    {
                        result = 3;
                        return -1;	// Beyond oldest
                    }

                    if (time > _pingData[_pingData.Keys[_pingData.Count - 1]].PingTime)
                    {
                        result = 2;
                        return _pingData.Keys[_pingData.Count - 1];	// Beyond newest
                    }

                    long ping = -1;
                    // Linear scan in key order; the first ping whose time is at or after the
                    // target wins.
                    foreach (long p in _pingData.Keys)
                    {
                        if (_pingData[p].PingTime >= time)
                        {
                            ping = p;
                            break;
                        }
                    }
                    // If no ping matches, the newest key is returned and result stays 1.
                    if (ping > 0)
                        result = 0;
                    else
                        ping = _pingData.Keys[_pingData.Count - 1];
                    return ping;
                }
            }
            catch (Exception ex)
            {
                MsgLog.LogDebugMessage("Echogram caught exception in Time2Ping. " + ex.Message);
                result = 1;
            }
            return 0;
        }

        /// <summary>
        /// Returns the depth of a stored ping with result 0, or 0 with result 1 when the ping is
        /// not held.
        /// </summary>
        public double DepthAtPing(long ping, out int result)
        {
            lock (_pingData)
            {
                result = 1;
                if (!_pingData.ContainsKey(ping))
                    return 0;
                result = 0;
                return _pingData[ping].Depth;
            }
        }

        /// <summary>
        /// Log distance spanned from the first to the last column. It is 0 when there are fewer
        /// than two columns or when the first column's ping has been evicted.
        /// </summary>
        public double ViewDistance
        {
            get
            {
                lock (_pingData)
                {
                    if (DisplayedPingCounts <= 1 || !_pingData.ContainsKey(FirstPingNumber()))
                        return 0;
                    return _pingData[_displayedPings[_displayedPings.Count - 1]].LogDistance - _pingData[FirstPingNumber()].LogDistance;
                }
            }
        }

        /// <summary>
        /// Depth of the ping currently being received. It is 0 until at least two pings are stored,
        /// or when that ping is no longer held.
        /// </summary>
        public double CurrentDepth
        {
            get
            {
                lock (_pingData)
                {
                    if (_pingData.Count <= 1 || !_pingData.ContainsKey(_currentPingNumber))
                        return 0;
                    return _pingData[_currentPingNumber].Depth;
                }
            }
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Add a new ping or update an existing. This is used for saved data files.
        /// </summary>
        /// <param name="newPing"></param>
        internal void AddNewPing(PingInfo newPing)
        {
            // Each call takes the next ping number. Evicting before the add keeps the count at
            // most PingBufferLength, and the start ping is raised past any evicted key.
            lock (_pingData)
            {
                _currentPingNumber++;
                if (DataCount >= EchogramConstDefines.PingBufferLength)
                {
                    _pingData.RemoveAt(0);
                    if ((int)_startPing < (int)_pingData.Keys[0])
                        _startPing.Set((int) _pingData.Keys[0]);
                }
                _pingData.Add(_currentPingNumber, newPing);
            }
        }

        /// <summary>
        /// Assembles a ping from chunks. A chunk with StartIndex 0 opens a new numbered ping, and
        /// later chunks fill the current one. The PingInfo is returned only when a chunk reaches
        /// TotalValues, otherwise null.
        /// </summary>
        internal PingInfo AddSonarPing(StructTvgPowerAngle sbd)
        {
            lock (_pingData)
            {
                PingInfo pingInfo;
                if (sbd.StartIndex == 0)
                {	// New ping
                    pingInfo = new PingInfo(sbd.Time, 0, 0);
                    _currentPingNumber++;
                    // The store is capped at 1500 pings on this path. The oldest is evicted first,
                    // and the start ping is moved to the new oldest key when it pointed below it.
                    if (_pingData.Count >= 1500)
                    {
                        _pingData.RemoveAt(0);
                        if ((int)_startPing < (int)_pingData.Keys[0])
                            _startPing.Set((int)_pingData.Keys[0]);
                    }
                    _pingData.Add(_currentPingNumber, pingInfo);
                }
                else
                {
                    // A continuation chunk arriving when the current ping is not stored is
                    // dropped. This happens before any start chunk, or after the current ping was
                    // evicted.
                    if (!_pingData.Keys.Contains(_currentPingNumber))
                        return null;
                    pingInfo = _pingData[_currentPingNumber]; // Continue with current
                }

                pingInfo.SetDataEx(sbd.TotalValues, sbd.SampleDataElement, sbd.AmplitudeValues, (int)sbd.StartIndex);
                // Example: with TotalValues 1000 and chunks of 400 at offsets 0, 400 and 800, the
                // first two return null (400 and 800 are below 1000). The third reaches 1200 and
                // returns the ping.
                if ((int) sbd.StartIndex + sbd.AmplitudeValues < sbd.TotalValues)
                    return null;
                return pingInfo;
            }
        }

        /// <summary>
        /// Rebuilds every column from the stored pings up to _currentPingNumber2. When the list
        /// exceeds width it drops from the front, so the newest pings are kept. If the column lock
        /// times out, the old columns stay and the failure is logged.
        /// </summary>
        public void RecalculateBuffer(enumViewAxis horizontalAxis, int width)
        {
            try
            {
                if (_pingData == null)
                    return;
                lock (_pingData)
                {
                if (Monitor.TryEnter(_displayedPings, 1000))
                {
                    try
                    {
                        switch (horizontalAxis)
                        {
                            case enumViewAxis.MEMVIEW_AXIS_NAUT_MILES:
                            case enumViewAxis.MEMVIEW_AXIS_TIME: // Compresses pings
                                _displayedPings.Clear();
                                // Compression is reapplied with the stored speed and span, because
                                // in span mode it depends on the current ActualLength.
                                SetPingCompression(horizontalAxis, _advanceSpeed, _pingSpan);
                                // Starting the accumulator at -1 makes compression 1 yield exactly
                                // one column per ping. With 2, the first ping gets a column (-1 to
                                // 0 to -2), the next gets none (-1), and the third gets one again.
                                _nextCompressPing = -1.0;
                                foreach (long pingk in _pingData.Keys)
                                {
                                    if (pingk <= _currentPingNumber2)
                                    {
                                        _nextCompressPing++;
                                        while (_nextCompressPing >= 0)
                                        {
                                            _nextCompressPing -= _pingCompression;
                                            _displayedPings.Add(pingk);
                                            if (_displayedPings.Count > width)
                                                _displayedPings.RemoveAt(0);
                                        }
                                    }
                                }
                                if (_displayedPings.Count > 0)
                                {
                                    // DrawPingNumber is not left below one before the new first
                                    // column.
                                    _startPing.Set((int)FirstPingNumber());
                                    if (DrawPingNumber < _startPing.Value - 1)
                                        DrawPingNumber = _startPing.Value - 1;
                                }
                                break;
                            case enumViewAxis.MEMVIEW_AXIS_DISTANCE:
                                _displayedPings.Clear();
                                if (ActualLength > 0.5)
                                    _distanceInterval = _distanceSpan / ActualLength;
                                // Starting at the oldest ping's distance gives it one column.
                                // After that, each ping gets one column per interval line it
                                // reaches, and a ping that reaches no new line gets none. An empty
                                // store makes Values[0] throw, which is caught and logged below.
                                _nextDistanceLine = _pingData.Values[0].LogDistance;
                                foreach (KeyValuePair<long, PingInfo> pingv in _pingData)
                                {
                                    if (pingv.Key > _currentPingNumber2)
                                        continue;
                                    while (_nextDistanceLine <= pingv.Value.LogDistance)
                                    {
                                        _nextDistanceLine += _distanceInterval;
                                        _displayedPings.Add(pingv.Key);
                                        if (_displayedPings.Count > width)
                                            _displayedPings.RemoveAt(0);
                                    }
                                }
                                if (_displayedPings.Count > 0)
                                {
                                    _startPing.Set((int) FirstPingNumber());
                                    if (DrawPingNumber < _startPing.Value - 1)
                                        DrawPingNumber = _startPing.Value - 1;
                                }
                                break;
                            case enumViewAxis.MEMVIEW_AXIS_DATETIME:
                                _displayedPings.Clear();
                                if (ActualLength > 0.5)
                                    _timeInterval = (ulong)((ulong)(TimeSpan.TicksPerSecond * _timeSpan) / ActualLength);
                                _nextNewLine = _pingData.Values[0].PingTime;
                                foreach (KeyValuePair<long, PingInfo> pingw in _pingData)
                                {
                                    if (pingw.Key > _currentPingNumber2)
                                        continue;
                                    while (_nextNewLine <= pingw.Value.PingTime)
                                    {
                                        _nextNewLine += _timeInterval;
                                        _displayedPings.Add(pingw.Key);
                                        if (_displayedPings.Count > width)
                                            _displayedPings.RemoveAt(0);
                                    }
                                }
                                if (_displayedPings.Count > 0)
                                {
                                    _startPing.Set((int) FirstPingNumber());
                                    if (DrawPingNumber < _startPing.Value - 1)
                                        DrawPingNumber = _startPing.Value - 1;
                                }
                                break;
                            default:
                                // Default axis: one column per ping number. The start is current
                                // minus the stored count (at least 1), advanced up to 3000 steps
                                // to the first stored key, then clamped to width. Example: current
                                // 1600, 1500 stored, first key 101, width 800 gives start 800.
                                int pingi = Math.Max((int)(_currentPingNumber2 - _pingData.Count), 1);
                                int tries = 0;
                                while(!_pingData.ContainsKey(pingi)  && tries++ < 3000)
                                {
                                    pingi++;
                                }
                                if (_currentPingNumber2 - pingi > width)
                                    pingi = (int)(_currentPingNumber2 - width);

                                _startPing.Set(pingi);
                                _displayedPings.Clear();
                                // Columns cover consecutive numbers from the start up to, but not
                                // including, _currentPingNumber2.
                                for (long pingui = (int)_startPing; pingui < _currentPingNumber2; pingui++)
                                    _displayedPings.Add(pingui);
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        MsgLog.LogDebugMessage("Exception in lock in RecalculateBuffer. " + ex.Message);
                    }
                    finally
                    {
                        Monitor.Exit(_displayedPings);
                    }
                }
                else
                {
                    MsgLog.LogDebugMessage("Failed to enter lock in RecalculateBuffer.");
                }
                }
            }
            catch (Exception ex)
            {
                MsgLog.LogDebugMessage("Exception in Recalculate buffer. " + ex.Message);
            }
        }

        /// <summary>
        /// Called once a ping is complete, with that ping's log distance and time. It appends the
        /// current ping to as many columns as the axis calls for and returns how many SetPing calls
        /// were made. It takes no lock on _pingData.
        /// </summary>
        internal int FindScroll(enumViewAxis horizontalAxis, double distance, ulong time)
        {
            // Set new pings based on distance or time
            int scroll = 0;
            switch (horizontalAxis)
            {
                case enumViewAxis.MEMVIEW_AXIS_NAUT_MILES:
                case enumViewAxis.MEMVIEW_AXIS_TIME:
                    _nextCompressPing++;
                    while (_nextCompressPing >= 0)
                    {
                        _nextCompressPing -= _pingCompression;
                        SetPing(_currentPingNumber);
                        scroll++;
                    }
                    break;
                case enumViewAxis.MEMVIEW_AXIS_DISTANCE:
                    if (_nextDistanceLine <= distance)
                    {
                        // A _nextDistanceLine still at zero means no line has been placed yet. It
                        // is moved to one interval behind the current distance, so the columns
                        // start there rather than from zero.
                        if (Math.Abs(_nextDistanceLine - 0.0) < Epsilon)
                            _nextDistanceLine = distance - _distanceInterval;
                        while (_nextDistanceLine <= distance)
                        {
                            SetPing(_currentPingNumber);
                            _nextDistanceLine += _distanceInterval;
                            scroll++;
                        }
                    }
                    else if (_nextDistanceLine > distance + 8*_distanceInterval)
                    {
                        _nextDistanceLine = distance;
                        SetPing(_currentPingNumber);
                        scroll++;
                    }
                    break;
                case enumViewAxis.MEMVIEW_AXIS_DATETIME:
                    if (_nextNewLine <= time)
                    {
                        // On first use the next line is set to the start of the current second.
                        // For example, time 12,345,678,901 ticks becomes 12,340,000,000, and the
                        // loop then adds columns up to the ping time.
                        if (_nextNewLine == 0)
                            _nextNewLine = time/(UInt64) TimeSpan.TicksPerSecond*(UInt64) TimeSpan.TicksPerSecond;
                        while (_nextNewLine <= time)
                        {
                            SetPing(_currentPingNumber);
                            _nextNewLine += _timeInterval;
                            scroll++;
                        }
                    }
                    else if (_nextNewLine > time + 5 * _timeInterval)
                    {
                        _nextNewLine = time / (UInt64)TimeSpan.TicksPerSecond * (UInt64)TimeSpan.TicksPerSecond + _timeInterval;
                        SetPing(_currentPingNumber);
                        scroll++;
                    }

                    break;
                default:
                    // Other axes always add exactly one column per ping.
                    scroll = 1;
                    SetPing(_currentPingNumber);
                    break;
            }
            return scroll;
        }

        /// <summary>
        /// Appends one column. When the count exceeds the larger of MinActualWidth and
        /// ActualLength, the oldest column is removed and the start ping follows it. A one-second
        /// lock timeout drops the column and logs the failure.
        /// </summary>
        private void SetPing(long pingNumber)
        {
            try
            {
                if (Monitor.TryEnter(_displayedPings, 1000))
                {
                    try
                    {
                        _displayedPings.Add(pingNumber);
                        if (_displayedPings.Count > Math.Max(MinActualWidth, ActualLength))
                        {
                            _displayedPings.RemoveAt(0);
                            _startPing.Set((int)FirstPingNumber());
                        }
                    }
                    catch (Exception ex)
                    {
                        MsgLog.LogDebugMessage("Exception in lock in SetPing. " + ex.Message);
                    }
                    finally
                    {
                        Monitor.Exit(_displayedPings);
                    }
                }
                else
                {
                    MsgLog.LogDebugMessage("Failed to enter lock in SetPing.");
                }
            }
            catch (Exception ex)
            {
                MsgLog.LogMaintenanceMessage("Exception in SetPing. " + ex.Message);
            }
        }

        /// <summary>
        /// Publishes the ping being received as the last complete one. A call with no new ping
        /// since the previous call is logged as a repeat.
        /// </summary>
        internal void SetCurrentPing2()
        {
            if (_currentPingNumber2 == _currentPingNumber)
                MsgLog.LogDebugMessage("Repeated Ping number: " + _currentPingNumber);
            _currentPingNumber2 = _currentPingNumber;
        }

        public void SetPingCompression(enumViewAxis horizontalAxis, int advanceSpeed, int pingSpan)
        {
            // On the time axis a positive advance speed gives fewer pings per column. For example,
            // 2 gives 0.25, so each ping fills four columns, while -2 puts four pings in each
            // column. Unknown speeds fall back to 1.
            if (horizontalAxis == enumViewAxis.MEMVIEW_AXIS_TIME)
            {
                switch (advanceSpeed)
                {
                    case 0:
                        _pingCompression = 1;
                        break;
                    case 1:
                        _pingCompression = 0.5;
                        break;
                    case 2:
                        _pingCompression = 0.25;
                        break;
                    case 3:
                        _pingCompression = 0.125;
                        break;
                    case -1:
                        _pingCompression = 2;
                        break;
                    case -2:
                        _pingCompression = 4;
                        break;
                    case -3:
                        _pingCompression = 8;
                        break;
                    default:
                        _pingCompression = 1;
                        break;
                }
            }
            else
            {
                // Msec/Naut.Mile mode
                if (ActualLength > 0.5)
                    _pingCompression = pingSpan / ActualLength;
            }
            _pingSpan = pingSpan;
            _advanceSpeed = advanceSpeed;
        }

        /// <summary>
        /// Empties both collections. The ping counters, intervals and start ping are left
        /// unchanged, so numbering continues from where it was.
        /// </summary>
        internal void Release()
        {
            _displayedPings.Clear();
            _pingData.Clear();
        }

        /// <summary>
        /// The span is always stored, but the interval is only recomputed with a usable width.
        /// RecalculateBuffer recomputes it again from the stored span.
        /// </summary>
        public void SetTimeSpan(int timeSpan)
        {
            if (ActualLength > 0.5)
                _timeInterval = (ulong)((ulong)(TimeSpan.TicksPerSecond * timeSpan) / ActualLength);
            _timeSpan = timeSpan;
        }

        /// <summary>
        /// Same pattern as SetTimeSpan: the span is always stored, and the per-column distance is
        /// updated only when ActualLength exceeds 0.5.
        /// </summary>
        public void SetDistanceSpan(double distanceSpan)
        {
            if (ActualLength > 0.5)
                _distanceInterval = distanceSpan / ActualLength;
            _distanceSpan = distanceSpan;
        }

        #endregion

        #region Internal property

        public int DataCount
        {
            get { return _pingData.Count; }
        }

        /// <summary>
        /// Key of the oldest stored ping; the store must not be empty.
        /// </summary>
        public Int64 FirstData
        {
            get { return _pingData.Keys[0]; }
        }

        /// <summary>
        /// Time of the ping currently being received, which may still be incomplete. It is 0 when
        /// nothing is stored.
        /// </summary>
        internal UInt64 LastPingTime
        {
            get
            {
                lock (_pingData)
                {
                    if (_pingData.Count == 0)
                        return 0;
                    return _pingData[_currentPingNumber].PingTime;
                }
            }
        }

        /// <summary>
        /// Exposes the live store itself, the same object used as the lock here.
        /// </summary>
        internal SortedList<long, PingInfo> PingData
        {
            get { return _pingData; }
        }

        internal List<long> DisplayedPings
        {
            get { return _displayedPings; }
        }

        /// <summary>
        /// Returns the first column's ping, or the oldest stored ping if the first column is older
        /// than that. Returns null when that ping is not held.
        /// </summary>
        public PingInfo FirstPingInView()
        {
            lock (_pingData)
            {
                long ping = Math.Max(FirstPingNumber(), _pingData.Keys[0]);
                if (_pingData.ContainsKey(ping))
                    return _pingData[ping];
            }
            return null;
        }

        /// <summary>
        /// Requires at least one column, since it indexes element 0 directly.
        /// </summary>
        public long FirstPingNumber()
        {
            return _displayedPings[0];
        }

        /// <summary>
        /// Last ping marked complete, or null when it is no longer stored.
        /// </summary>
        public PingInfo LastPingInfo()
        {
            try
            {
                if (_pingData.ContainsKey(_currentPingNumber2))
                    return _pingData[_currentPingNumber2];
            }
            catch (Exception ex)
            {
                MsgLog.LogDebugMessage("Echogram caught exception in LastPingInfo. " + ex.Message);
                return null;
            }
            return null;
        }

        public int DisplayedPingCounts
        {
            get { return _displayedPings.Count; }
        }

        /// <summary>
        /// Ping number of the rightmost column; requires at least one column.
        /// </summary>
        internal long LastDisplayPing
        {
            get { return _displayedPings[_displayedPings.Count - 1]; }
        }

        /// <summary>
        /// The same store as PingData, typed as object.
        /// </summary>
        public object PingDataList
        {
            get { return _pingData; }
        }

        public PingInfo GetPingData(long ping)
        {
            lock (_pingData)
            {
                if (_pingData.ContainsKey(ping))
                    return _pingData[ping];
            }
            return null;
        }

        /// <summary>
        /// Returns the ping currently being received, which may still be missing chunks.
        /// </summary>
        internal PingInfo GetCurrentPingData()
        {
            lock (_pingData)
            {
                if (_pingData.ContainsKey(_currentPingNumber))
                    return _pingData[_currentPingNumber];
            }
            return null;
        }

        public long CurrentPingNumber
        {
            get { return _currentPingNumber; }
        }

        public long CurrentPingNumber2
        {
            get { return _currentPingNumber2; }
        }

        /// <summary>
        /// RecalculateBuffer raises this to one before the first column when it is lower.
        /// </summary>
        public long DrawPingNumber
        {
            get; set; 
        }

        public IntParameter StartPing
        {
            get { return _startPing; }
        }

        /// <summary>
        /// Lower bound on the column cap that SetPing applies.
        /// </summary>
        internal double MinActualWidth
        {
            get; set;
        }

        /// <summary>
        /// View width in columns. It is the divisor for the time, distance and span-mode
        /// compression intervals, which are only recomputed when it exceeds 0.5.
        /// </summary>
        public double ActualLength
        {
            get; set;
        }
        #endregion
    }
}
