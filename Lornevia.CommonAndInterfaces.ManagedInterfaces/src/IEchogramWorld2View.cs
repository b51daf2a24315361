/*
 * Converts between echogram pixels and depth, ping number and time. It also reports view distance,
 * current and trawl depth, current ping and sample interval in meters. Each conversion takes a
 * uint flag and gives a status through its out int result alongside the returned value. Depth,
 * trawl depth and ping changes come through events.
 */
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IEchogramWorld2View
    {
        double Depth2Pixel(double depth, uint flag, long pingNo, out int result);

        double Pixel2Depth(double pixelX, double pixelY, uint flag, out int result);

        long Pixel2Ping(double pixelX, double pixelY, uint flag, out int result);

        double Ping2Pixel(long ping, uint flag, out int result);

        long Time2Ping(UInt64 time, uint flag, out int result);

        UInt64 Ping2Time(long ping, uint flag, out int result);

        double DepthAtPing(long ping, out int result);

        long PingRelativeDistance(long inPing, double distanceComp, out int result);

        double ViewDistance { get; }

        double CurrentDepth { get; }

        double TrawlDepth { get; }

        long CurrentPingNumber { get; }

        double SampleIntervalInMeters { get; }
        IIntegrationControlClient IntegrationControlClient { set; }

        event EventHandler<DepthUpdateEventArgs> DepthUpdateEvent;

        event NewTrawlDepth OnNewTrawlDepth;

        event NewCurrentPing OnNewCurrentPing;
    }
}
