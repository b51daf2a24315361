/*
 * Draws a hull unit as a symbol that moves up and down by a percentage, showing a fixed ellipse
 * when at rest and a rotated polygon while moving. Setting Position (Up, Middle, Down) maps it to
 * a percentage and writes PositionInPercent. A change of PositionInPercent picks the moving
 * direction by comparing new and old values, moves both symbols and marks Position as Undefined.
 * Alarm chooses between two resource brushes, and while Blink is true a 500 ms timer alternates
 * between that brush and the background brush. The timer is created in the constructor, disposed
 * on Unloaded and recreated on Loaded.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;

using System.Threading;


namespace Lornevia.CommonControls
{
    /// <summary>
    /// Interaction logic for HullUnit.xaml
    /// </summary>
    public partial class HullUnit : UserControl
    {
        /// <summary>
        /// Vertical offset of both symbols, 0 for Up and 100 for Down. Its change callback also
        /// works out the moving direction from the old and new values.
        /// </summary>
        public static readonly DependencyProperty PositionInPercentProperty = DependencyProperty.Register(
            "PositionInPercent", 
            typeof(int),
            typeof(HullUnit), 
            new PropertyMetadata(0, OnPositionInPercentChanged));

        public static readonly DependencyProperty BlinkProperty = DependencyProperty.Register(
            "Blink",
            typeof(bool),
            typeof(HullUnit),
            new PropertyMetadata(false, OnBlinkChanged));

        /// <summary>
        /// Percentage that SetPosition uses for HullUnitPosition.Middle, 50 by default.
        /// </summary>
        public static readonly DependencyProperty MiddlePositionInPercentProperty = DependencyProperty.Register(
            "MiddlePositionInPercent",
            typeof(int),
            typeof(HullUnit),
            new PropertyMetadata(50, OnMiddlePositionChanged));

        /// <summary>
        /// Thread-pool timer that drives the blink. It is null between Unloaded and the next
        /// Loaded.
        /// </summary>
        private Timer _timer;

        public HullUnit()
        {
            InitializeComponent();

            FixedSymbol.Visibility = Visibility.Visible;
            MovingSymbol.Visibility = Visibility.Hidden;

            // Start a timer to blink the control when needed
            var timerCallback = new TimerCallback(OnTimer);
            // Due time 0 and period 500 ms, so the first tick comes at once and a full on/off
            // cycle takes one second. This instance is passed as the callback state.
            _timer = new Timer(timerCallback, this, 0, 500);
            // The constructor's timer already exists on the first Loaded, so a new one is made
            // only after Unloaded has disposed it.
            Loaded += (s, e) => { if (_timer == null) _timer = new Timer(timerCallback, this, 0, 500); };
            Unloaded += (s, e) => { _timer?.Dispose(); _timer = null; };
        }

        private void OnTimer(object state)
        {
            var hullUnit = state as HullUnit;
            // Ticks arrive on a thread-pool thread, so the toggle is run synchronously on the
            // control's dispatcher, which owns the shapes and brushes.
            hullUnit?.Dispatcher.Invoke(hullUnit.ToggleBlink);
        }

        [SuppressMessage("ReSharper", "PossibleNullReferenceException")]
        public void SetBlink(bool blink)
        {
            // Only switching off needs work here. Clearing isColorOff and repainting the on colors
            // keeps the symbol from being left in the background color. Switching on is picked up
            // by the next timer tick.
            if (!blink)
            {
                isColorOff = false;
                SetOnColors();
            }
        }

        /// <summary>
        /// Blink phase: when true, the next tick paints the off colors.
        /// </summary>
        bool isColorOff = false;

        public void ToggleBlink()
        {
            if (Blink)
            {
                // Starting with isColorOff false, successive ticks paint on, off, on and so on,
                // 500 ms apart.
                if (isColorOff)
                {
                    SetOffColors();
                }
                else
                {
                    SetOnColors();
                }

                isColorOff = !isColorOff;
            }

        }

        private void SetOffColors()
        {
            // Off is shown by painting the polygon and the ellipse outline in the background
            // brush, so they blend in instead of being hidden.
            var backgroundColor = (Brush)FindResource("LevelOneBackgroundBrush");
            MovingSymbolPolygon.Stroke = backgroundColor;
            MovingSymbolPolygon.Fill = backgroundColor;
            FixedSymbolEllipse.Stroke = backgroundColor;

        }

        private void SetOnColors()
        {
            // The on color follows the current Alarm, so blinking during an alarm alternates
            // between the alarm brush and the background.
            var onColor = (Brush)FindResource(Alarm == AlarmState.On ? "BottomProfileLineColorWithAlarm" : "LevelOneValueColor");
            MovingSymbolPolygon.Stroke = onColor;
            MovingSymbolPolygon.Fill = onColor;
            FixedSymbolEllipse.Stroke = onColor;

        }


        public void SetPosition(HullUnitPosition position)
        {
            // Undefined leaves the percentage unused, because it means the symbol was placed by
            // PositionInPercent directly.
            var positionInPercent = 0;
            switch (position)
            {
                case HullUnitPosition.Up:
                    positionInPercent = 0;
                    break;
                case HullUnitPosition.Middle:
                    positionInPercent = MiddlePositionInPercent;
                    break;
                case HullUnitPosition.Down:
                    positionInPercent = 100;
                    break;
                case HullUnitPosition.Undefined:
                    break;
            }

            if (position != HullUnitPosition.Undefined)
            {
                // SetCurrentValue keeps any binding on PositionInPercent. When the value differs,
                // OnPositionInPercentChanged runs inside this call and shows the moving symbol;
                // e.g. Up to Down goes from 0 to 100, giving direction Down.
                SetCurrentValue(PositionInPercentProperty, positionInPercent);
                SetPositionInPercent(positionInPercent);
                // These lines run after that callback, so a jump to a named position ends with the
                // fixed symbol shown rather than the moving one.
                MovingSymbol.Visibility = Visibility.Hidden;
                FixedSymbol.Visibility = Visibility.Visible;
            }
        }


        public void SetPositionInPercent(int positionInPercent)
        {
            // The raw percentage is used as the Y offset with no scaling here.
            MovingSymbolPosition.Y = positionInPercent;
            FixedSymbolPosition.Y = positionInPercent;
        }

        public void SetMiddlePositionInPercent(int middlePositionInPercent)
        {

        }

        public void SetMovingDirection(MovingDirection movingDirection)
        {
            // Each of these methods shows exactly one of the two symbols and hides the other.
            MovingSymbol.Visibility = Visibility.Visible;
            FixedSymbol.Visibility = Visibility.Hidden;

            switch (movingDirection)
            {
                case MovingDirection.Up:
                    // Up turns the symbol 180 degrees from its Down orientation.
                    DirectionAngle.Angle = 180;
                    break;
                case MovingDirection.Down:
                    DirectionAngle.Angle = 0;
                    break;
            }

        }

        private void SetAlarm(AlarmState alarmState)
        {
            // Repaints at once with the same brushes SetOnColors picks, so an alarm change is
            // visible even when not blinking. The off phase of a blink still uses the background
            // brush.
            switch (alarmState)
            {
                case AlarmState.Off:
                    MovingSymbolPolygon.Stroke = (Brush)FindResource("LevelOneValueColor");
                    MovingSymbolPolygon.Fill = (Brush)FindResource("LevelOneValueColor");
                    FixedSymbolEllipse.Stroke = (Brush)FindResource("LevelOneValueColor");
                    break;
                case AlarmState.On:
                    MovingSymbolPolygon.Stroke = (Brush)FindResource("BottomProfileLineColorWithAlarm");
                    MovingSymbolPolygon.Fill = (Brush)FindResource("BottomProfileLineColorWithAlarm");
                    FixedSymbolEllipse.Stroke = (Brush)FindResource("BottomProfileLineColorWithAlarm");
                    break;
            }

        }
        
        public int PositionInPercent
        {
            get { return (int)GetValue(PositionInPercentProperty); }
            set { SetValue(PositionInPercentProperty, value); }
        }

        private static void OnPositionInPercentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d != null && d is HullUnit)
            {
                var hullUnit = d as HullUnit;
                // A larger percentage is lower on screen, since WPF Y grows downward; e.g. 30 to
                // 60 selects Down, and 60 to 30 selects Up.
                if ((int)e.NewValue > (int)e.OldValue)
                {
                    hullUnit.SetMovingDirection(MovingDirection.Down);
                }
                else if ((int)e.NewValue < (int)e.OldValue)
                {
                    hullUnit.SetMovingDirection(MovingDirection.Up);
                }

                hullUnit.SetPositionInPercent((int)e.NewValue);
                // Indicate we are no using the position value anymore
                hullUnit.SetCurrentValue(PositionProperty, HullUnitPosition.Undefined);
            }
        }

        private static void OnBlinkChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d != null && d is HullUnit)
            {
                var hullUnit = d as HullUnit;
                hullUnit.SetBlink((bool)e.NewValue);
            }
        }

        public bool Blink
        {
            get { return (bool)GetValue(BlinkProperty); }
            set { SetValue(BlinkProperty, value); }
        }

        private static void OnMiddlePositionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d != null && d is HullUnit)
            {
            }
        }

        public int MiddlePositionInPercent
        {
            get { return (int)GetValue(MiddlePositionInPercentProperty); }
            set { SetValue(MiddlePositionInPercentProperty, value); }
        }

        public enum MovingDirection
        {
            Up,
            Down
        }

        /// <summary>
        /// Undefined marks that the symbol is placed by PositionInPercent rather than by a named
        /// position, and SetPosition ignores it.
        /// </summary>
        public enum HullUnitPosition
        {
            Undefined,
            Up,
            Middle,
            Down,
        }

        public enum AlarmState
        {
            Off,
            On
        }

        public HullUnitPosition Position
        {
            get { return (HullUnitPosition)GetValue(PositionProperty); }
            set { SetValue(PositionProperty, value); }
        }

        /// <summary>
        /// Defaults to Up, which matches the PositionInPercent default of 0.
        /// </summary>
        public static DependencyProperty PositionProperty = DependencyProperty.Register(
            "Position",
            typeof(HullUnitPosition),
            typeof(HullUnit),
            new PropertyMetadata(HullUnitPosition.Up, OnPositionChanged));

        private static void OnPositionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d != null && d is HullUnit)
            {
                (d as HullUnit).SetPosition((HullUnitPosition)e.NewValue);
            }
        }

        public AlarmState Alarm
        {
            get { return (AlarmState)GetValue(AlarmProperty); }
            set { SetValue(AlarmProperty, value); }
        }

        /// <summary>
        /// Defaults to Off, which paints with the LevelOneValueColor brush.
        /// </summary>
        public static DependencyProperty AlarmProperty = DependencyProperty.Register(
            "Alarm",
            typeof(AlarmState),
            typeof(HullUnit),
            new PropertyMetadata(AlarmState.Off, OnAlarmChanged));

        private static void OnAlarmChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d != null && d is HullUnit)
            {
                (d as HullUnit).SetAlarm((AlarmState)e.NewValue);
            }
        }
    }
}
