namespace Lornevia.FormsAndControls.CommonWpfControls.Text
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Threading;

    using Lornevia.CommonAndInterfaces.ManagedInterfaces;
    using Lornevia.CommonAndInterfaces.Utility;

    /// <summary>
    /// View can be used to display a value in a TBK field in the TC
    /// </summary>
    /// <reference-ref refid="6a3cd167-622f-4e47-b301-24116a5c08a9" />
    public partial class ValueField
    {
        #region DependencyProperties
        #region BackgroundBrush

        /// <summary>
        /// Identifies the <see cref="BackgroundBrush" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty BackgroundBrushProperty = DependencyProperty.Register(
            "BackgroundBrush",
            typeof(Brush),
            typeof(ValueField),
            new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets the background brush of the field.
        /// </summary>
        public Brush BackgroundBrush
        {
            get
            {
                return (Brush)GetValue(ValueField.BackgroundBrushProperty);
            }

            set
            {
                SetValue(ValueField.BackgroundBrushProperty, value);
            }
        }

        #endregion BackgroundBrush

        #region ValueFieldState

        /// <summary>
        /// Identifies the <see cref="ValueFieldState" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty ValueFieldProperty = DependencyProperty.Register(
            "ValueFieldState",
            typeof(ValueFieldState),
            typeof(ValueField),
            new PropertyMetadata(ValueFieldState.NotMeasured, OnValueFieldStateChanged));

        /// <summary>
        /// Gets or sets the state of the field.
        /// </summary>
        public ValueFieldState ValueFieldState
        {
            get
            {
                return (ValueFieldState)GetValue(ValueField.ValueFieldProperty);
            }

            set
            {
                SetValue(ValueField.ValueFieldProperty, value);
            }
        }

        /// <summary>
        /// Defines the action to take if the <see cref="ValueFieldState" /> is changed.
        /// </summary>
        private static void OnValueFieldStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Change callbacks are registered only for ValueField, so the cast guard only matters
            // for unexpected callers.
            var valueFieldControl = d as ValueField;
            if (valueFieldControl != null)
            {
                // The label is disabled only in the Disabled state. Every other state leaves it
                // enabled.
                valueFieldControl.ValueFieldText.IsEnabled = valueFieldControl.ValueFieldState != ValueFieldState.Disabled;
                // The Resources indexer searches only this control's own resource dictionary
                // (including merged ones), not parent elements. A missing key gives null, and the
                // label is left with no brush.
                valueFieldControl.ValueFieldText.Background = valueFieldControl.Resources[ValidFieldStateBackgroundBrushes[valueFieldControl.ValueFieldState]] as Brush;
                // The state is used as a dictionary key, so every ValueFieldState member needs an
                // entry in both brush tables. Otherwise this line throws KeyNotFoundException.
                valueFieldControl.ValueFieldText.Foreground = valueFieldControl.Resources[ValidFieldStateForegroundBrushes[valueFieldControl.ValueFieldState]] as Brush;
            }
        }

        #endregion ValueFieldState

        #region ValueAvailability

        /// <summary>
        /// Identifies the <see cref="ValueAvailability" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty ValueAvailabilityProperty = DependencyProperty.Register(
            "ValueAvailability",
            typeof(ValueAvailability),
            typeof(ValueField),
            new PropertyMetadata(ValueAvailability.NotMeasured, OnValueAvailabilityChanged));

        /// <summary>
        /// Gets or sets whether the value is measured.
        /// </summary>
        public ValueAvailability ValueAvailability
        {
            get
            {
                return (ValueAvailability)GetValue(ValueField.ValueAvailabilityProperty);
            }

            set
            {
                SetValue(ValueField.ValueAvailabilityProperty, value);
            }
        }

        /// <summary>
        /// Defines the action to take if the <see cref="ValueAvailability" /> is changed.
        /// </summary>
        private static void OnValueAvailabilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var valueFieldControl = d as ValueField;
            if (valueFieldControl != null)
            {
                // Unavailability is shown only by dimming the label. Text, colours and state are
                // left as they are.
                switch (valueFieldControl.ValueAvailability)
                {
                    case ValueAvailability.NotMeasured: 
                        // Half opacity marks the shown value as stale or absent. The constructor
                        // sets the same opacity directly.
                        valueFieldControl.ValueFieldText.Opacity = 0.5;
                        break;
                    case ValueAvailability.Measured:
                        valueFieldControl.ValueFieldText.Opacity = 1;
                        break;
                }
            }
        }

        #endregion ValueAvailability

        #region TimeoutInSeconds

        /// <summary>
        /// Identifies the <see cref="TimeoutInSeconds" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty TimeoutInSecondsProperty = DependencyProperty.Register(
            "TimeoutInSeconds",
            typeof(int),
            typeof(ValueField),
            new PropertyMetadata(0));

        /// <summary>
        /// Gets or sets the timeout in seconds after which the value is regarded as not measured.
        /// </summary>
        public int TimeoutInSeconds
        {
            get
            {
                return (int)GetValue(ValueField.TimeoutInSecondsProperty);
            }

            set
            {
                SetValue(ValueField.TimeoutInSecondsProperty, value);
            }
        }

        #endregion TimeoutInSeconds

        #region Text

        /// <summary>
        /// Identifies the <see cref="Text" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            "Text",
            typeof(string),
            typeof(ValueField),
            new PropertyMetadata(null, OnTextChanged));

        /// <summary>
        /// Gets or sets the text displayed in the field.
        /// </summary>
        public string Text
        {
            get
            {
                return (string)GetValue(ValueField.TextProperty);
            }

            set
            {
                SetValue(ValueField.TextProperty, value);
            }
        }

        /// <summary>
        /// Defines the action to take if the <see cref="Text" /> is changed.
        /// </summary>
        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var valueFieldControl = d as ValueField;
            // Text is expected to be non-null, because the new value is dereferenced directly
            // below.
            if (valueFieldControl != null)
            {
                valueFieldControl.ValueFieldText.Content = e.NewValue.ToString();
                // Setting Text, including from SetValue, is what restarts the timeout. The
                // displayed reading and the timer are therefore renewed together.
                StartTimeout(valueFieldControl);
            }
        }
        #endregion Text

        #region Value

        /// <summary>
        /// Identifies the <see cref="Value" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value",
            typeof(double),
            typeof(ValueField),
            new PropertyMetadata(0.0, OnValueChanged, OnCoerceValueChanged));

        /// <summary>
        /// Gets or sets the value to display.
        /// </summary>
        public double Value
        {
            get
            {
                return (double)GetValue(ValueField.ValueProperty);
            }

            set
            {
                SetValue(ValueField.ValueProperty, value);
            }
        }

        /// <summary>
        /// Defines the action to take if the <see cref="Value" /> is needs coercion.
        /// </summary>
        private static object OnCoerceValueChanged(DependencyObject d, object basevalue)
        {
            // Coercion runs on every SetValue call, even when the new value equals the old one.
            // Change callbacks do not. Repeating an identical reading therefore still restarts the
            // timeout.
            var valueFieldControl = d as ValueField;

            // This runs before the new value is stored, so Value still holds the previous reading
            // here. The check is repeated with the new reading when SetValue updates Text.
            StartTimeout(valueFieldControl);

            // The value is passed through unchanged. Coercion is used only as a hook.
            return basevalue;
        }
     
        /// <summary>
        /// Defines the action to take if the <see cref="Value" /> is changed.
        /// </summary>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var valueFieldControl = d as ValueField;
            // This runs only when the effective value changes. An equal reading is not
            // re-rendered.
            SetValue(valueFieldControl);
        }

        /// <summary>
        /// Rebuilds the displayed text from the current Value, Unit, ValueFormat and engineering
        /// unit. Changes to Unit or ValueFormat alone do not call this, so they show only at the
        /// next value or unit-change notification.
        /// </summary>
        private static void SetValue(ValueField valueField)
        {
            if (valueField != null)
            {
                // Any value within 0.1 of the NotMeasured sentinel is treated as no reading. For
                // example, -999.05 shows "- m" when Unit is "m".
                if (Math.Abs(valueField.Value - NotMeasured) < 0.1)
                {
                    // Text is set first: its change callback updates availability before the state
                    // is forced below.
                    valueField.Text = "- " + valueField.Unit;
                    valueField.ValueAvailability = ValueAvailability.NotMeasured;
                    // A sentinel reading is never flagged, whatever the limits are.
                    valueField.ValueFieldState = ValueFieldState.Ok;
                }
                else
                {
                    // The value is converted from TK unit to the configured unit type. The text displayed
                    // is then converted to text format and unit type is appended
                    valueField.Text = valueField._engineeringUnit != null
                                          ? valueField._engineeringUnit.DisplayValueWithUnit(valueField.Value)
                                          : ((valueField.Value.ToString(
                                                  ValueFormatEnumToString[valueField.ValueFormat],
                                                  CultureInfo.InvariantCulture)) + " " + valueField.Unit);
                    // This comes after the Text assignment, because setting Text is what marks the
                    // value Measured. SetValueFieldState does nothing
                    // unless the value is Measured.
                    SetValueFieldState(valueField);
                }
            }
        }

        #endregion Value

        #region MinValue

        /// <summary>
        /// Identifies the <see cref="MinValue" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register(
            "MinValue",
            typeof(double),
            typeof(ValueField),
            new PropertyMetadata(0.0, OnLimitsValueChanged));

        /// <summary>
        /// Gets or sets the lower limit of the value.
        /// </summary>
        public double MinValue
        {
            get
            {
                return (double)GetValue(ValueField.MinValueProperty);
            }

            set
            {
                SetValue(ValueField.MinValueProperty, value);
            }
        }
        #endregion MinValue

        #region MaxValue

        /// <summary>
        /// Identifies the <see cref="MaxValue" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register(
            "MaxValue",
            typeof(double),
            typeof(ValueField),
            new PropertyMetadata(0.0, OnLimitsValueChanged));

        /// <summary>
        /// Gets or sets the upper limit of the value.
        /// </summary>
        public double MaxValue
        {
            get
            {
                return (double)GetValue(ValueField.MaxValueProperty);
            }

            set
            {
                SetValue(ValueField.MaxValueProperty, value);
            }
        }
        #endregion MaxValue

        #region Unit

        /// <summary>
        /// Identifies the <see cref="Unit" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty UnitProperty = DependencyProperty.Register(
            "Unit",
            typeof(string),
            typeof(ValueField),
            new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets the unit appended to the value.
        /// </summary>
        public string Unit
        {
            get
            {
                return (string)GetValue(ValueField.UnitProperty);
            }

            set
            {
                SetValue(ValueField.UnitProperty, value);
            }
        }

        #endregion Unit

        #region ValueFormat

        /// <summary>
        /// Maps each ValueFormat to a fixed-point format string used with the invariant culture.
        /// With OneDecimal and Unit "m", 12.34 shows as "12.3 m", always with a '.' separator.
        /// Every enum member needs an entry.
        /// </summary>
        private static readonly Dictionary<ValueFormat, string> ValueFormatEnumToString = new Dictionary<ValueFormat, string>
                                                                                             {
                                                                                                 {
                                                                                                     ValueFormat
                                                                                                         .NoDecimals,
                                                                                                     "F0"
                                                                                                 },
                                                                                                 {
                                                                                                     ValueFormat
                                                                                                         .OneDecimal,
                                                                                                     "F1"
                                                                                                 },
                                                                                                 {
                                                                                                     ValueFormat
                                                                                                         .TwoDecimals,
                                                                                                     "F2"
                                                                                                 },
                                                                                                 {
                                                                                                     ValueFormat
                                                                                                         .ThreeDecimals,
                                                                                                     "F3"
                                                                                                 },
                                                                                                 {
                                                                                                     ValueFormat
                                                                                                         .FourDecimals,
                                                                                                     "F4"
                                                                                                 }, 
                                                                                             };

        /// <summary>
        /// Identifies the <see cref="ValueFormat" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty ValueFormatProperty = DependencyProperty.Register(
            "ValueFormat",
            typeof(ValueFormat),
            typeof(ValueField),
            new PropertyMetadata(ValueFormat.NoDecimals));

        /// <summary>
        /// Gets or sets the number of decimals used to display the value.
        /// </summary>
        public ValueFormat ValueFormat
        {
            get
            {
                return (ValueFormat)GetValue(ValueField.ValueFormatProperty);
            }

            set
            {
                SetValue(ValueField.ValueFormatProperty, value);
            }
        }

        #endregion

        #region EngineeringUnitType

        /// <summary>
        /// No maps to null, which makes SetValue use the plain format path. Every
        /// EngineeringUnitType member needs an entry, or the change callback throws
        /// KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<EngineeringUnitType, IEngineeringUnitDisplayValue> ConvertFromEnumToEngineeringUnitDisplatValue = new Dictionary<EngineeringUnitType, IEngineeringUnitDisplayValue>
                                                                                                        {
                                                                                                            {
                                                                                                                EngineeringUnitType.No,
                                                                                                                null
                                                                                                            },
                                                                                                            {
                                                                                                                EngineeringUnitType
                                                                                                                    .Depth,
                                                                                                                EngineeringUnitHelper
                                                                                                                    .Depth
                                                                                                            },
                                                                                                            {
                                                                                                                EngineeringUnitType.Length,
                                                                                                                EngineeringUnitHelper
                                                                                                                    .Length
                                                                                                            },
                                                                                                            {
                                                                                                                EngineeringUnitType.Distance,
                                                                                                                EngineeringUnitHelper
                                                                                                                    .Distance
                                                                                                            },
                                                                                                            {
                                                                                                                EngineeringUnitType.Speed,
                                                                                                                EngineeringUnitHelper
                                                                                                                    .Speed
                                                                                                            },
                                                                                                            {
                                                                                                                EngineeringUnitType
                                                                                                                    .Temperature,
                                                                                                                EngineeringUnitHelper
                                                                                                                    .Temperature
                                                                                                            },
                                                                                                            {
                                                                                                                EngineeringUnitType
                                                                                                                    .Latitude,
                                                                                                                EngineeringUnitHelper
                                                                                                                    .Latitude
                                                                                                            },
                                                                                                            {
                                                                                                                EngineeringUnitType
                                                                                                                    .Longitude,
                                                                                                                EngineeringUnitHelper
                                                                                                                    .Longitude
                                                                                                            },
                                                                                                        };
        /// <summary>
        /// Identifies the <see cref="EngineeringUnitType" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty EngineeringUnitTypeProperty = DependencyProperty.Register(
            "EngineeringUnitType",
            typeof(EngineeringUnitType),
            typeof(ValueField),
            new PropertyMetadata(EngineeringUnitType.No, OnEngineeringUnitTypeChanged));

        /// <summary>
        /// Gets or sets the engineering unit used to convert and display the value.
        /// </summary>
        public EngineeringUnitType EngineeringUnitType
        {
            get
            {
                return (EngineeringUnitType)GetValue(ValueField.EngineeringUnitTypeProperty);
            }

            set
            {
                SetValue(ValueField.EngineeringUnitTypeProperty, value);
            }
        }

        /// <summary>
        /// Defines the action to take if the <see cref="EngineeringUnitType" /> is changed.
        /// </summary>
        private static void OnEngineeringUnitTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var valueFieldControl = d as ValueField;
            if (valueFieldControl != null)
            {
                // The subscription to the previous unit is closed first, so only the current unit
                // notifies the control.
                var previousUnit = valueFieldControl._engineeringUnit as IEngineeringUnit;
                if (previousUnit != null)
                {
                    ((ISubscriptionServer)previousUnit).CloseSubscription(
                        valueFieldControl._unitChangeSubscription);
                }
                // The displayed text is not refreshed here. The new unit shows at the next Value
                // change or unit-change notification.
                valueFieldControl._engineeringUnit = ConvertFromEnumToEngineeringUnitDisplatValue[valueFieldControl.EngineeringUnitType];
                // Only display units that also implement IEngineeringUnit are subscribed for
                // unit-change notifications.
                var unit = valueFieldControl._engineeringUnit as IEngineeringUnit;
                // The delegate refers to this instance, so the unit keeps the control reachable
                // for as long as the subscription holds; it is closed while the control is
                // unloaded.
                valueFieldControl._unitChangeSubscription = valueFieldControl.OnUnitChange;
                // A unit reaching this point must also implement ISubscriptionServer, because the
                // direct cast throws InvalidCastException otherwise.
                if (unit != null)
                {
                    ((ISubscriptionServer)unit).Subscribe(
                        valueFieldControl._unitChangeSubscription);
                }
            }
        }

        /// <summary>
        /// Re-renders the current Value in the newly selected display unit. It sets dependency
        /// properties, so it must be raised on the control's UI thread.
        /// </summary>
        public void OnUnitChange(object sender, EventSubscriptionArgs eventArgs)
        {
            SetValue(this);
        }

        #endregion EngineeringUnitType
        #endregion DependencyProperties

        /// <summary>
        /// Each ValueFieldState maps to a resource key. NotMeasured shares the Ok brushes because
        /// missing readings are shown through opacity.
        /// </summary>
        private static readonly Dictionary<ValueFieldState, string> ValidFieldStateBackgroundBrushes = new Dictionary<ValueFieldState, string>
                                                                                                           {
                                                                                                               { ValueFieldState.Disabled, "ValueFieldBackgroundDisabled" },
                                                                                                               { ValueFieldState.Ok, "ValueFieldBackgroundOk" },
                                                                                                               { ValueFieldState.NotMeasured, "ValueFieldBackgroundOk" },
                                                                                                               { ValueFieldState.Warning, "ValueFieldBackgroundWarning" },
                                                                                                               { ValueFieldState.Error, "ValueFieldBackgroundError" }
                                                                                                           };

        /// <summary>
        /// Uses the same keys as the background table. Both tables must cover the same states.
        /// </summary>
        private static readonly Dictionary<ValueFieldState, string> ValidFieldStateForegroundBrushes = new Dictionary<ValueFieldState, string>
                                                                                                           {
                                                                                                               { ValueFieldState.Disabled, "ValueFieldForegroundDisabled" },
                                                                                                               { ValueFieldState.Ok, "ValueFieldForegroundOk" },
                                                                                                               { ValueFieldState.NotMeasured, "ValueFieldForegroundOk" },
                                                                                                               { ValueFieldState.Warning, "ValueFieldForegroundWarning" },
                                                                                                               { ValueFieldState.Error, "ValueFieldForegroundError" }
                                                                                                           };

        #region Local class things
        /// <summary>
        /// Sentinel reading meaning "no value". It is compared with a tolerance of 0.1, never for
        /// exact equality.
        /// </summary>
        private static double NotMeasured = -999;

        /// <summary>
        /// Local reference to the corresponding EngineeringUnit class
        /// </summary>
        private IEngineeringUnitDisplayValue _engineeringUnit = null;

        /// <summary>
        /// Subscription object for unit
        /// </summary>
        private SubscriptionDataChanged _unitChangeSubscription = null;

        /// <summary>
        /// Holds the timer used for the timeout to not measured
        /// </summary>
        private DispatcherTimer _timerTick = null;

        #endregion Local class things

        /// <summary>
        /// Initializes a new instance of the ValueField class.
        /// </summary>
        public ValueField()
        {
            // Prepare the view
            this.InitializeComponent();

            // Make default containing label translucent
            this.ValueFieldText.Opacity = 0.5;

            // Reset the internal state
            this.ValueFieldState = ValueFieldState.Ok;
            // NotMeasured is already the registered default, so this assignment raises no change
            // callback. That is why the opacity above is set by hand.
            this.ValueAvailability = ValueAvailability.NotMeasured;

            // Default start values
            BackgroundBrush = this.Resources[ValidFieldStateBackgroundBrushes[ValueFieldState]] as Brush;
            // With an empty unit, the plain format still appends a space: 5 with OneDecimal shows
            // as "5.0 ".
            Unit = string.Empty;
            // 0 equals the registered default, so no change callback runs. Text stays null and the
            // label stays blank until a different value arrives.
            Value = 0;
            // Widening the limits to the full double range means no value is flagged until limits
            // are set. The registered default of 0.0 for both would flag every non-zero value.
            MinValue = double.MinValue;
            MaxValue = double.MaxValue;
            // 0 turns off timeout monitoring. StartTimeout starts the timer only for positive
            // values.
            TimeoutInSeconds = 0;
            // OneDecimal replaces the registered default of NoDecimals for every instance.
            ValueFormat = ValueFormat.OneDecimal;

            // The unit's subscription is closed while the control is unloaded, so a discarded
            // control is not kept alive by the unit, and opened again when it is loaded.
            Loaded += (sender, args) =>
                {
                    var unit = _engineeringUnit as IEngineeringUnit;
                    if (unit != null)
                    {
                        ((ISubscriptionServer)unit).CloseSubscription(_unitChangeSubscription);
                        ((ISubscriptionServer)unit).Subscribe(_unitChangeSubscription);
                    }
                };
            Unloaded += (sender, args) =>
                {
                    var unit = _engineeringUnit as IEngineeringUnit;
                    if (unit != null)
                    {
                        ((ISubscriptionServer)unit).CloseSubscription(_unitChangeSubscription);
                    }
                };
        }

        /// <summary>
        /// Private helper to set the field state from the limits when the value is measured
        /// </summary>
        /// <param name="valueField">The valuefield to set the state for</param>
        private static void SetValueFieldState(ValueField valueField)
        {
            // Limits are evaluated only for a measured value. An unavailable value keeps its last
            // state.
            if (valueField != null && valueField.ValueAvailability == ValueAvailability.Measured)
            {
                // The limits are inclusive: with MinValue 10 and MaxValue 20, a value of 20 is Ok
                // and 20.1 is Warning. NaN fails both comparisons and is reported Ok. Only Warning
                // or Ok is assigned here.
                valueField.ValueFieldState = valueField.Value < valueField.MinValue || valueField.Value > valueField.MaxValue
                                                 ? ValueFieldState.Warning
                                                 : ValueFieldState.Ok;
            }
        }

        /// <summary>
        /// Creates the timer if it does not exist yet.
        /// </summary>
        private void ActivateTimer()
        {
            // The timer is created once. Its interval is fixed from TimeoutInSeconds at that
            // moment, so later timeout changes do not affect an existing timer.
            if (_timerTick == null)
            {
                // For example, TimeoutInSeconds = 5 gives a 5-second interval. This is reached
                // only when TimeoutInSeconds is positive, so the interval is never zero.
                _timerTick = new DispatcherTimer { Interval = new TimeSpan(0, 0, TimeoutInSeconds) };
                // The timer is created from property callbacks on the UI thread, so Tick is raised
                // on that dispatcher.
                _timerTick.Tick += TimerTickTick;
            }
        }

        /// <summary>
        /// Starts or restart the timeout function
        /// </summary>
        private void StartTimeoutMonitoring()
        {
            if (_timerTick == null)
            {
                ActivateTimer();
            }
            else
            {
                // Stopping before Start makes a running timer count the full interval again from
                // now.
                _timerTick.Stop();
            }

            // ActivateTimer always creates the timer, so this check always succeeds.
            if (_timerTick != null)
            {
                _timerTick.Start();
            }
        }

        /// <summary>
        /// Updates the value availability and starts the timeout if a timeout has been set.
        /// </summary>
        private static void StartTimeout(ValueField valueField)
        {
            // Uses the same sentinel test as SetValue. A sentinel reading clears availability even
            // when no timeout is set.
            if (Math.Abs(valueField.Value - NotMeasured) < 0.1)
            {
                valueField.ValueAvailability = ValueAvailability.NotMeasured;
            }
            else
            {
                valueField.ValueAvailability = ValueAvailability.Measured;
                // Each accepted reading pushes the timeout back by the full interval.
                if (valueField.TimeoutInSeconds > 0)
                {
                    valueField.StartTimeoutMonitoring();
                }
            }
        }

        /// <summary>
        /// Timeout function if no new value is received within thr interval
        /// </summary>
        /// <param name="sender">not used</param>
        /// <param name="e">Not used</param>
        private void TimerTickTick(object sender, EventArgs e)
        {
            // The timer is stopped so it fires once per reading rather than repeatedly. The next
            // reading starts it again.
            _timerTick.Stop();
            // Only availability changes: the last text and state stay visible, dimmed.
            ValueAvailability = ValueAvailability.NotMeasured;
        }

        /// <summary>
        /// Defines the action to take if the <see cref="MinValue" /> or the <see cref="MaxValue" /> is changed.
        /// </summary>
        private static void OnLimitsValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var valueFieldControl = d as ValueField;
            if (valueFieldControl != null)
            {
                // Limits are re-checked only while the value is Measured, through
                // SetValueFieldState.
                SetValueFieldState(valueFieldControl);
            }
        }
    }
    #region Types
    /// <summary>
    /// Derived attributes
    /// </summary>
    /// <reference-ref refid="a376a1bd-7843-4358-9c7c-852f260ca934" />
    public enum ValueFieldState
    {
        /// <summary>
        /// Valuefield is disable. No condition for the value set.
        /// </summary>
        Disabled,

        /// <summary>
        /// Value is OK
        /// </summary>
        Ok,

        /// <summary>
        /// Value is not measured
        /// </summary>
        NotMeasured,

        /// <summary>
        /// Value is outside conditions.
        /// </summary>
        Warning,

        /// <summary>
        /// Error - value is really outside conditions.
        /// </summary>
        Error
    };

    /// <summary>
    /// Derived attributes
    /// </summary>
    /// <reference-ref refid="28b6f89b-9516-4ae1-891c-0ba3cfd5dddd" />
    public enum ValueAvailability
    {
        /// <summary>
        /// Value is not measured
        /// </summary>
        NotMeasured,

        /// <summary>
        /// Value is measured
        /// </summary>
        Measured,
    };

    /// <summary>
    /// Units allowed
    /// </summary>
    /// <reference-ref refid="e8b1c128-65df-488f-9af0-cd7062e0ecd9" />
    public enum EngineeringUnitType
    {
        /// <summary>
        /// No engineering unit.
        /// </summary>
        No,

        /// <summary>
        /// Depth
        /// </summary>
        Depth,

        /// <summary>
        /// Length
        /// </summary>
        Length,

        /// <summary>
        /// Distance
        /// </summary>
        Distance,

        /// <summary>
        /// Speed
        /// </summary>
        Speed,

        /// <summary>
        /// Temperature
        /// </summary>
        Temperature,

        /// <summary>
        /// Latitude
        /// </summary>
        Latitude,

        /// <summary>
        /// Longitude
        /// </summary>
        Longitude,
    };

    /// <summary>
    /// Allowed formating for Valuefield value
    /// </summary>
    /// <reference-ref refid="1e5cf1ac-8680-43a1-a3f9-3810497bf3c1" />
    public enum ValueFormat
    {
        /// <summary>
        /// Display no decimals
        /// </summary>
        NoDecimals,

        /// <summary>
        /// Display 1 decimal
        /// </summary>
        OneDecimal,

        /// <summary>
        /// Display 2 decimals
        /// </summary>
        TwoDecimals,

        /// <summary>
        /// Display 3 decimals
        /// </summary>
        ThreeDecimals,

        /// <summary>
        /// Display 4 decimals
        /// </summary>
        FourDecimals
    };

    #endregion Types
}
