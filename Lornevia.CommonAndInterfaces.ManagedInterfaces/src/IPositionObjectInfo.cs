/*
 * Holds the displayed state of one position object. This covers identity and type, view point,
 * latitude, longitude and course in radians, absolute depth, visibility, and the highlight,
 * priority, blink, accentuate and hidden flags. It also covers track history, both as HistoryPoint
 * values and as a WPF PointCollection, and speed in metres per second with its vector length in
 * pixels. Most members are nullable, so null can stand for a value not set. INotifyPropertyChanged
 * lets WPF bindings follow changes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IPositionObjectInfo : INotifyPropertyChanged
    {
        uint? Uid { get; set; }
        string Id { get; set; }
        PositionObjectType? Type { get; set; }
        Point? ViewPoint { get; set; }
        string RidText { get; set; }
        double? LatitudeRad { get; set; }
        double? LongitudeRad { get; set; }
        double? AbsoluteDepth { get; set; }
        PositionObjectVisibilityAttribute Visibility { get; set; }
        uint? ReusableIdentifier { get; set; }
        bool? Highlighted { get; set; }
        IPositionObjectImageInfo PositionObjectImageInfo { get; set; }
        bool? Priority { get; set; }
        List<HistoryPoint> HistoryPositions { get; set; }
        PointCollection HistoryPoints { get; set; }
        Point? HistoryLineOrigin { get; set; }
        double? CourseRad { get; set; }
        double? SpeedMS { get; set; }
        double? SpeedVectorLengthInPixels { get; set; }
        bool? Blink { get; set; }
        bool? Accentuate { get; set; }
        bool? TemporarilyHidden { get; set; }
    }
}
