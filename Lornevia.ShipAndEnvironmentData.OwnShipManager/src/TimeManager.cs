using System;

namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
    /// <summary>
    /// The system clock as FILETIME ticks (100 ns since 1601-01-01 UTC).
    /// </summary>
    public class TimeManager : ITimeManager
    {
        public ulong GetCurrentTime()
        {
            return (ulong)DateTime.UtcNow.ToFileTimeUtc();
        }
    }
}
