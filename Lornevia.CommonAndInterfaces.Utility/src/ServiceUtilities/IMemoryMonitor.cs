using System;

namespace Lornevia.CommonAndInterfaces.Utility.ServiceUtilities
{
    /// <summary>
    /// Reads a memory size of the current process on a timer or at each Poll.
    /// </summary>
    public interface IMemoryMonitor
    {
        /// <summary>
        /// Raised with each reading.
        /// </summary>
        event Action<IMemorySizes> OnMemoryRead;

        int PeriodInMs { get; set; }

        MemoryMonitor.MemorySizeType MemoryType { get; set; }

        /// <summary>
        /// Starts reading: every PeriodInMs, or, when pingBased, at each Poll.
        /// </summary>
        void Start(bool pingBased);

        void Stop();

        void Poll();

        /// <summary>
        /// The heading line of a log of the readings.
        /// </summary>
        string GetMemoryHeading();

        /// <summary>
        /// The log line of the latest reading.
        /// </summary>
        string GetMemoryUsage();
    }
}
