namespace Lornevia.CommonAndInterfaces.Utility.ServiceUtilities
{
    /// <summary>
    /// One reading of a memory monitor, in bytes.
    /// </summary>
    public interface IMemorySizes
    {
        long CurrentMemorySize { get; }

        /// <summary>
        /// Current size less the first reading since the monitor started.
        /// </summary>
        long DeltaMemorySize { get; }
    }
}
