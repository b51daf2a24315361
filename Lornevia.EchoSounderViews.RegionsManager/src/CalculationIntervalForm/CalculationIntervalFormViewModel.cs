/*
 * Backs a form where the user picks the horizontal axis for interval calculations (time, ping,
 * distance or none) and the span used along it. OnAcquireServices reads the market segment from
 * IOptionsManager, chooses a scientific or a fishery layout, binds parameter proxies to paths
 * under one prefix and hooks their change events. Changes marked FromTopside refresh cached limits
 * or re-run property setters, while any other change only sets HasChanges. Bound properties
 * convert between stored values (seconds, or seconds times 10,000,000, for time; nautical miles
 * for distance) and the chosen display unit, and OnAcceptChanges commits the parameter set.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.LanguageManagement.LanguageTexts.Properties;

namespace Lornevia.EchoSounderViews.RegionsManager.CalculationIntervalForm
{

    /// <summary>
    /// The four Axis flags act as a radio group, each one mirroring one value of the horizontal
    /// axis parameter.
    /// </summary>
    public class CalculationIntervalFormViewModel : FormControlViewModel
    {
        #region Variables

        private bool _axisTime;
        private bool _axisPing;
        private bool _axisDistance;
        private bool _axisView;
        private int _timeDecimalPlaces;
        /// <summary>
        /// Lower and upper time span limits in whole seconds, filled from the parameter's Minimum
        /// and Maximum attributes in either layout; TimeMinimum and TimeMaximum divide them by
        /// _timeFactor.
        /// </summary>
        private double _timeSecMinimum;
        private double _timeSecMaximum;
        /// <summary>
        /// All proxies are bound in OnAcquireServices. The scientific layout binds _distanceUnit,
        /// _distanceSpan and _timeSpan, the fishery layout binds _timeSpanSeconds and _viewRatio,
        /// and both bind the rest; TimeInterval picks between the two time proxies by IsValid.
        /// </summary>
        private readonly IntParameterProxy _horizontalAxis = new IntParameterProxy();
        private readonly DoubleParameterProxy _distanceSpan = new DoubleParameterProxy();
        private readonly IntParameterProxy _pingSpan = new IntParameterProxy();
        private readonly LongLongParameterProxy _timeSpan = new LongLongParameterProxy();
        private readonly IntParameterProxy _timeSpanSeconds = new IntParameterProxy();
        private readonly IntParameterProxy _timeUnit = new IntParameterProxy();
        private readonly IntParameterProxy _viewRatio = new IntParameterProxy();
        private readonly IntParameterProxy _distanceUnit = new IntParameterProxy();
        /// <summary>
        /// Distance limits in nautical miles, used until the distance span parameter reports its
        /// own Minimum and Maximum.
        /// </summary>
        private double _distanceMaximum = 10.0;
        private double _distanceMinimum = 0.1;
        private int _distanceDecimalPlaces = 1;
        /// <summary>
        /// Display units per stored nautical mile: 1.0 shows nautical miles, 1852.0 shows metres.
        /// </summary>
        private double _distanceFactor = 1.0;
        /// <summary>
        /// Seconds per display time unit; the default of 60 shows minutes until TimeUnit is
        /// assigned.
        /// </summary>
        private long _timeFactor = 60;
        private string _viewSectionFigure;

        #endregion

        public CalculationIntervalFormViewModel(IFormService formService)
            : base(formService)
        {
            HelpId = "calculation_interval.html";
            Name = "CalculationIntervalFormViewModel";
        }

        /// <summary>
        /// Collapsed by default and only made visible for the scientific market segment, in the
        /// same step that collapses FisheryPart.
        /// </summary>
        public Visibility ScientificPart { get; set; } = Visibility.Collapsed;

        public override void OnAcquireServices(object[] parameters)
        {
            // Prefix for every proxy path; the fishery layout reads from the mode-specific
            // IntegrationControl node, and the scientific layout replaces it with the calculation
            // manager node.
            string calculationManagerName = "WindowManager/" + ScreenManagement2.ModeControlString + @"/IntegrationControl/";

            var optionsManager = ServiceProvider.GetService(typeof(IOptionsManager)) as IOptionsManager;
            // Notifications are raised by hand because both visibility members are auto-properties
            // that never notify on their own.
            if (optionsManager != null && optionsManager.MarketSegment == OptionsManagerMarketSegments.MarketSegmentScientificString)
            {
                FisheryPart = Visibility.Collapsed;
                OnPropertyChanged("FisheryPart");
                ScientificPart = Visibility.Visible;
                OnPropertyChanged("ScientificPart");
                calculationManagerName = EKText.CalculationManagerString + @"/";
            }

            ParameterSet.Add(_timeUnit.Initialize(calculationManagerName + EKText.TimeIntervalUnitString));
            // The same segment test decides which span proxies exist: the scientific layout stores
            // time scaled by 10,000,000 per second and adds distance settings, while the fishery
            // layout stores whole seconds and a view ratio.
            if (optionsManager != null && optionsManager.MarketSegment == OptionsManagerMarketSegments.MarketSegmentScientificString)
            {
                ParameterSet.Add(_distanceUnit.Initialize(calculationManagerName + EKText.DistanceIntervalUnitString));
                ParameterSet.Add(_distanceSpan.Initialize(calculationManagerName + EKText.DistanceSpanString));
                ParameterSet.Add(_timeSpan.Initialize(calculationManagerName + EKText.TimeSpanString));
                _timeSpan.ValueChangeEvent += TimeSpan_ValueChangeEvent;
                _distanceSpan.ValueChangeEvent += DistanceSpan_ValueChangeEvent;
                _distanceUnit.ValueChangeEvent += DistanceUnit_ValueChangeEvent;
            }
            else
            {
                ParameterSet.Add(_timeSpanSeconds.Initialize(calculationManagerName + EKText.TimeSpanString));
                _timeSpanSeconds.ValueChangeEvent += TimeSpanSeconds_ValueChangeEvent;
                ParameterSet.Add(_viewRatio.Initialize(calculationManagerName + "ViewRatio"));
                _viewRatio.ValueChangeEvent += ViewRatio_ValueChangeEvent;
            }
            // Ping span and horizontal axis are bound in both layouts.
            ParameterSet.Add(_pingSpan.Initialize(calculationManagerName + EKText.PingSpanString));
            ParameterSet.Add(_horizontalAxis.Initialize(calculationManagerName + EKText.HorizontalAxisString));

            _horizontalAxis.ValueChangeEvent += HorizontalAxis_ValueChangeEvent;
            _timeSpan.ValueChangeEvent += TimeSpan_ValueChangeEvent;
            _pingSpan.ValueChangeEvent += PingSpan_ValueChangeEvent;
            _timeUnit.ValueChangeEvent += TimeUnit_ValueChangeEvent;

            base.OnAcquireServices(parameters);
        }

        /// <summary>
        /// Maps a topside axis value to exactly one flag, whose setter clears the other three. Any
        /// value other than distance, time or none falls to the default branch and selects the ping
        /// axis; changes from other sources only mark the form changed.
        /// </summary>
        void HorizontalAxis_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.FromTopside)
            {
                switch ((enumViewAxis)args.parameterValue)
                {
                    case enumViewAxis.VIEW_VERTICAL_DISTANCE:
                        AxisDistance = true;
                        break;
                    case enumViewAxis.VIEW_VERTICAL_TIME:
                        AxisTime = true;
                        break;
                    case enumViewAxis.VIEW_NONE:
                        AxisView = true;
                        break;
                    default:
                        AxisPing = true;
                        break;
                }
            }
            else
            {
                HasChanges = true;
            }
        }

        /// <summary>
        /// Caches the new limits in nautical miles; the bound properties scale them by
        /// _distanceFactor when read, so the limits stay correct after a unit switch.
        /// </summary>
        void DistanceSpan_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.FromTopside) // Change to model
            {
                _distanceMaximum = (double)args.Attributes["Maximum"].Value;
                _distanceMinimum = (double)args.Attributes["Minimum"].Value;

                OnPropertyChanged("DistanceMinimum");
                OnPropertyChanged("DistanceMaximum");
                OnPropertyChanged("Distance");
            }
            else
            {
                HasChanges = true;
            }
        }

        /// <summary>
        /// The attributes arrive as unsigned 64-bit values scaled by 10,000,000 per second;
        /// dividing and truncating gives whole seconds, so a Minimum of 600,000,000 becomes 60. It
        /// notifies the same three properties as the fishery handler, so bindings work with either
        /// proxy.
        /// </summary>
        void TimeSpan_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.FromTopside) // Change to model
            {
                _timeSecMinimum = (int)((ulong)args.Attributes["Minimum"].Value / 10000000u);
                _timeSecMaximum = (int)((ulong)args.Attributes["Maximum"].Value / 10000000u);

                OnPropertyChanged("TimeMinimum");
                OnPropertyChanged("TimeMaximum");
                OnPropertyChanged("TimeInterval");
            }
            else
            {
                HasChanges = true;
            }
        }

        /// <summary>
        /// Fishery counterpart of the handler above: the limits already arrive as whole seconds and
        /// need no scaling.
        /// </summary>
        void TimeSpanSeconds_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.FromTopside) // Change to model
            {
                _timeSecMinimum = (int)args.Attributes["Minimum"].Value;
                _timeSecMaximum = (int)args.Attributes["Maximum"].Value;

                OnPropertyChanged("TimeMinimum");
                OnPropertyChanged("TimeMaximum");
                OnPropertyChanged("TimeInterval");
            }
            else
            {
                HasChanges = true;
            }
        }

        /// <summary>
        /// The value lives in the proxy, so a topside change only needs a notification to refresh
        /// the binding.
        /// </summary>
        void PingSpan_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.FromTopside) // Change to model
            {
                OnPropertyChanged("PingSpan");
            }
            else
            {
                HasChanges = true;
            }
        }

        /// <summary>
        /// Goes through the TimeUnit setter so that _timeFactor and the decimal places are
        /// recomputed and the dependent properties notified, not just the raw value stored.
        /// </summary>
        void TimeUnit_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.FromTopside) // Change to model
            {
                TimeUnit = (int)args.parameterValue;
            }
            else
            {
                HasChanges = true;
            }
        }

        /// <summary>
        /// Goes through the DistanceUnit setter, which recomputes _distanceFactor and the decimal
        /// places before notifying.
        /// </summary>
        void DistanceUnit_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.FromTopside) // Change to model
            {
                DistanceUnit = (int)args.parameterValue;
            }
            else
            {
                HasChanges = true;
            }
        }

        /// <summary>
        /// Goes through SliderViewSection so the value is snapped to a step and ViewSectionFigure
        /// gets its text.
        /// </summary>
        private void ViewRatio_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.FromTopside) // Change to model
            {
                SliderViewSection = (int)args.parameterValue;
                OnPropertyChanged("SliderViewSection");
            }
            else
            {
                HasChanges = true;
            }
        }

        public override void OnReleaseServices()
        {
            base.OnReleaseServices();
        }

        /// <summary>
        /// Commits pending edits when a set exists, and returns true in every case, so accepting
        /// never fails here.
        /// </summary>
        public override bool OnAcceptChanges()
        {
            if (ParameterSet != null)
            {
                ParameterSet.AcceptChanges();
            }
            return true;
        }

        /// <summary>
        /// Get/set Time axis flag
        /// </summary>
        public bool AxisTime
        {
            get { return _axisTime; }
            set
            {
                _axisTime = value;
                // Only a true value cascades; the false assignments to the other flags just clear
                // their field and notify, so the calls do not recurse. The proxy is written only
                // when a flag turns on.
                if (value)
                {
                    AxisPing = false;
                    AxisDistance = false;
                    AxisView = false;
                    _horizontalAxis.SetValue((int)enumViewAxis.VIEW_VERTICAL_TIME);
                }
                OnPropertyChanged("AxisTime");
            }
        }

        /// <summary>
        /// Get/set Ping axis flag
        /// </summary>
        public bool AxisPing
        {
            get { return _axisPing; }
            set
            {
                _axisPing = value;
                if (value)
                {
                    AxisTime = false;
                    AxisDistance = false;
                    AxisView = false;
                    _horizontalAxis.SetValue((int)enumViewAxis.VIEW_VERTICAL_PING);
                }
                OnPropertyChanged("AxisPing");
                // PingSpanEnabled mirrors this flag, so it is re-announced on every ping flag
                // change, including when selecting another axis clears it.
                OnPropertyChanged("PingSpanEnabled");
            }
        }

        /// <summary>
        /// Get/set Distance axis flag
        /// </summary>
        public bool AxisDistance
        {
            get { return _axisDistance; }
            set
            {
                _axisDistance = value;
                if (value)
                {
                    AxisTime = false;
                    AxisPing = false;
                    AxisView = false;
                    _horizontalAxis.SetValue((int)enumViewAxis.VIEW_VERTICAL_DISTANCE);
                }
                OnPropertyChanged("AxisDistance");
            }
        }

        /// <summary>
        /// Get/set View axis flag
        /// </summary>
        public bool AxisView
        {
            get { return _axisView; }
            set
            {
                _axisView = value;
                if (value)
                {
                    AxisTime = false;
                    AxisDistance = false;
                    AxisPing = false;
                    _horizontalAxis.SetValue((int)enumViewAxis.VIEW_NONE);
                }
                OnPropertyChanged("AxisView");
            }
        }

        public double Distance
        {
            // The stored nautical miles are scaled for display: 2 nm reads as 3704 with the metre
            // unit.
            get { return _distanceSpan.GetValue() * _distanceFactor; }
            set
            {
                // Inverse of the getter: entering 3704 with the metre unit stores 3704 / 1852 = 2
                // nm.
                _distanceSpan.SetValue(value / _distanceFactor);
                HasChanges = true;
                OnPropertyChanged("Distance");
            }
        }

        public double DistanceMaximum
        {
            get { return _distanceMaximum * _distanceFactor; }
        }

        public double DistanceMinimum
        {
            get { return _distanceMinimum * _distanceFactor; }
        }

        public int DistanceUnit
        {
            get { return _distanceUnit.GetValue(); }
            set
            {
                // Unit 0 keeps nautical miles with one decimal, and any other value is treated as
                // metres with no decimals. The factor is set before the proxy write and the
                // notifications, so the limits and distance that bindings re-read already use the
                // new scale.
                if (value == 0) // nm
                {
                    _distanceFactor = 1.0;
                    DistanceDecimalPlaces = 1;
                }
                else // m
                {
                    _distanceFactor = 1852.0;
                    DistanceDecimalPlaces = 0;
                }
                _distanceUnit.SetValue(value);
                OnPropertyChanged("DistanceMinimum");
                OnPropertyChanged("DistanceMaximum");
                OnPropertyChanged("Distance");
                OnPropertyChanged("DistanceUnit");
            }
        }

        public int DistanceDecimalPlaces
        {
            get { return _distanceDecimalPlaces; }
            set
            {
                _distanceDecimalPlaces = value;
                OnPropertyChanged("DistanceDecimalPlaces");
            }
        }

        /// <summary>
        /// Get/set time span value (in the selected time unit)
        /// </summary>
        public double TimeInterval
        {
            get
            {
                // The scientific proxy is checked first. Its value is cut to whole seconds before
                // dividing, so 36,000,000,000 gives 3600 s, shown as 60 with minutes; 0 is
                // returned when neither proxy is valid.
                if (_timeSpan.IsValid())
                {
                    return (double)(int)(_timeSpan.GetValue() / 10000000u) / _timeFactor;
                }
                if (_timeSpanSeconds.IsValid())
                {
                    return (double)_timeSpanSeconds.GetValue() / _timeFactor;
                }
                return 0;
            }
            set
            {
                if (_timeSpan.IsValid())
                {
                    // Converts back: 1.5 with hours gives 1.5 × 3600 = 5400 s, stored as
                    // 54,000,000,000; the cast drops any fraction of a second.
                    _timeSpan.SetValue(10000000u * ((ulong)(value * _timeFactor)));
                }
                if (_timeSpanSeconds.IsValid())
                {
                    // The fishery proxy takes whole seconds; both branches run if both proxies are
                    // valid.
                    _timeSpanSeconds.SetValue((int)(value * _timeFactor));
                }
                HasChanges = true;
                OnPropertyChanged("TimeInterval");
            }
        }

        public int TimeDecimalPlaces
        {
            get { return _timeDecimalPlaces; }
            set
            {
                _timeDecimalPlaces = value;
                OnPropertyChanged("TimeDecimalPlaces");
            }
        }

        public double TimeMaximum
        {
            // Example: 7200 s with hours selected reads as 2.0.
            get { return _timeSecMaximum / _timeFactor; }
        }

        public double TimeMinimum
        {
            get { return _timeSecMinimum / _timeFactor; }
        }

        public int TimeUnit
        {
            get { return _timeUnit.GetValue(); }
            set
            {
                // Case 0 means hours with one decimal place and case 2 means seconds; every other
                // value, including 1, falls to minutes. The default label sitting between the
                // cases does not affect which branch is chosen.
                switch (value)
                {
                    case 0: // hours
                        TimeDecimalPlaces = 1;
                        _timeFactor = 60L * 60L; // sec
                        break;

                    default: // min
                        TimeDecimalPlaces = 0;
                        _timeFactor = 1L * 60L; // sec
                        break;

                    case 2: // sec
                        TimeDecimalPlaces = 0;
                        _timeFactor = 1L;
                        break;
                }
                _timeUnit.SetValue(value);
                OnPropertyChanged("TimeMinimum");
                OnPropertyChanged("TimeMaximum");
                OnPropertyChanged("TimeInterval");
                OnPropertyChanged("TimeUnit");
            }
        }

        public int PingSpan
        {
            get { return _pingSpan.GetValue(); }
            set
            {
                // Returns early on an unchanged value, skipping the proxy write and the
                // notification; this setter does not set HasChanges itself.
                if (value == _pingSpan.GetValue())
                {
                    return;
                }
                _pingSpan.SetValue(value);
                OnPropertyChanged("PingSpan");
            }
        }

        public bool PingSpanEnabled
        {
            get { return AxisPing; }
        }
        

        /// <summary>
        /// With no initializer it starts as Visibility.Visible, the enum's default value, and the
        /// scientific layout collapses it.
        /// </summary>
        public Visibility FisheryPart { get; set; }

        #region Slider ViewRatio

        public string ViewSectionFigure
        {
            get { return _viewSectionFigure; }
            set
            {
                _viewSectionFigure = value;
                OnPropertyChanged("ViewSectionFigure");
            }
        }

        public double SliderViewSection
        {
            get { return _viewRatio.GetValue(); }
            // Snaps the slider position to step 0, 1, 2 or 3 when it lies within 0.1 of it, so
            // 1.95 stores 2; each step stores its integer, notifies and sets ViewSectionFigure to
            // that step's resource text. A position farther than 0.1 from every step, such as 2.5,
            // is ignored and nothing is stored or notified.
            set
            {
                // The notification is raised after the value is stored, so bindings read the new
                // ratio.

                if (Math.Abs(value) < 0.1)
                {
                    _viewRatio.SetValue(0);
                    OnPropertyChanged("SliderViewSection");
                    ViewSectionFigure = Resources.CalculationIntervalFormViewModel_SliderViewSection_Full_view;
                    return;
                }

                if (Math.Abs(value - 1.0) < 0.1)
                {
                    _viewRatio.SetValue(1);
                    OnPropertyChanged("SliderViewSection");
                    ViewSectionFigure = Resources.CalculationIntervalFormViewModel_SliderViewSection__1_2_view;
                    return;
                }

                if (Math.Abs(value - 2.0) < 0.1)
                {
                    _viewRatio.SetValue(2);
                    OnPropertyChanged("SliderViewSection");
                    ViewSectionFigure = Resources.CalculationIntervalFormViewModel_SliderViewSection__1_4_view;
                    return;
                }

                if (Math.Abs(value - 3.0) < 0.1)
                {
                    _viewRatio.SetValue(3);
                    OnPropertyChanged("SliderViewSection");
                    // The last step needs no return because nothing follows it.
                    ViewSectionFigure = Resources.CalculationIntervalFormViewModel_SliderViewSection__1_8_view;
                }
            }
        }

        #endregion
    }
}
