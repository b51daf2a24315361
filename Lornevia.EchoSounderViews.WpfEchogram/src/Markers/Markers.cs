using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.EchoSounderViews.WpfEchogram.Markers
{
    /// <summary>
    /// A marker the operator set on the echogram (right mouse button) while the markers output is
    /// active: a small cross on the marked ping and depth that scrolls with the echogram, and the
    /// marker line sent to the output.
    /// </summary>
    public class Markers
    {
        private const double Size = 6;

        private readonly long _ping;
        private readonly double _depth;
        private readonly bool _sonarEchogram;
        private Path _cross;
        private TranslateTransform _transform;

        /// <summary>
        /// Makes the marker and, unless fromHistory is set, its output line (text): marker
        /// number of the channel, channel id, ping, ping time, marked depth, bottom depth, the
        /// side on side-scan echograms and the own ship's ping info.
        /// </summary>
        public Markers(EchogramView view, IOwnShipManager ownShipManager, long ping, PingInfo pingInfo, double depth, bool sonarEchogram,
                       enumSideScanSide sideScanSide, bool fromHistory, int channelNr, double bottomDepth, out string text, string channelId)
        {
            _ping = ping;
            _depth = depth;
            _sonarEchogram = sonarEchogram;
            text = null;
            if (!fromHistory)
            {
                text = string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3},{4:F2},{5:F2}", channelNr, channelId, ping,
                                     pingInfo.PingTime, depth, bottomDepth);
                if (sonarEchogram)
                    text += "," + sideScanSide;
                if (ownShipManager != null)
                    text += "," + ownShipManager.PingInfoAsString;
            }

            _transform = new TranslateTransform();
            var figure = new GeometryGroup();
            figure.Children.Add(new LineGeometry(new Point(-Size, -Size), new Point(Size, Size)));
            figure.Children.Add(new LineGeometry(new Point(-Size, Size), new Point(Size, -Size)));
            _cross = new Path
            {
                Data = figure,
                StrokeThickness = 2,
                Stroke = view.TryFindResource("SolidContrastBrush") as Brush,
                RenderTransform = _transform,
                IsHitTestVisible = false
            };
            view.echogramCanvas.Children.Add(_cross);
            Scroll(view);
        }

        /// <summary>
        /// Moves the cross to the marked ping and depth; false (and the cross removed) once the
        /// ping has left the echogram.
        /// </summary>
        public bool Scroll(EchogramView view)
        {
            if (_cross == null)
                return false;
            int pingResult, depthResult;
            double pingPixel = view.World2View.Ping2Pixel(_ping, 0, out pingResult);
            double depthPixel = view.World2View.Depth2Pixel(_depth, 0, _ping, out depthResult);
            if (pingResult != 0)
            {
                view.echogramCanvas.Children.Remove(_cross);
                _cross = null;
                return false;
            }
            _cross.Visibility = depthResult == 0 ? Visibility.Visible : Visibility.Hidden;
            // Side-scan echograms run the pings down the view and the range across it.
            _transform.X = _sonarEchogram ? depthPixel : pingPixel;
            _transform.Y = _sonarEchogram ? pingPixel : depthPixel;
            return true;
        }
    }
}
