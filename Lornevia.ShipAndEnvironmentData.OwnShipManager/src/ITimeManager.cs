namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
    /// <summary>
    /// Provides the current time.
    /// </summary>
    public interface ITimeManager
    {
        /// <summary>
        /// Gets current time in "global ticks"
        /// </summary>
        /// <returns>Time in ticks with UTC as reference time</returns>
        ulong GetCurrentTime();
    }
}
