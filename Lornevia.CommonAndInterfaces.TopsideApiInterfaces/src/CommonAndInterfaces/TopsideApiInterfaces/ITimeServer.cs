namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    /// <summary>
    /// The system time source.
    /// </summary>
    public interface ITimeServer
    {
        /// <summary>
        /// The current time as a FILETIME (100 ns ticks since 1601-01-01).
        /// </summary>
        long GetFileTimeAsLong();
    }
}
