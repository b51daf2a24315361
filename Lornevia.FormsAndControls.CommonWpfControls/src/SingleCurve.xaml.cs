/*
 * Converts a SampleSet into pixel coordinates for a WPF curve control and splits the result into
 * two point lists. Setting CurveDataSet, or resizing the control, runs OnCurveDataSetChanged. That
 * method scales each sample's index and value to the area left by Width, Height and Margin,
 * following CurveOrientation, and stores the result in CurvePoints. Assigning CurvePoints runs
 * CurvePointsChanged, which copies the points into CurvePointsN and, when ValidPoints falls inside
 * the list, also into CurvePointsD. MarkCurveValue and ClearMarkedCurveValue show or hide
 * PointMarker over one entry of CurvePoints, keeping that point in _markedPoint so it can be
 * re-centred when the marker's size changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Lornevia.FormsAndControls.CommonWpfControls
{
    /// <summary>
    /// Interaction logic for SingleCurve.xaml
    /// </summary>
    public partial class SingleCurve
    {
        public SingleCurve()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Any change of CurveDataSet rebuilds CurvePoints; while it is null no points are
        /// produced.
        /// </summary>
        public static readonly DependencyProperty CurveDataSetProperty =
            DependencyProperty.Register("CurveDataSet", typeof(SampleSet), typeof(SingleCurve),
                new PropertyMetadata(null, OnCurveDataSetChanged));

        /// <summary>
        /// Scales with Width and Height rather than ActualWidth and ActualHeight, so with WPF's
        /// default NaN size every coordinate becomes NaN. The change arguments are never read,
        /// which lets the size handler call it with empty ones.
        /// </summary>
        private static void OnCurveDataSetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Far below any expected value position, so the first sample always passes the overlap
            // test below.
            double previousY = -999999999.99;    
            var curve = d as SingleCurve;
            if (curve != null && curve.CurveDataSet != null)
            {
                var points = new PointCollection(curve.CurveDataSet.CurveValues.Count);
                double pixelPerSampleIndex = 1;
                double pixelPerSampleValue = 1;
                double x = 1;
                double y = 1;
                double epsilon = 0.0000000001;
                // Drawing area in pixels. Example: Width 220 with left and right margins of 10
                // gives pixelsX 200.
                double pixelsX = curve.Width - curve.Margin.Left - curve.Margin.Right;
                double pixelsY = curve.Height - curve.Margin.Top - curve.Margin.Bottom;
                double sampleIndexRange = curve.CurveDataSet.MaxIndex - curve.CurveDataSet.MinIndex;
                // A set whose MinIndex equals MaxIndex, within epsilon, uses a range of 1 so the
                // division below cannot divide by zero.
                if (Math.Abs(sampleIndexRange - 0) <= epsilon)
                {
                    sampleIndexRange = 1;
                }

                // Same guard for the value axis when MinValue equals MaxValue.
                double sampleValueRange = curve.CurveDataSet.MaxValue - curve.CurveDataSet.MinValue;
                if (Math.Abs(sampleValueRange - 0) <= epsilon)
                {
                    sampleValueRange = 1;
                }

                // Downwards and Upwards run the index axis vertically and the value axis
                // horizontally, and the other orientations do the reverse. Example: MinIndex 0,
                // MaxIndex 100 and pixelsX 200 give 2 pixels per index step for Rightwards.
                switch (curve.CurveOrientation)
                {
                    case Curves.EnumCurvesOrientation.Downwards:
                    case Curves.EnumCurvesOrientation.Upwards:
                        {
                            pixelPerSampleIndex = pixelsY / sampleIndexRange;
                            pixelPerSampleValue = pixelsX / sampleValueRange;
                            break;
                        }
                    case Curves.EnumCurvesOrientation.Leftwards:
                    case Curves.EnumCurvesOrientation.Rightwards:
                    case Curves.EnumCurvesOrientation.Scatter:
                        {
                            pixelPerSampleIndex = pixelsX / sampleIndexRange;
                            pixelPerSampleValue = pixelsY / sampleValueRange;
                            break;
                        }
                }


                double pointX = 0;
                double pointY = 0;

                foreach (var sample in curve.CurveDataSet.CurveValues)
                {
                    // In every case x is the index position and y the value position, both
                    // unclamped. pointX and pointY are the horizontal and vertical coordinates of
                    // the Point built below.
                    switch (curve.CurveOrientation)
                    {
                        case Curves.EnumCurvesOrientation.Downwards:
                            pointY = x = (sample.SampleIndex - curve.CurveDataSet.MinIndex) * pixelPerSampleIndex;
                            pointX = y = (sample.SampleValue - curve.CurveDataSet.MinValue) * pixelPerSampleValue;
                            break;
                        case Curves.EnumCurvesOrientation.Upwards:
                            pointY = x = pixelsY - (sample.SampleIndex - curve.CurveDataSet.MinIndex) * pixelPerSampleIndex;
                            pointX = y = (sample.SampleValue - curve.CurveDataSet.MinValue) * pixelPerSampleValue;
                            break;
                        case Curves.EnumCurvesOrientation.Leftwards:
                            pointX = x = pixelsX - (sample.SampleIndex - curve.CurveDataSet.MinIndex) * pixelPerSampleIndex;   //Rotate curve 90 deg clockwise
                            pointY = y = pixelsY - (sample.SampleValue - curve.CurveDataSet.MinValue) * pixelPerSampleValue;
                            break;
                        case Curves.EnumCurvesOrientation.Rightwards:
                        case Curves.EnumCurvesOrientation.Scatter:
                            pointX = x = (sample.SampleIndex - curve.CurveDataSet.MinIndex) * pixelPerSampleIndex;
                            pointY = y = pixelsY - (sample.SampleValue - curve.CurveDataSet.MinValue) * pixelPerSampleValue;
                            break;
                    }

                    // Clamps the drawn point into the drawing area, pinning samples outside the
                    // min/max range to the border; x and y stay unclamped for the overlap test.
                    if (pointX < 0)
                    {
                        pointX = 0;
                    }

                    if (pointX > pixelsX)
                    {
                        pointX = pixelsX;
                    }

                    if (pointY < 0)
                    {
                        pointY = 0;
                    }

                    if (pointY > pixelsY)
                    {
                        pointY = pixelsY;
                    }

                    // A sample is compared with the immediately preceding sample, skipped or not.
                    // A steady drift of 0.1 pixels per sample therefore keeps only the first point
                    // of the run. With ToolTipEnabled every sample is kept, so index i of
                    // CurvePoints matches sample i.
                    if ((Math.Abs(y - previousY) > 0.2) || curve.ToolTipEnabled)  // Do not draw overlapping curves
                    {
                        points.Add(new Point(pointX, pointY));                  
                    }

                    previousY = y;
                }

                // Appends the last computed position once more so the curve always reaches the
                // final sample even if it was skipped. When CurveValues is empty, this adds a
                // single point at (0,0).
                points.Add(new Point(pointX, pointY));
                // The intermediate null runs CurvePointsChanged once with nothing to split; the
                // following assignment runs it again with the new list.
                curve.CurvePoints = null;
                curve.CurvePoints = points;
            }
        }

        public SampleSet CurveDataSet
        {
            get { return (SampleSet)GetValue(CurveDataSetProperty); }
            set { SetValue(CurveDataSetProperty, value); }
        }

        public static readonly DependencyProperty CurvePointsProperty =
            DependencyProperty.Register("CurvePoints", typeof(PointCollection), typeof(SingleCurve),
                new PropertyMetadata(null, CurvePointsChanged));

        public PointCollection CurvePoints
        {
            get { return (PointCollection)GetValue(CurvePointsProperty); }
            set { SetValue(CurvePointsProperty, value); }
        }

        /// <summary>
        /// Rebuilds CurvePointsN and CurvePointsD from CurvePoints on every assignment; a null
        /// CurvePoints leaves both as they were.
        /// </summary>
        private static void CurvePointsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var curve = d as SingleCurve;
            if (curve != null)
            {
                if (curve.CurvePoints != null)
                {
                    // A ValidPoints outside 0..Count puts a copy of all points in CurvePointsN and
                    // leaves CurvePointsD holding whatever it held before.
                    if ((curve.ValidPoints < 0) || (curve.ValidPoints > curve.CurvePoints.Count))
                    {
                        curve.CurvePointsN = new PointCollection(curve.CurvePoints);
                    }
                    else   // Put a version without the invalid data in CurvePointsN and a version with the invalid data in CurvePointsD
                    {
                        curve.CurvePointsN = new PointCollection();
                        curve.CurvePointsD = new PointCollection();
                        // The point at index ValidPoints goes into both lists so the two polylines
                        // join. Example: ValidPoints 3 with 6 points gives N indices 0..3 and D
                        // indices 3..5. ValidPoints equal to Count gives N all points and D none.
                        for (int i = 0; i < curve.CurvePoints.Count; i++)
                        {
                            var point = curve.CurvePoints[i];
                            if (i <= (curve.ValidPoints))
                            {
                                curve.CurvePointsN.Add(new Point(point.X, point.Y));
                            }
                            if (i >= (curve.ValidPoints))
                            {
                                curve.CurvePointsD.Add(new Point(point.X, point.Y));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The default of -1 selects the copy-only branch. No change callback is registered, so a
        /// new value takes effect only when CurvePoints is next assigned.
        /// </summary>
        public static readonly DependencyProperty ValidPointsProperty =
            DependencyProperty.Register("ValidPoints", typeof(int), typeof(SingleCurve),
                new PropertyMetadata(-1));

        public int ValidPoints
        {
            get { return (int)GetValue(ValidPointsProperty); }
            set { SetValue(ValidPointsProperty, value); }
        }

        public static readonly DependencyProperty CurvePointsNProperty =
            DependencyProperty.Register("CurvePointsN", typeof(PointCollection), typeof(SingleCurve),
                new PropertyMetadata(null));

        public PointCollection CurvePointsN
        {
            get { return (PointCollection)GetValue(CurvePointsNProperty); }
            set { SetValue(CurvePointsNProperty, value); }
        }

        public static readonly DependencyProperty CurvePointsDProperty =
            DependencyProperty.Register("CurvePointsD", typeof(PointCollection), typeof(SingleCurve),
                new PropertyMetadata(null));

        public PointCollection CurvePointsD
        {
            get { return (PointCollection)GetValue(CurvePointsDProperty); }
            set { SetValue(CurvePointsDProperty, value); }
        }

        public static readonly DependencyProperty CurveBrushResourceKeyProperty =
            DependencyProperty.Register("CurveBrushResourceKey", typeof(string), typeof(SingleCurve),
                new PropertyMetadata(null));

        public string CurveBrushResourceKey
        {
            get { return (string)GetValue(CurveBrushResourceKeyProperty); }
            set { SetValue(CurveBrushResourceKeyProperty, value); }
        }

        /// <summary>
        /// No change callback is registered, so changing the orientation alone does not rebuild
        /// CurvePoints until CurveDataSet is set again or the control is resized.
        /// </summary>
        public static readonly DependencyProperty CurveOrientationProperty =
            DependencyProperty.Register("CurveOrientation", typeof(Curves.EnumCurvesOrientation), typeof(SingleCurve),
                new PropertyMetadata(Curves.EnumCurvesOrientation.Leftwards));

        public Curves.EnumCurvesOrientation CurveOrientation
        {
            get { return (Curves.EnumCurvesOrientation)GetValue(CurveOrientationProperty); }
            set { SetValue(CurveOrientationProperty, value); }
        }


        /// <summary>
        /// Rescales the points after a size change, because the mapping depends on Width and
        /// Height.
        /// </summary>
        private void SingleCurve_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            OnCurveDataSetChanged(sender as DependencyObject, new DependencyPropertyChangedEventArgs());
        }

        /// <summary>
        /// The entry of CurvePoints currently marked, or null while the marker is hidden. It is
        /// kept so SetPointMarkerPos can re-centre the marker after the marker is resized.
        /// </summary>
        private Point? _markedPoint;

        /// <summary>
        /// index is a position in CurvePoints, not a sample index; the two only line up when
        /// ToolTipEnabled kept every sample. An out-of-range index, or a null CurvePoints, hides
        /// the marker.
        /// </summary>
        internal void MarkCurveValue(int index)
        {
            _markedPoint = null;
            if (CurvePoints != null)
            {
                if (index >= 0 && index < CurvePoints.Count)
                {
                    _markedPoint = CurvePoints[index];
                    PointMarker.Visibility = Visibility.Visible;
                    SetPointMarkerPos();
                }
            }

            if (!_markedPoint.HasValue)
            {
                PointMarker.Visibility = Visibility.Hidden;
            }
        }

        internal void ClearMarkedCurveValue()
        {
            _markedPoint = null;
            PointMarker.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Centres PointMarker on the marked point through its Canvas.Left and Canvas.Top. Before
        /// the marker has been laid out its ActualWidth is 0, so positioning waits for
        /// PointMarker_OnSizeChanged.
        /// </summary>
        private void SetPointMarkerPos()
        {
            if (PointMarker.ActualWidth > 0 && _markedPoint.HasValue)
            {
                Canvas.SetLeft(PointMarker, _markedPoint.Value.X - PointMarker.ActualWidth / 2);
                Canvas.SetTop(PointMarker, _markedPoint.Value.Y - PointMarker.ActualHeight / 2);
            }
        }

        private void PointMarker_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            SetPointMarkerPos();
        }

        /// <summary>
        /// A plain field rather than a dependency property, so it cannot be a binding target and
        /// setting it does not rebuild CurvePoints. It is read only while OnCurveDataSetChanged
        /// builds the points.
        /// </summary>
        private bool _toolTipEnabled;

        public bool ToolTipEnabled
        {
            get { return _toolTipEnabled; }
            set { _toolTipEnabled = value; }
        }
    }
}
