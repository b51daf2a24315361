using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Lornevia.EchoSounderViews.WpfEchogram
{
    /// <summary>
    /// Tells that the zoom rectangle got a new size or place.
    /// </summary>
    public delegate void ZoomResized(ZoomRectangle zoom);

    /// <summary>
    /// The zoom rectangle over the echogram: drawn with the mouse (ZoomHandler), dragged to a new
    /// place, and laid out from the right edge (Canvas.Top and Canvas.Right hold its place) so it
    /// stays on the same pings while the echogram scrolls.
    /// </summary>
    public class ZoomRectangle : Border
    {
        /// <summary>
        /// SetPosition's start corner value that keeps the corner set before.
        /// </summary>
        private const double KeepCorner = -20;

        private Point _anchor;
        private double _left;
        private double _top;
        private double _right;
        private double _bottom;
        private bool _dragged;
        private Vector _dragOffset;

        public ZoomRectangle()
        {
            HorizontalAlignment = HorizontalAlignment.Right;
            VerticalAlignment = VerticalAlignment.Top;
            BorderThickness = new Thickness(1);
            Background = Brushes.Transparent;
            Width = 0;
            Height = 0;
            Loaded += (sender, args) => BorderBrush = TryFindResource("SolidContrastBrush") as Brush;
            MouseLeftButtonDown += ZoomRectangleMouseLeftButtonDown;
            MouseMove += ZoomRectangleMouseMove;
            MouseLeftButtonUp += ZoomRectangleMouseLeftButtonUp;
        }

        public event ZoomResized OnZoomResized;

        public event EventHandler StartDrag;

        /// <summary>
        /// Set for side-scan echograms, whose zoom width follows the angles only.
        /// </summary>
        public bool SideScan { get; set; }

        private FrameworkElement ParentElement
        {
            get { return Parent as FrameworkElement; }
        }

        /// <summary>
        /// Places the rectangle between the corner (x1, y1) and (x2, y2) in the parent's
        /// coordinates; a start corner of (-20, -20) keeps the corner set before.
        /// </summary>
        public void SetPosition(double x1, double y1, double x2, double y2)
        {
            if (x1 != KeepCorner || y1 != KeepCorner)
                _anchor = new Point(x1, y1);
            Place(Math.Min(_anchor.X, x2), Math.Min(_anchor.Y, y2), Math.Max(_anchor.X, x2), Math.Max(_anchor.Y, y2));
        }

        private void Place(double left, double top, double right, double bottom)
        {
            _left = left;
            _top = top;
            _right = right;
            _bottom = bottom;
            double parentWidth = ParentElement != null ? ParentElement.ActualWidth : right;
            Width = right - left;
            Height = bottom - top;
            Margin = new Thickness(0, top, parentWidth - right, 0);
            Canvas.SetTop(this, top);
            Canvas.SetRight(this, parentWidth - right);
        }

        /// <summary>
        /// The rectangle has been drawn: its place is reported through OnZoomResized.
        /// </summary>
        public void CreateFinished()
        {
            _anchor = new Point(_left, _top);
            RaiseZoomResized();
        }

        public bool IsDragged()
        {
            return _dragged;
        }

        /// <summary>
        /// The mouse left the rectangle while dragging: the rectangle follows it to pt, and the
        /// drag ends when finished is set.
        /// </summary>
        public void DragLost(Point pt, bool finished)
        {
            MoveTo(pt);
            if (finished)
                EndDrag();
        }

        /// <summary>
        /// Sets the rectangle's top and bottom to the depths of the zoom range in the echogram it
        /// lies on; its horizontal place stays.
        /// </summary>
        public void ParentResized(double zoomRangeStart, double zoomRange)
        {
            DependencyObject element = this;
            while (element != null && !(element is EchogramView))
                element = VisualTreeHelper.GetParent(element);
            var view = element as EchogramView;
            if (view == null || view.World2View == null)
                return;
            int resultTop, resultBottom;
            double top = view.World2View.Depth2Pixel(zoomRangeStart, 0, 0, out resultTop);
            double bottom = view.World2View.Depth2Pixel(zoomRangeStart + zoomRange, 0, 0, out resultBottom);
            if (resultTop == 0 && resultBottom == 0)
                Place(_left, Math.Min(top, bottom), _right, Math.Max(top, bottom));
        }

        public void Terminate()
        {
            MouseLeftButtonDown -= ZoomRectangleMouseLeftButtonDown;
            MouseMove -= ZoomRectangleMouseMove;
            MouseLeftButtonUp -= ZoomRectangleMouseLeftButtonUp;
            _dragged = false;
            Visibility = Visibility.Collapsed;
        }

        private void ZoomRectangleMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (ParentElement == null)
                return;
            _dragged = true;
            _dragOffset = e.GetPosition(ParentElement) - new Point(_left, _top);
            if (StartDrag != null)
                StartDrag(this, EventArgs.Empty);
            e.Handled = true;
        }

        private void ZoomRectangleMouseMove(object sender, MouseEventArgs e)
        {
            if (_dragged && ParentElement != null)
                MoveTo(e.GetPosition(ParentElement));
        }

        private void ZoomRectangleMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_dragged)
            {
                EndDrag();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Moves the dragged rectangle so the point it was grabbed at lies under pt.
        /// </summary>
        private void MoveTo(Point pt)
        {
            if (!_dragged)
                return;
            double left = pt.X - _dragOffset.X;
            double top = pt.Y - _dragOffset.Y;
            Place(left, top, left + (_right - _left), top + (_bottom - _top));
        }

        private void EndDrag()
        {
            _dragged = false;
            _anchor = new Point(_left, _top);
            RaiseZoomResized();
        }

        private void RaiseZoomResized()
        {
            UpdateLayout();
            var handler = OnZoomResized;
            if (handler != null)
                handler(this);
        }
    }
}
