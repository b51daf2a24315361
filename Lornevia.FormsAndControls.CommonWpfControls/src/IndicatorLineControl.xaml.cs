/*
 * Draws two direction lines, "actual" and "suggested", plus two auto-search marks on a canvas, all
 * driven by angles that callers give in world radians. Each angle property has a change callback
 * that converts the world value to a screen angle through a reference angle and then calls
 * UpdateDrawings, which positions the shapes. In Angle mode a line is rotated about Origo. In
 * Parallel mode a vertical line is instead slid across the control width in proportion to where
 * its angle lies in the limit range. Mouse hover runs a hit test that remembers the active line, a
 * left button press starts a drag only if that hover hit exists, moves during a drag write the new
 * world angle back, and release ends the drag. Hosts can also drive this path through the
 * MousePoint and IsDragging properties.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Lornevia.CommonAndInterfaces.Utility;

namespace Lornevia.FormsAndControls.CommonWpfControls
{
    /// <summary>
    /// Interaction logic for IndicatorLineControl.xaml
    /// Direction angle for reading echodata from e.g. sonar
    /// </summary>
    public partial class IndicatorLineControl
    {
        public IndicatorLineControl()
        {
            // The named shapes used below, such as SuggestedIndicatorLine, exist only after
            // InitializeComponent, so the property assignments that redraw must follow it.
            InitializeComponent();

            FlipHorizontal = false;

            // ReferenceAngleRad already defaults to 0, so this assignment raises no change
            // callback. The internal reference is therefore set by hand to what the callback would
            // compute: π/2 − 0 = π/2. It must come before the limits and angles below, whose
            // callbacks convert with it.
            ReferenceAngleRad = 0;
            InternalReferenceAngleRad = Math.PI / 2;

            MoveMode = MoveModes.Angle;

            // These differ from the metadata default of 0, so their callbacks fire, set the
            // internal limits and re-coerce the angles. The explicit conversions that follow
            // repeat that work.
            MinimumAngleRad = -Math.PI;          // Limits here are relative reference angle for now
            MaximumAngleRad = Math.PI;
            InternalMinimumAngleRad = ConvertWorldToView(MinimumAngleRad, InternalReferenceAngleRad);
            InternalMaximumAngleRad = ConvertWorldToView(MaximumAngleRad, InternalReferenceAngleRad);

            MinimumAutoSearchAngleRad = 0;
            MaximumAutoSearchAngleRad = 0;
            InternalMinimumAutoSearchAngleRad = ConvertWorldToView(MinimumAutoSearchAngleRad, InternalReferenceAngleRad);
            InternalMaximumAutoSearchAngleRad = ConvertWorldToView(MaximumAutoSearchAngleRad, InternalReferenceAngleRad);

            // Origo equals the default Point and is assigned without a callback. Length 100
            // differs from the default 0 and triggers a first redraw.
            Origo = new Point(0, 0);
            Length = 100;

            // This value equals the default, so no callback computes the screen angle. It is
            // converted here by hand, giving −π/2, which points up on screen.
            ActualAngleRad = 0;
            InternalActualAngleRad = ConvertWorldToView(ActualAngleRad, InternalReferenceAngleRad);

            SuggestedAngleRad = 0;
            InternalSuggestedAngleRad = ConvertWorldToView(SuggestedAngleRad, InternalReferenceAngleRad);
            // The dash pattern is 15 units drawn and 5 units blank, in multiples of the stroke
            // thickness, which marks the suggested line apart from the actual one.
            SuggestedIndicatorLine.StrokeDashArray = new DoubleCollection {15, 5};

            // The registered defaults are Visible, so these assignments change the value and
            // redraw. Only the actual line and no auto-search marks are live after construction.
            SuggestedLineVisibility = Visibility.Collapsed;
            AutoSearchVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// These Internal values are screen-space (view) counterparts of the public world angles.
        /// Each public change callback keeps its counterpart in step, and the reference callback
        /// recomputes all of them. Angle-mode drawing and hit cursors read these, not the public
        /// values.
        /// </summary>
        internal double InternalActualAngleRad { get; set; }
        internal double InternalSuggestedAngleRad { get; set; }
        internal double InternalMinimumAngleRad { get; set; }
        internal double InternalMaximumAngleRad { get; set; }
        internal double InternalMinimumAutoSearchAngleRad { get; set; }
        internal double InternalMaximumAutoSearchAngleRad { get; set; }
        /// <summary>
        /// This holds the normalised value of π/2 − ReferenceAngleRad. It is subtracted from a
        /// world angle to get the screen angle.
        /// </summary>
        internal double InternalReferenceAngleRad { get; set; }

        /// <summary>
        /// This is true between a successful StartDragging and StopDragging. MousePointMove uses it
        /// to choose between moving the line and hover testing.
        /// </summary>
        internal bool IsLineDragging;
        /// <summary>
        /// The last hover hit test sets this to the active line, or to null when there is no hit.
        /// StartDragging begins a drag only when it is non-null.
        /// </summary>
        private Line _hitResultLine;

        #region DependencyProperties

        #region Origo

        static private void OrigoChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            // The `as` cast yields null for another owner type, and UpdateDrawings then does
            // nothing.
            UpdateDrawings(dependencyObject as IndicatorLineControl);
        }

        public Point Origo
        {
            get { return (Point)GetValue(OrigoProperty); }
            set { SetValue(OrigoProperty, value); }
        }

        public static readonly DependencyProperty OrigoProperty = DependencyProperty.Register("Origo", typeof (Point), typeof (IndicatorLineControl), new PropertyMetadata(new Point(), OrigoChanged));

        #endregion

        #region MousePoint

        static private void MousePointChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            // This lets a host feed pointer positions through a binding. The callback runs only
            // when the point actually changes, and the hover or drag outcome is published in
            // IsMouseHandeled.
            var indicatorLineControl = dependencyObject as IndicatorLineControl;
            if (indicatorLineControl != null)
            {
                indicatorLineControl.IsMouseHandeled = indicatorLineControl.MousePointMove(indicatorLineControl.MousePoint);
            }
        }

        public Point MousePoint
        {
            get { return (Point)GetValue(MousePointProperty); }
            set { SetValue(MousePointProperty, value); }
        }

        public static readonly DependencyProperty MousePointProperty = DependencyProperty.Register("MousePoint", typeof(Point), typeof(IndicatorLineControl), new PropertyMetadata(new Point(), MousePointChanged));

        #endregion

        #region IsMouseHandeled

        public bool IsMouseHandeled
        {
            get { return (bool)GetValue(IsMouseHandeledProperty); }
            set { SetValue(IsMouseHandeledProperty, value); }
        }

        public static readonly DependencyProperty IsMouseHandeledProperty = DependencyProperty.Register("IsMouseHandeled", typeof(bool), typeof(IndicatorLineControl), new PropertyMetadata(false));

        #endregion

        #region IsDragging

        /// <summary>
        /// This lets a host start and stop a drag through a binding, with the same rules as the
        /// mouse button handlers. Setting it true still needs a prior hover hit.
        /// </summary>
        static private void IsDraggingChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var indicatorLineControl = dependencyObject as IndicatorLineControl;
            if (indicatorLineControl != null)
            {
                if (indicatorLineControl.IsDragging)
                {
                    indicatorLineControl.StartDragging();
                }
                else
                {
                    indicatorLineControl.StopDragging();
                }
            }
        }

        public bool IsDragging
        {
            get { return (bool)GetValue(IsDraggingProperty); }
            set { SetValue(IsDraggingProperty, value); }
        }

        public static readonly DependencyProperty IsDraggingProperty = DependencyProperty.Register("IsDragging", typeof(bool), typeof(IndicatorLineControl), new PropertyMetadata(false, IsDraggingChanged));

        #endregion

        #region MoveMode

        public enum MoveModes { Angle, Parallel }

        static private void MoveModeChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            UpdateDrawings(dependencyObject as IndicatorLineControl);
        }

        public MoveModes MoveMode
        {
            get { return (MoveModes)GetValue(MoveModeProperty); }
            set { SetValue(MoveModeProperty, value); }
        }

        public static readonly DependencyProperty MoveModeProperty = DependencyProperty.Register("MoveMode", typeof(MoveModes), typeof(IndicatorLineControl), new PropertyMetadata(MoveModes.Angle, MoveModeChanged));

        #endregion

        #region ActualAngleRad

        static private void ActualAngleChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            if (dependencyObject is IndicatorLineControl indicatorLineControl)
            {
                // The new value has already passed CoerceAngle, so the screen angle is derived
                // from the clamped world angle.
                indicatorLineControl.InternalActualAngleRad = ConvertWorldToView((double)dependencyPropertyChangedEventArgs.NewValue, indicatorLineControl.InternalReferenceAngleRad);
                UpdateDrawings(indicatorLineControl);
            }
        }

        /// <summary>
        /// Clamps the actual and suggested angles to the world limits however they are set, also
        /// through binding, and again whenever the limits change.
        /// </summary>
        static private object CoerceAngle(DependencyObject dependencyObject, object value)
        {
            var indicatorLineControl = (IndicatorLineControl)dependencyObject;
            // WPF hands the coerce callback the base value, so a limit change followed by
            // CoerceValue clamps the value that was originally set, not the previously clamped
            // one.
            return indicatorLineControl.CheckForLimits((double)value, indicatorLineControl.MinimumAngleRad, indicatorLineControl.MaximumAngleRad);
        }

        static public bool IsInsideLimits(double angle, double minimumRad,double maximumRad)
        {
            // The angle is first folded into −π..π. When the minimum is not below the maximum, the
            // range is treated as wrapping past ±π and the maximum is moved up one turn. Example:
            // min 3π/4 and max −3π/4 make max 5π/4. An angle of −π is then lifted to π and is
            // inside, while 0 becomes 2π and is outside. Equal limits give a range of a full turn,
            // so every angle passes.
            angle = AdjustForAngleMode(angle);

            if (minimumRad >= maximumRad)
            {
                if (maximumRad < 0 || minimumRad >= 0) 
                {
                    maximumRad += Math.PI * 2;
                }

                if (angle < minimumRad)
                {
                    angle += Math.PI * 2;
                }
            }

            // This lifts angles below the minimum by whole turns so they are compared on the same
            // turn as the range.
            while (angle < minimumRad) 
            {
                angle += Math.PI * 2;
            }

            // Both limits are inclusive.
            return (angle >= minimumRad) && (angle <= maximumRad);
        }

        private double CheckForLimits(double value,double min,double max)
        {
            // An inside value is returned folded into −π..π. An outside value is replaced by
            // whichever limit is nearer around the circle. Example: limits −π/2..π/2 and value 3.0
            // give differences of about 1.71 to min and −1.43 to max, so max is returned. A value
            // of −3.0 gives 1.43 to min and −1.71 to max, so min is returned. A tie goes to the
            // minimum because the comparison is strict.
            var val = AdjustForAngleMode(value);
            if (!IsInsideLimits(val, min, max))
            {
                var angle1 = AngleDifference( value,min);
                var angle2 = AngleDifference( value, max);
                val =  Math.Abs(angle2) < Math.Abs(angle1) ? max : min;
            }
            return (val);
        }
        
        //angle1=359,angle2=2 => 3 , angle1=2,angle2=359=> -3
        private double AngleDifference(double firstAngle, double secondAngle)
        {
           // The difference is folded into −π..π by whole turns, so its sign tells the shorter way
           // round and its absolute value the shortest distance.
           var res= secondAngle - firstAngle;

           for (; res < -Math.PI; res += Math.PI * 2) { }
           for (; res > Math.PI; res -= Math.PI * 2) { }

           return (res);
        }

        public double ActualAngleRad
        {
            get { return (double)GetValue(ActualAngleRadProperty); }
            set { SetValue(ActualAngleRadProperty, CheckForLimits(value,MinimumAngleRad,MaximumAngleRad)); }
        }

        public static readonly DependencyProperty ActualAngleRadProperty = DependencyProperty.Register("ActualAngleRad", typeof(double), typeof(IndicatorLineControl), new PropertyMetadata(0.0, ActualAngleChanged, CoerceAngle));
        
        #endregion

        #region ReferenceAngleRad

        static private void ReferanceAngleRadChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            if (dependencyObject is IndicatorLineControl indicatorLineControl)
            {
                // Example: ReferenceAngleRad π/2 gives an internal reference of 0, so world 0 is
                // drawn pointing right instead of up. Every world angle w appears at screen
                // bearing w + ReferenceAngleRad.
                indicatorLineControl.InternalReferenceAngleRad = AdjustForAngleMode((Math.PI / 2) - (double)dependencyPropertyChangedEventArgs.NewValue);

                // Every internal angle depends on the reference, so all of them are recomputed.
                // Without this, lines and marks would stay at positions from the old reference.
                indicatorLineControl.InternalActualAngleRad = ConvertWorldToView(indicatorLineControl.ActualAngleRad, indicatorLineControl.InternalReferenceAngleRad);
                indicatorLineControl.InternalMinimumAngleRad = ConvertWorldToView(indicatorLineControl.MinimumAngleRad, indicatorLineControl.InternalReferenceAngleRad);
                indicatorLineControl.InternalMaximumAngleRad = ConvertWorldToView(indicatorLineControl.MaximumAngleRad, indicatorLineControl.InternalReferenceAngleRad);
                indicatorLineControl.InternalSuggestedAngleRad = ConvertWorldToView(indicatorLineControl.SuggestedAngleRad, indicatorLineControl.InternalReferenceAngleRad);
                indicatorLineControl.InternalMinimumAutoSearchAngleRad = ConvertWorldToView(indicatorLineControl.MinimumAutoSearchAngleRad, indicatorLineControl.InternalReferenceAngleRad);
                indicatorLineControl.InternalMaximumAutoSearchAngleRad = ConvertWorldToView(indicatorLineControl.MaximumAutoSearchAngleRad, indicatorLineControl.InternalReferenceAngleRad);

                UpdateDrawings(indicatorLineControl);
            }
        }

        public double ReferenceAngleRad
        {
            get { return (double)GetValue(ReferenceAngleRadProperty); }
            set { SetValue(ReferenceAngleRadProperty, value); }
        }

        public static readonly DependencyProperty ReferenceAngleRadProperty = DependencyProperty.Register("ReferenceAngleRad", typeof(double), typeof(IndicatorLineControl), new PropertyMetadata(0.0, ReferanceAngleRadChanged));

        #endregion

        #region SuggestedAngleRad

        static private void SuggestedAngleChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            if (dependencyObject is IndicatorLineControl indicatorLineControl)
            {
                indicatorLineControl.InternalSuggestedAngleRad = ConvertWorldToView((double)dependencyPropertyChangedEventArgs.NewValue, indicatorLineControl.InternalReferenceAngleRad);
                UpdateDrawings(indicatorLineControl);
            }
        }

        public double SuggestedAngleRad
        {
            get { return (double)GetValue(SuggestedAngleRadProperty); }
            set { SetValue(SuggestedAngleRadProperty, CheckForLimits(value,MinimumAngleRad,MaximumAngleRad)); }
        }

        public static readonly DependencyProperty SuggestedAngleRadProperty = DependencyProperty.Register("SuggestedAngleRad", typeof(double), typeof(IndicatorLineControl), new PropertyMetadata(0.0, SuggestedAngleChanged, CoerceAngle));

        #endregion

        #region Length

        static private void LengthChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            UpdateDrawings(dependencyObject as IndicatorLineControl);
        }

        public double Length
        {
            get { return (double)GetValue(LengthProperty); }
            set { SetValue(LengthProperty, value); }
        }

        public static readonly DependencyProperty LengthProperty = DependencyProperty.Register("Length", typeof (double), typeof (IndicatorLineControl), new PropertyMetadata(0.0, LengthChanged));

        #endregion

        #region IsDraggable

        public bool IsDraggable
        {
            get { return (bool)GetValue(IsDraggableProperty); }
            set { SetValue(IsDraggableProperty, value); }
        }

        public static readonly DependencyProperty IsDraggableProperty = DependencyProperty.Register("IsDraggable", typeof(bool), typeof(IndicatorLineControl), new PropertyMetadata(false));

        #endregion

        #region FlipHorizontal

        private static void HandleFlipHorizontalPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is IndicatorLineControl)
                UpdateDrawings(d as IndicatorLineControl);
        }

        public bool FlipHorizontal
        {
            get { return (bool)GetValue(FlipHorizontalProperty); }
            set { SetValue(FlipHorizontalProperty, value); }
        }

        public static readonly DependencyProperty FlipHorizontalProperty = DependencyProperty.Register("FlipHorizontal", typeof(bool), typeof(IndicatorLineControl), new PropertyMetadata(false, HandleFlipHorizontalPropertyChanged));

        #endregion

        #region SuggestedLineVisibility

        static private void VisibilityChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            UpdateDrawings(dependencyObject as IndicatorLineControl);
        }

        public Visibility SuggestedLineVisibility
        {
            get { return (Visibility)GetValue(SuggestedLineVisibilityProperty); }
            set { SetValue(SuggestedLineVisibilityProperty, value); }
        }

        public static readonly DependencyProperty SuggestedLineVisibilityProperty = DependencyProperty.Register("SuggestedLineVisibility", typeof(Visibility), typeof(IndicatorLineControl), new PropertyMetadata(Visibility.Visible, VisibilityChanged));

        #endregion

        #region AutoSearchVisibility

        public Visibility AutoSearchVisibility
        {
            get { return (Visibility)GetValue(AutoSearchVisibilityProperty); }
            set { SetValue(AutoSearchVisibilityProperty, value); }
        }

        public static readonly DependencyProperty AutoSearchVisibilityProperty = DependencyProperty.Register("AutoSearchVisibility", typeof(Visibility), typeof(IndicatorLineControl), new PropertyMetadata(Visibility.Visible, VisibilityChanged));

        #endregion

        #region MinimumAngleRad

        static private void MinimumAngleRadChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            if (dependencyObject is IndicatorLineControl indicatorLineControl)
            {
                // After the limit moves, both angles are coerced again so they stay inside the new
                // range, and the redraw happens last so it sees the clamped values.
                indicatorLineControl.InternalMinimumAngleRad = ConvertWorldToView((double)dependencyPropertyChangedEventArgs.NewValue, indicatorLineControl.InternalReferenceAngleRad);
                indicatorLineControl.CoerceValue(ActualAngleRadProperty);
                indicatorLineControl.CoerceValue(SuggestedAngleRadProperty);
                UpdateDrawings(indicatorLineControl);
            }
        }

        public double MinimumAngleRad
        {
            get { return (double)GetValue(MinimumAngleRadProperty); }
            set { SetValue(MinimumAngleRadProperty, value); }
        }

        public static readonly DependencyProperty MinimumAngleRadProperty = DependencyProperty.Register("MinimumAngleRad", typeof(double), typeof(IndicatorLineControl), new PropertyMetadata(0.0, MinimumAngleRadChanged));

        #endregion

        #region MaximumAngleRad

        static private void MaximumAngleRadChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            if (dependencyObject is IndicatorLineControl indicatorLineControl)
            {
                indicatorLineControl.InternalMaximumAngleRad = ConvertWorldToView((double)dependencyPropertyChangedEventArgs.NewValue, indicatorLineControl.InternalReferenceAngleRad);
                indicatorLineControl.CoerceValue(ActualAngleRadProperty);
                indicatorLineControl.CoerceValue(SuggestedAngleRadProperty);
                UpdateDrawings(indicatorLineControl);
            }
        }

        public double MaximumAngleRad
        {
            get { return (double)GetValue(MaximumAngleRadProperty); }
            set { SetValue(MaximumAngleRadProperty, value); }
        }

        public static readonly DependencyProperty MaximumAngleRadProperty = DependencyProperty.Register("MaximumAngleRad", typeof(double), typeof(IndicatorLineControl), new PropertyMetadata(0.0, MaximumAngleRadChanged));

        #endregion

        #region MinimumAutoSearchAngleRad

        static private void MinimumAutoSearchAngleRadChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            if (dependencyObject is IndicatorLineControl indicatorLineControl)
            {
                // Auto-search angles are converted but not clamped to the angle limits.
                indicatorLineControl.InternalMinimumAutoSearchAngleRad = ConvertWorldToView((double)dependencyPropertyChangedEventArgs.NewValue, indicatorLineControl.InternalReferenceAngleRad);
                UpdateDrawings(indicatorLineControl);
            }
        }

        static void UpdateAutoSearchMark(UIElement uiElement, Point origo, double length, double angleRad)
        {
            // The mark's top-left corner is placed on a circle of radius length around origo, so
            // the mark is not centred on that point. Y grows downward, so a positive angle is
            // below origo.
            Canvas.SetTop(uiElement, origo.Y + length * Math.Sin(angleRad));
            Canvas.SetLeft(uiElement, origo.X + length * Math.Cos(angleRad));
        }

        public double MinimumAutoSearchAngleRad
        {
            get { return (double)GetValue(MinimumAutoSearchAngleRadProperty); }
            set { SetValue(MinimumAutoSearchAngleRadProperty, value); }
        }

        public static readonly DependencyProperty MinimumAutoSearchAngleRadProperty = DependencyProperty.Register("MinimumAutoSearchAngleRad", typeof(double), typeof(IndicatorLineControl), new PropertyMetadata(0.0, MinimumAutoSearchAngleRadChanged));

        #endregion

        #region MaximumAutoSearchAngleRad

        static private void MaximumAutoSearchAngleRadChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            if (dependencyObject is IndicatorLineControl indicatorLineControl)
            {
                indicatorLineControl.InternalMaximumAutoSearchAngleRad = ConvertWorldToView((double)dependencyPropertyChangedEventArgs.NewValue, indicatorLineControl.InternalReferenceAngleRad);
                UpdateDrawings(indicatorLineControl);
            }
        }

        public double MaximumAutoSearchAngleRad
        {
            get { return (double)GetValue(MaximumAutoSearchAngleRadProperty); }
            set { SetValue(MaximumAutoSearchAngleRadProperty, value); }
        }

        public static readonly DependencyProperty MaximumAutoSearchAngleRadProperty = DependencyProperty.Register("MaximumAutoSearchAngleRad", typeof(double), typeof(IndicatorLineControl), new PropertyMetadata(0.0, MaximumAutoSearchAngleRadChanged));

        #endregion

        #region ActualAngleStyle
        public Style ActualAngleStyle
        {
            get { return (Style)GetValue(ActualAngleStyleProperty); }
            set { SetValue(ActualAngleStyleProperty, value); }
        }

        public static readonly DependencyProperty ActualAngleStyleProperty = DependencyProperty.Register("ActualAngleStyle", typeof(Style), typeof(IndicatorLineControl), new PropertyMetadata(null));
    
#endregion

        #region SuggestedAngleStyle
        public Style SuggestedAngleStyle
        {
            get { return (Style)GetValue(SuggestedAngleStyleProperty); }
            set { SetValue(SuggestedAngleStyleProperty, value); }
        }
        public static readonly DependencyProperty SuggestedAngleStyleProperty = DependencyProperty.Register("SuggestedAngleStyle", typeof(Style), typeof(IndicatorLineControl), new PropertyMetadata(null));

        #endregion

        #region Cursors

        /// <summary>
        /// The table gives sector borders in screen radians, one sixteenth-turn either side of each
        /// eighth-turn direction: −π/8, π/8, 3π/8, 5π/8, 7π/8, then −7π/8, −5π/8, −3π/8, −π/8.
        /// FindMouseCursor picks a cursor by the sector the line angle falls in.
        /// </summary>
        private static readonly double[] AnglesForCursorChange = {
            -Angle22Rad,
            Angle45Rad / 2,
            Angle45Rad + Angle45Rad / 2,
            2 * Angle45Rad + Angle45Rad / 2,
            3 * Angle45Rad + Angle45Rad / 2,
            -(3 * Angle45Rad + Angle45Rad / 2),
            -(2 * Angle45Rad + Angle45Rad / 2),
            -(Angle45Rad + Angle45Rad / 2),
            -(Angle45Rad / 2)
        };

        /// <summary>
        /// Angle45Rad is an eighth turn and Angle22Rad a sixteenth turn. The table above is built
        /// from them.
        /// </summary>
        private const double Angle45Rad = Math.PI / 4;
        private const double Angle22Rad = Math.PI / 8;
        private const double Angle67Rad = Math.PI * 3 / 8;
        private const double Angle112Rad = Math.PI * 5 / 8;
        private const double Angle157Rad = Math.PI * 7 / 8;

        #endregion

        #endregion DependencyProperties

        #region Line Calculations
        
        private static void UpdateDrawings(IndicatorLineControl indicatorLineControl)
        {
            if (indicatorLineControl != null)
            {
                // Actual 
                switch (indicatorLineControl.MoveMode)
                {
                    case MoveModes.Angle:
                        // Angle mode compares screen angles with screen limits. An angle outside
                        // the limits leaves the line where it was last drawn instead of hiding it.
                        if (IsInsideLimits(indicatorLineControl.InternalActualAngleRad, indicatorLineControl.InternalMinimumAngleRad, indicatorLineControl.InternalMaximumAngleRad))
                        {
                            UpdateLine(indicatorLineControl, indicatorLineControl.ActucalIndicatorLine, indicatorLineControl.InternalActualAngleRad);
                        }
                        break;
                    case MoveModes.Parallel:
                        // Parallel mode checks the world angle against the world limits, because
                        // the horizontal position is computed from world values.
                        if (IsInsideLimits(indicatorLineControl.ActualAngleRad, indicatorLineControl.MinimumAngleRad, indicatorLineControl.MaximumAngleRad))
                        {
                            UpdateParallelLine(indicatorLineControl, indicatorLineControl.ActucalIndicatorLine, indicatorLineControl.ActualAngleRad);
                        }
                        break;
                }

                // Suggested
                if (indicatorLineControl.SuggestedLineVisibility == Visibility.Visible)
                {
                    switch (indicatorLineControl.MoveMode)
                    {
                        case MoveModes.Angle:
                            if (IsInsideLimits(indicatorLineControl.InternalSuggestedAngleRad, indicatorLineControl.InternalMinimumAngleRad, indicatorLineControl.InternalMaximumAngleRad))
                            {
                                UpdateLine(indicatorLineControl, indicatorLineControl.SuggestedIndicatorLine, indicatorLineControl.InternalSuggestedAngleRad);
                            }
                            break;
                        case MoveModes.Parallel:
                            if (IsInsideLimits(indicatorLineControl.SuggestedAngleRad, indicatorLineControl.MinimumAngleRad, indicatorLineControl.MaximumAngleRad))
                            {
                                UpdateParallelLine(indicatorLineControl, indicatorLineControl.SuggestedIndicatorLine, indicatorLineControl.SuggestedAngleRad);
                            }
                            break;
                    }
                }

                //AutoSearch marks
                if (indicatorLineControl.AutoSearchVisibility == Visibility.Visible)
                {
                    // When flipped, π − angle mirrors the mark about the vertical through origo:
                    // cosine changes sign and sine stays. This matches how UpdateLine mirrors the
                    // lines.
                    UpdateAutoSearchMark(indicatorLineControl.MinimumAutoSearchMark, indicatorLineControl.Origo, indicatorLineControl.Length, indicatorLineControl.FlipHorizontal ? Math.PI - indicatorLineControl.InternalMinimumAutoSearchAngleRad : indicatorLineControl.InternalMinimumAutoSearchAngleRad);
                    UpdateAutoSearchMark(indicatorLineControl.MaximumAutoSearchMark, indicatorLineControl.Origo, indicatorLineControl.Length, indicatorLineControl.FlipHorizontal ? Math.PI - indicatorLineControl.InternalMaximumAutoSearchAngleRad : indicatorLineControl.InternalMaximumAutoSearchAngleRad);
                }
            }
        }

        private static void UpdateLine(IndicatorLineControl indicatorLineControl, Line indicatorLine, double angleRad)
        {
            if (indicatorLineControl != null)
            {
                // The line starts at Origo and ends Length units away along angleRad. Example:
                // angle −π/2 with Origo (0,0) and Length 100 gives an end point of (0,−100),
                // straight up, because screen Y grows downward.
                indicatorLine.X1 = indicatorLineControl.Origo.X;
                indicatorLine.Y1 = indicatorLineControl.Origo.Y;

                if (indicatorLineControl.FlipHorizontal == false)
                {
                    indicatorLine.X2 = indicatorLineControl.Origo.X + (indicatorLineControl.Length * Math.Cos(angleRad));
                }
                else
                {
                    // Flipping negates only the X offset, which mirrors the line left to right.
                    indicatorLine.X2 = indicatorLineControl.Origo.X - (indicatorLineControl.Length * Math.Cos(angleRad));
                }

                indicatorLine.Y2 = indicatorLineControl.Origo.Y + (indicatorLineControl.Length * Math.Sin(angleRad));
            }
        }

        private static void UpdateParallelLine(IndicatorLineControl indicatorLineControl, Line indicatorLine, double angleRad)
        {
            if (indicatorLineControl != null)
            {
                // The angle is shifted by the reference and measured from the minimum, then taken
                // as a fraction of the allowed span. Example: limits −π/2..π/2, reference 0 and
                // angle 0 give a delta of π/2 over a span of π, which places the line at half the
                // control width.
                var calculatedDelta = CalculateDeltaRad(indicatorLineControl.MinimumAngleRad, AdjustForAngleMode( angleRad +  indicatorLineControl.ReferenceAngleRad));
                var deltaAllowed = CalculateDeltaRad(indicatorLineControl.MinimumAngleRad, indicatorLineControl.MaximumAngleRad);
                var controlWidth = indicatorLineControl.ControlWidth();
                var controlHeight = 0.0;

                // An explicit Height wins. Otherwise the laid-out ActualHeight is used, since
                // Height is NaN when left automatic. Without either, the line is not moved.
                if (!double.IsNaN(indicatorLineControl.Height) && (indicatorLineControl.Height > 0.0))
                {
                    controlHeight = indicatorLineControl.Height;
                }
                else if (!double.IsNaN(indicatorLineControl.ActualHeight) && (indicatorLineControl.ActualHeight > 0.0))
                {
                    controlHeight = indicatorLineControl.ActualHeight;
                }

                // The line is only positioned once the control has a size and the span exceeds
                // 0.01 rad, which avoids dividing by a zero or near-zero span.
                if ((controlWidth > 0.0) && (controlHeight > 0.0) && (deltaAllowed > 0.01))
                {
                    indicatorLine.X1 = (calculatedDelta / deltaAllowed) * controlWidth;
                    // The line runs from the bottom to the top edge, so a parallel indicator is
                    // always vertical and full height.
                    indicatorLine.Y1 = controlHeight;
                    indicatorLine.X2 = indicatorLine.X1;
                    indicatorLine.Y2 = 0.0;
                }
            }
        }
        
        private HitTestResultBehavior HitTestResultHandler(HitTestResult result)
        {
            if (result.VisualHit is Line line)
            {
                // Only the line that is currently draggable counts: the one tagged "Suggested"
                // while the suggested line is visible, and otherwise the one tagged "Actual".
                // Other visuals let the hit test continue.
                if (SuggestedLineVisibility == Visibility.Visible && Convert.ToString(line.Tag) == "Suggested")
                {
                    _hitResultLine = result.VisualHit as Line;
                }
                else if (SuggestedLineVisibility != Visibility.Visible && Convert.ToString(line.Tag) == "Actual")
                {
                    _hitResultLine = result.VisualHit as Line;
                }
                else
                {
                    return HitTestResultBehavior.Continue;
                }
            }
            else
            {
                return HitTestResultBehavior.Continue;
            }

            // Stop ends the hit test at the first matching line, leaving it in _hitResultLine.
            return HitTestResultBehavior.Stop;
        }

        private void UIElement_OnMouseDown(object sender,MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                // Only the left button starts a drag, and only if the preceding hover found the
                // line.
                StartDragging();
            }
        }

        void StartDragging()
        {
            if (IsDraggable==false)
            {
                return;
            }

            if (_hitResultLine != null)
            {
                IsLineDragging = true;
                // Mouse.OverrideCursor applies across the whole application until it is set back
                // to null.
                Mouse.OverrideCursor = OurCursors.Hand;
            }
        }

        private void UIElement_OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            StopDragging();
        }

        void StopDragging()
        {
            if (IsDraggable == false)
            {
                return;
            }

            if (IsLineDragging)
            {
                IsLineDragging = false;
                // Clearing the override hands cursor control back to the elements under the
                // pointer.
                Mouse.OverrideCursor = null;
            }
        }

        private void UIElement_OnMouseMove(object sender, MouseEventArgs e)
        {
            // The position is taken relative to the element that raised the event, which should
            // share the coordinate space of Origo and the lines.
            e.Handled = MousePointMove(e.GetPosition((IInputElement)sender));
            IsMouseHandeled = e.Handled;
        }

        bool MousePointMove(Point pt)
        {
            if (IsDraggable == false)
            {
                return false;
            }

            var res = false;

            // The result stays false during a drag. It is true only when a hover hit test finds
            // the active line.
            if (IsLineDragging)
            {
                // The hand cursor is reapplied on each move while dragging, in case the override
                // was changed in between.
                Mouse.OverrideCursor = OurCursors.Hand;

                if (SuggestedLineVisibility == Visibility.Visible) // Suggested line it is
                {
                    var siAngleRad = SuggestedAngleRad;
                    // The screen angle is stored first. Assigning the world property then clamps
                    // it, and the screen angle is recomputed from the clamped value, also when the
                    // clamped value is unchanged and no change callback runs.
                    InternalSuggestedAngleRad = MoveLine(pt, InternalSuggestedAngleRad, ref siAngleRad);
                    SuggestedAngleRad = siAngleRad;
                    InternalSuggestedAngleRad = ConvertWorldToView(SuggestedAngleRad, InternalReferenceAngleRad);
                }
                else // No Suggested line, so actual line it is
                {
                    var aiAngleRad = ActualAngleRad;
                    InternalActualAngleRad = MoveLine(pt, InternalActualAngleRad, ref aiAngleRad);
                    // These are the same steps as for the suggested line above: assign the clamped
                    // world angle, then derive the screen angle from it.
                    ActualAngleRad = aiAngleRad;
                    InternalActualAngleRad = ConvertWorldToView(ActualAngleRad, InternalReferenceAngleRad);
                }
            }
            else // Are we hitting the line? Only if line is visible
            {
                // A circle of radius 3 around the pointer gives a small tolerance, so a thin line
                // can be grabbed without an exact hit.
                var ellipseGeometry = new EllipseGeometry(pt, 3, 3);
                // The previous hit is cleared first, so a mouse press after the pointer leaves the
                // line cannot start a drag.
                _hitResultLine = null;

                var line = SuggestedLineVisibility == Visibility.Visible ? SuggestedIndicatorLine : ActucalIndicatorLine;
                // Only the active line is tested: the suggested line when visible, otherwise the
                // actual one. The handler filters again by tag.
                VisualTreeHelper.HitTest(line, null, HitTestResultHandler, new GeometryHitTestParameters(ellipseGeometry));

                if (_hitResultLine != null)
                {
                    // In Angle mode the cursor comes from the line's screen angle. In Parallel
                    // mode the line can only slide sideways, so a horizontal resize cursor is
                    // used.
                    Mouse.OverrideCursor = MoveMode == MoveModes.Angle ? FindMouseCursor(SuggestedLineVisibility == Visibility.Visible ? InternalSuggestedAngleRad : InternalActualAngleRad, FlipHorizontal) : OurCursors.ResizeHorizontally;

                    res = true;
                }
                else
                {
                    Mouse.OverrideCursor = null;
                }
            }

            return res;
        }

        private double MoveLine(Point pt, double internalAngleRad, ref double angleRad)
        {
            // Check what moveMode we are using
            switch (MoveMode)
            {
                case MoveModes.Angle:
                    // The new screen angle points from Origo to the pointer, and the world angle
                    // is derived from it through the reference.
                    internalAngleRad = LineToAngle(Origo, pt, FlipHorizontal);
                    angleRad = ConvertViewToWorld(internalAngleRad, InternalReferenceAngleRad);
                    break;
                case MoveModes.Parallel:
                    var deltaAllowed = CalculateDeltaRad(MinimumAngleRad, MaximumAngleRad);
                    // This inverts UpdateParallelLine. The pointer X as a fraction of the width is
                    // scaled into the span, added to the minimum, and then the reference is
                    // removed. Example: width 200, X 50, limits −π/2..π/2 and reference 0 give
                    // −π/2 + π/4 = −π/4.
                    angleRad = AdjustForAngleMode( MinimumAngleRad + (pt.X / ControlWidth() * deltaAllowed)-ReferenceAngleRad);
                    break;
            }

            // In Parallel mode the incoming screen angle is returned unchanged. The caller
            // recomputes it from the clamped world angle anyway.
            return internalAngleRad;
        }
        
        private double ControlWidth()
        {
            // Width is NaN when left automatic, so the laid-out ActualWidth is the fallback. The
            // result is 0 when neither is available.
            if (!double.IsNaN(Width) && (Width > 0.0))
            {
                return Width;
            }
            else if (!double.IsNaN(ActualWidth) && (ActualWidth > 0.0))
            {
                return ActualWidth;
            }

            return 0.0;
        }

        #endregion

        #region Angle & Limit Calculations
        
        public static double CalculateDeltaRad(double minimumAngleRad, double maximumAngleRad)
        {
            // A maximum below the minimum is taken to wrap, so it is moved up one turn. Example:
            // min 3π/4 and max −3π/4 give a span of π/2. Equal limits give 0, unlike
            // IsInsideLimits, which treats them as a full turn.
            if (maximumAngleRad < minimumAngleRad)
            {
                maximumAngleRad = maximumAngleRad + (2 * Math.PI);
            }

            return Math.Abs(maximumAngleRad - minimumAngleRad);
        }

        public static double ConvertWorldToView(double worldAngle, double referenceAngle = (Math.PI / 2))
        {
            // C# % keeps the sign of the dividend, so a negative remainder is lifted by one turn.
            // This places the angle in 0..2π before the reference is subtracted.
            var viewAngle = worldAngle % (2 * Math.PI);

            if (viewAngle < 0)
            {
                viewAngle = viewAngle + (2 * Math.PI);
            }

            // Example: world π with the default reference π/2 gives π/2, which points down. World
            // −π/2 first becomes 3π/2, then π, which points left.
            viewAngle = -(referenceAngle - viewAngle);

            if (viewAngle > Math.PI)
            {
                viewAngle -= 2 * Math.PI;
            }

            return viewAngle;
        }
       
        // ReferenceAngle,this is where view north is
        public static double ConvertViewToWorld(double viewAngle, double referenceAngle = (Math.PI / 2))
        {
            // Adding back the reference undoes ConvertWorldToView up to whole turns, and the
            // result is folded into −π..π.
            var worldAngle = referenceAngle + viewAngle;
            return AdjustForAngleMode(worldAngle);
        }
        
        public static double LineToAngle(Point pt1, Point pt2, bool flipHorizontal)
        {
            var deltaX = pt2.X - pt1.X;
            if (flipHorizontal == true)
            {
                // Negating the X difference mirrors the measured angle to match a flipped drawing,
                // so angles round-trip through UpdateLine.
                deltaX = -deltaX;
            }

            // Atan2 with screen Y growing downward gives angles that increase clockwise on screen,
            // in −π..π.
            return Math.Atan2((pt2.Y - pt1.Y), deltaX);
        }
        
        public static double AdjustForAngleMode(double angle)
        {
            // The loops step by whole turns until the angle is in −π..π. Example: 3π/2 becomes
            // −π/2. The number of steps grows with the size of the input.
            for (; angle > Math.PI; angle -= 2 * Math.PI) { }
            for (; angle < -Math.PI; angle += 2 * Math.PI) { }

            return angle;
        }

        public static Cursor FindMouseCursor(double angle, bool flipHorizontal)
        {
            Cursor res = OurCursors.Arrow;
            // A line near 0 is horizontal, so it gets a vertical resize cursor, across the line. A
            // line near ±π/2 is vertical and gets a horizontal one, and the diagonal sectors get
            // the diagonal cursors. The range from 7π/8 up to π and from −π down to −7π/8 is
            // joined with "or" because it straddles ±π. Arrow stays only when no range matches.
            if ((angle >= AnglesForCursorChange[0]) && (angle < AnglesForCursorChange[1]))
            {
                res = OurCursors.ResizeVertically;
            }
            else if ((angle >= AnglesForCursorChange[1]) && (angle < AnglesForCursorChange[2]))
            {
                res = OurCursors.ResizeNESW;
            }
            else if ((angle >= AnglesForCursorChange[2]) && (angle < AnglesForCursorChange[3]))
            {
                res = OurCursors.ResizeHorizontally;
            }
            else if ((angle >= AnglesForCursorChange[3]) && (angle < AnglesForCursorChange[4]))
            {
                res = OurCursors.ResizeNWSE;
            }
            else if ((angle >= AnglesForCursorChange[4]) || (angle < AnglesForCursorChange[5]))
            {
                res = OurCursors.ResizeVertically;
            }
            else if ((angle >= AnglesForCursorChange[5]) && (angle < AnglesForCursorChange[6]))
            {
                res = OurCursors.ResizeNESW;
            }
            else if ((angle >= AnglesForCursorChange[6]) && (angle < AnglesForCursorChange[7]))
            {
                res = OurCursors.ResizeHorizontally;
            }
            else if ((angle >= AnglesForCursorChange[7]) && (angle < AnglesForCursorChange[8]))
            {
                res = OurCursors.ResizeNWSE;
            }

            // The angle tested is the unflipped screen angle, so on a mirrored drawing the two
            // diagonal cursors are swapped to follow the line.
            if (flipHorizontal == true)
            {
                if (res == OurCursors.ResizeNESW)
                {
                    res = OurCursors.ResizeNWSE;
                }
                else if (res == OurCursors.ResizeNWSE)
                {
                    res = OurCursors.ResizeNESW;
                }
            }

            return res;
        }

        public static double ToDegrees(double radians)
        {
            // Example: π/2 gives 90.
            return (radians * (180 / Math.PI));
        }

        #endregion
    }
}
