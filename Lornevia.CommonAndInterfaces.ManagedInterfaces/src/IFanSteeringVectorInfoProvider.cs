/*
 * Declares events that report changes to a fan's steering vector and to its beam width.
 */
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IFanSteeringVectorInfoProvider
    {
        event EventHandler<SteeringVectorChangedEventArgs> SteeringVectorChangedEvent;
        event Action<double, double> BeamWidthChangedEvent;
    }
}
