using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using Lornevia.EchoSounderViews.WpfEchogram.Echogram;

namespace Lornevia.EchoSounderViews.WpfEchogram
{
    /// <summary>
    /// A polyline over the echogram (biomass line, trawl lines, the other view's borders) that
    /// scrolls left with the bitmap as new pings are drawn at the right edge.
    /// </summary>
    public class ScrollLine : Shape
    {
        private readonly List<Point> _points = new List<Point>();

        public ScrollLine()
        {
            StrokeThickness = 1;
        }

        /// <summary>
        /// Number of points on the line.
        /// </summary>
        public int Count
        {
            get { return _points.Count; }
        }

        /// <summary>
        /// Vertical position of the newest point; 0 when the line is empty.
        /// </summary>
        public double LineEndPosition
        {
            get { return _points.Count > 0 ? _points[_points.Count - 1].Y : 0; }
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                var geometry = new StreamGeometry();
                if (_points.Count > 0)
                {
                    using (StreamGeometryContext context = geometry.Open())
                    {
                        context.BeginFigure(_points[0], false, false);
                        context.PolyLineTo(_points.GetRange(1, _points.Count - 1), true, false);
                    }
                }
                geometry.Freeze();
                return geometry;
            }
        }

        public void AddPoint(Point point)
        {
            _points.Add(point);
            InvalidateVisual();
        }

        public void ClearPoints()
        {
            _points.Clear();
            InvalidateVisual();
        }

        /// <summary>
        /// Moves every point dx pixels left; points that leave the view (left of 0, or right of
        /// width when a width is given) are dropped.
        /// </summary>
        public void Scroll(double width, double dx)
        {
            for (int i = 0; i < _points.Count; i++)
                _points[i] = new Point(_points[i].X - dx, _points[i].Y);
            _points.RemoveAll(p => p.X < 0 || (width > 0 && p.X > width));
            InvalidateVisual();
        }

        /// <summary>
        /// Moves the start of the line to x, keeping its height; the horizontal border lines
        /// follow the oldest displayed ping this way.
        /// </summary>
        public void Stretch(double x)
        {
            if (_points.Count == 0)
                return;
            _points[0] = new Point(x, _points[0].Y);
            InvalidateVisual();
        }

        /// <summary>
        /// Strokes the line with the skin brush of the given resource key (e.g. "TrendColor03").
        /// </summary>
        public void SetColor(string resourceKey)
        {
            Stroke = TryFindResource(resourceKey) as Brush;
        }

        public void SetTooltip(string text)
        {
            ToolTip = text;
        }

        /// <summary>
        /// Hands the mouse to the drag thumb while the line is edited, or takes it back.
        /// </summary>
        public void Capture(bool capture, MyThumb thumb)
        {
            if (capture)
                thumb.CaptureMouse();
            else
                thumb.ReleaseMouseCapture();
        }
    }
}
