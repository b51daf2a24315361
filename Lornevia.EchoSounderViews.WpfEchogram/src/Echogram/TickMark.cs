using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;

namespace Lornevia.EchoSounderViews.WpfEchogram.Echogram
{
    /// <summary>
    /// A time or distance tick on the echogram's ping axis: a short line at the edge of the view
    /// on the ping where a minute (or 0.1 nmi of log) boundary was crossed.
    /// </summary>
    internal class TickMark
    {
        private const double TickLength = 10;

        private Line _line;
        private TranslateTransform _transform;

        public TickMark(ulong pingTime, long pingNumber)
        {
            PingTime = pingTime;
            PingNum = pingNumber;
        }

        public ulong PingTime { get; private set; }

        public long PingNum { get; private set; }

        /// <summary>
        /// Puts the tick on the view's canvas: vertical at the top edge, or horizontal at the
        /// right edge on side-scan views, whose pings run vertically.
        /// </summary>
        public void Create(EchogramView view, DataSubscriber dataSubscriber, EchogramDataModel dataModel)
        {
            _transform = new TranslateTransform();
            _line = new Line { StrokeThickness = 1, RenderTransform = _transform, IsHitTestVisible = false };
            _line.Stroke = view.TryFindResource("SolidContrastBrush") as Brush;
            if (dataSubscriber.EchogramType == EKText.SideScanString)
            {
                double right = view.echogramCanvas.ActualWidth;
                _line.X1 = right - TickLength;
                _line.X2 = right;
            }
            else
            {
                _line.Y2 = TickLength;
            }
            view.echogramCanvas.Children.Add(_line);
            Scroll(view, dataSubscriber);
        }

        /// <summary>
        /// Moves the tick to its ping's pixel; it is hidden while the ping lies outside the view.
        /// </summary>
        public void Scroll(EchogramView view, DataSubscriber dataSubscriber)
        {
            if (_line == null)
                return;
            int result;
            double pixel = view.World2View.Ping2Pixel(PingNum, 0, out result);
            _line.Visibility = result == 0 ? Visibility.Visible : Visibility.Hidden;
            if (result != 0)
                return;
            if (dataSubscriber.EchogramType == EKText.SideScanString)
                _transform.Y = pixel;
            else
                _transform.X = pixel;
        }

        /// <summary>
        /// Rebuilds the tick after the echogram type or side changed the ping axis.
        /// </summary>
        public void SwapTickMarks(EchogramView view, DataSubscriber dataSubscriber, EchogramDataModel dataModel)
        {
            Destroy(view);
            Create(view, dataSubscriber, dataModel);
        }

        public void Destroy(EchogramView view)
        {
            if (_line != null)
                view.echogramCanvas.Children.Remove(_line);
            _line = null;
            _transform = null;
        }
    }
}
