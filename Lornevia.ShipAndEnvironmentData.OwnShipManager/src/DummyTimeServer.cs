/*
 * Reports the current time as a Windows file time, in 100-nanosecond ticks, from DateTime.Now.
 */
using System;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;

namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
    public class DummyTimeServer : ITimeServer
    {
        public long GetFileTimeAsLong()
        {
            return DateTime.Now.ToFileTime();
        }
    }
}
