/*
 * A layer with separate switches for showing tracks, markers and their text labels.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IPositionObjectLayer : ILayer
    {
        bool ShowTracks { get; set; }
        bool ShowMarkers { get; set; }
        bool ShowTrackText { get; set; }
        bool ShowMarkerText { get; set; }
    }
}
