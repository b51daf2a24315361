/*
 * Samples one memory size of the current process and reports each sample with its growth since the
 * first sample after Start. Start picks the trigger: a System.Threading.Timer calling TimerElapsed
 * every PeriodInMs, or, when ping based, the caller's Poll calls. Both paths end in Read, which
 * samples and stores _lastReading under _lock, then raises OnMemoryRead on the timer thread or the
 * polling thread. _firstSize is the shared baseline: Start and a MemoryType change clear it, and
 * the next Read sets it.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;

namespace Lornevia.CommonAndInterfaces.Utility.ServiceUtilities
{
    /// <summary>
    /// Reads one memory size of the current process, on its own timer or at each Poll while started
    /// ping based, and reports it with its change since the first reading after Start.
    /// </summary>
    public class MemoryMonitor : IMemoryMonitor
    {
        /// <summary>
        /// The memory sizes of System.Diagnostics.Process, by their property names.
        /// </summary>
        public enum MemorySizeType
        {
            NonpagedSystemMemorySize64,
            PagedMemorySize64,
            PagedSystemMemorySize64,
            PeakPagedMemorySize64,
            PeakVirtualMemorySize64,
            PeakWorkingSet64,
            PrivateMemorySize64,
            VirtualMemorySize64,
            WorkingSet64
        }

        /// <summary>
        /// Guards the timer, the running flag, the memory type and the baseline between the
        /// caller's thread and timer callbacks.
        /// </summary>
        private readonly object _lock = new object();
        private Timer _timer;
        private bool _running;
        private bool _pingBased;
        private int _periodInMs;
        private MemorySizeType _memoryType;
        /// <summary>
        /// Null until the first Read after Start or a type change, which sets it to that reading's
        /// size.
        /// </summary>
        private long? _firstSize;
        private MemorySizes _lastReading;

        public event Action<IMemorySizes> OnMemoryRead;

        /// <summary>
        /// A new period applies at once to a running timer.
        /// </summary>
        public int PeriodInMs
        {
            get { return _periodInMs; }
            set
            {
                lock (_lock)
                {
                    _periodInMs = value;
                    if (_timer != null)
                    {
                        // Passing the same due time and period restarts the count, so the next
                        // reading comes value ms from now. While stopped the value is only stored
                        // and used by the next Start.
                        _timer.Change(value, value);
                    }
                }
            }
        }

        /// <summary>
        /// Another memory type starts the delta afresh from its next reading.
        /// </summary>
        public MemorySizeType MemoryType
        {
            get { return _memoryType; }
            set
            {
                lock (_lock)
                {
                    if (_memoryType != value)
                    {
                        _memoryType = value;
                        _firstSize = null;
                    }
                }
            }
        }

        public void Start(bool pingBased)
        {
            // Disposes any timer from an earlier Start first, so a restart does not leave two
            // timers reading.
            Stop();
            lock (_lock)
            {
                // Clearing the baseline and the last reading makes the delta and GetMemoryUsage
                // start afresh for this run.
                _firstSize = null;
                _lastReading = null;
                _pingBased = pingBased;
                _running = true;
                if (!pingBased)
                {
                    // The first tick comes after one period, so the first timed reading arrives
                    // PeriodInMs after Start.
                    _timer = new Timer(TimerElapsed, null, _periodInMs, _periodInMs);
                }
            }
        }

        public void Stop()
        {
            lock (_lock)
            {
                _running = false;
                if (_timer != null)
                {
                    _timer.Dispose();
                    _timer = null;
                }
            }
        }

        /// <summary>
        /// Takes a reading when started ping based; otherwise the timer takes them.
        /// </summary>
        public void Poll()
        {
            // Does nothing while stopped or while a timer takes the readings, so Poll calls add no
            // readings between timer ticks.
            if (_running && _pingBased)
            {
                Read();
            }
        }

        public string GetMemoryHeading()
        {
            return "Time;MemoryType;CurrentMemorySize;DeltaMemorySize";
        }

        /// <summary>
        /// Empty before the first reading.
        /// </summary>
        public string GetMemoryUsage()
        {
            // Copied to a local so the null check and the formatting use the same reading even if
            // Read replaces _lastReading meanwhile.
            MemorySizes reading = _lastReading;
            if (reading == null)
            {
                return string.Empty;
            }
            // Fields follow the order of GetMemoryHeading, separated by semicolons; the invariant
            // culture keeps the date and time separators the same on every machine.
            return string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff};{1};{2};{3}",
                                 reading.Time, reading.MemoryType, reading.CurrentMemorySize, reading.DeltaMemorySize);
        }

        private void TimerElapsed(object state)
        {
            Read();
        }

        private void Read()
        {
            MemorySizes reading;
            lock (_lock)
            {
                // A timer call already under way when the monitor stopped takes no reading.
                if (!_running)
                {
                    return;
                }
                long size = ReadProcessMemory(_memoryType);
                if (_firstSize == null)
                {
                    _firstSize = size;
                }
                // The very first reading has delta 0; e.g. with a baseline of 200,000,000 bytes a
                // later size of 180,000,000 gives a delta of -20,000,000.
                reading = new MemorySizes(DateTime.Now, _memoryType, size, size - _firstSize.Value);
                _lastReading = reading;
            }
            // The handler is copied and called after the lock is released, so a slow handler does
            // not hold up Stop or the property setters on other threads.
            Action<IMemorySizes> handler = OnMemoryRead;
            if (handler != null)
            {
                handler(reading);
            }
        }

        private static long ReadProcessMemory(MemorySizeType memoryType)
        {
            // A new Process object per reading gives fresh values, since a Process instance keeps
            // the values it has read until refreshed; it is disposed afterwards.
            using (Process process = Process.GetCurrentProcess())
            {
                switch (memoryType)
                {
                    case MemorySizeType.NonpagedSystemMemorySize64:
                        return process.NonpagedSystemMemorySize64;
                    case MemorySizeType.PagedMemorySize64:
                        return process.PagedMemorySize64;
                    case MemorySizeType.PagedSystemMemorySize64:
                        return process.PagedSystemMemorySize64;
                    case MemorySizeType.PeakPagedMemorySize64:
                        return process.PeakPagedMemorySize64;
                    case MemorySizeType.PeakVirtualMemorySize64:
                        return process.PeakVirtualMemorySize64;
                    case MemorySizeType.PeakWorkingSet64:
                        return process.PeakWorkingSet64;
                    case MemorySizeType.PrivateMemorySize64:
                        return process.PrivateMemorySize64;
                    case MemorySizeType.VirtualMemorySize64:
                        return process.VirtualMemorySize64;
                    // WorkingSet64 and any value outside the enum both read the working set.
                    default:
                        return process.WorkingSet64;
                }
            }
        }

        /// <summary>
        /// One reading, as reported to OnMemoryRead.
        /// </summary>
        private class MemorySizes : IMemorySizes
        {
            public MemorySizes(DateTime time, MemorySizeType memoryType, long current, long delta)
            {
                Time = time;
                MemoryType = memoryType;
                CurrentMemorySize = current;
                DeltaMemorySize = delta;
            }

            public DateTime Time { get; private set; }

            public MemorySizeType MemoryType { get; private set; }

            public long CurrentMemorySize { get; private set; }

            public long DeltaMemorySize { get; private set; }
        }
    }
}
