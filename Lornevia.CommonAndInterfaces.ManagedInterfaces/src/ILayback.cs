/*
 * Exposes X, Y and Z layback offsets, and an event that reports layback updates with a point.
 */
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Summary description for ILayback.
    /// </summary>
    public interface ILayback
    {
        event EventHandler<PointEventArgs> LaybackUpdateEvent;
        double XOffset { get; set; }
        double YOffset { get; set; }
        double ZOffset { get; set; }
    }
}
