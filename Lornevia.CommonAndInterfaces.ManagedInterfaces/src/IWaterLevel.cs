/*
 * Exposes the current water level, its bounds, an update event and a lookup by 64-bit time.
 */
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IWaterLevel
    {
        double WaterLevelValue { get; set; }
          
        double WaterLevelMinimum { get; }

        double WaterLevelMaximum { get; }

        event EventHandler<DepthEventArgs> WaterLevelUpdateEvent;

        double GetWaterLevelValueByTime(UInt64 time);
    }
}
