/*
 * Exposes the position, motion data, heading and transducer offset tied to a ping, next to the
 * vessel position. INotifyPropertyChanged lets bound views follow changes.
 */
using System.ComponentModel;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.NavigationAndMotion;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IPingPositionData : INotifyPropertyChanged
    {
        Position PingPosition { get; }
        MotionData MotionData { get; }
        double Heading { get; }
        IVector3 TransduserOffset { get; }
        Position VesselPosition { get; }
    }
}
