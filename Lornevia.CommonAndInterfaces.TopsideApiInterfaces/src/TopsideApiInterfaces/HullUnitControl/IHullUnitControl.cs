/*
 * Contract for commanding a hull unit to Up, Down or Middle, or to a middle position in metres,
 * and for observing it through status, connection and middle-position events plus read-only
 * properties.
 */
using System;

namespace Lornevia.TopsideApiInterfaces.HullUnitControl
{
    public interface IHullUnitControl
    {
        void SetHullUnitPositionCommand(SelectableHullUnitPositions position);

        /// <summary>
        /// Takes metres, the same unit that HullUnitMiddlePositionInMeters reports.
        /// </summary>
        void SetHullUnitMiddlePosition(double middlePositionInMeter);

        void IncrementHullUnitMiddlePosition();

        void DecrementHullUnitMiddlePosition();

        event EventHandler<HullUnitControlEventArgs> StatusUpdate;

        event EventHandler<ConnectionStatusEventArgs> ConnectionUpdate;

        event EventHandler<double> MiddlePositionUpdate;

        double HullUnitMiddlePositionInMeters { get; }

        double HullLengthInMeter { get; }

        bool Connected { get; }
    }
}
