/*
 * Backs an annotation settings form. Each field is a parameter proxy bound to a path under the
 * annotation manager or the sensor I/O control tree, and the public properties read and write
 * those proxies for WPF binding. OnAcquireServices registers the proxies and subscribes their
 * change handlers, and OnReleaseServices unsubscribes the same set, so the two lists must stay
 * matched. A User change re-raises property notifications, while any other change type marks the
 * form dirty. Accepting changes first sends any typed manual annotation with a file-time stamp,
 * then commits the parameter set.
 */
using System;
using System.Windows;
using GalaSoft.MvvmLight.Command;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.FormsAndControls.CommonWpfControls;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;
using Lornevia.SensorIoManagement.SensorMMI;
using ParameterText = Lornevia.CommonAndInterfaces.Interop.ParameterText;

namespace Lornevia.EchoSounderViews.Annotation
{
    /// <summary>
    /// Relies on members it does not declare, namely HasChanges, ParameterSet, AddParameter,
    /// ServiceProvider and OnPropertyChanged, which come from the FormControlViewModel base.
    /// </summary>
    public class AnnotationViewModel : FormControlViewModel
    {
        #region registry data

        /// <summary>
        /// Stays null until OpenPortCommand is first read, and is then built once and reused.
        /// </summary>
        private RelayCommand<RoutedEventArgs> _handleOpenPortSetupCommand;
        /// <summary>
        /// Holds both the list of available ports and the port picked for annotation input. Its two
        /// parameters are registered in InitializeParameters right after its own Initialize call.
        /// </summary>
        private readonly PortOverview _portOverview = new PortOverview();

        #region "on-the-fly" variables
        
        /// <summary>
        /// A WpfStringParameter rather than a proxy. OnAcceptChanges writes the manual text into
        /// it, and LastAnnotationText exposes the object itself.
        /// </summary>
        private readonly WpfStringParameter _annotationText = new WpfStringParameter();
        private readonly StringParameterProxy _eventCounterText = new StringParameterProxy();
        private readonly IntParameterProxy _eventCounter = new IntParameterProxy();
        /// <summary>
        /// The flag proxies hold 1 or 0. Their bool properties read true only for the value 1.
        /// </summary>
        private readonly IntParameterProxy _eventCounterDecrease = new IntParameterProxy();
        private readonly IntParameterProxy _eventCounterAddNumber = new IntParameterProxy();
        private readonly IntParameterProxy _eventCounterAddTime = new IntParameterProxy();
        private readonly IntParameterProxy _eventCounterAddPosition = new IntParameterProxy();
        private readonly IntParameterProxy _eventCounterAddDistance = new IntParameterProxy();
        private readonly IntParameterProxy _eventCounterAddText = new IntParameterProxy();
        private readonly IntParameterProxy _timerActive = new IntParameterProxy();
        private readonly IntParameterProxy _timerInterval = new IntParameterProxy();
        /// <summary>
        /// Buffered here and not in a parameter. Nothing reaches the server until OnAcceptChanges,
        /// which sends the text and then clears it.
        /// </summary>
        private string _manualText = "";
        private double _eventMinimum;
        /// <summary>
        /// Serves as the counter's slider range, 0 to 1700, until EventCounterValueChangeEvent
        /// overwrites both bounds from the parameter attributes.
        /// </summary>
        private double _eventMaximum = 1700;
        private double _timerIntervalMinimum;
        /// <summary>
        /// The timer interval range starts at 0 to 3600. TimerIntervalValueChangeEvent replaces
        /// both bounds on each User change of the interval parameter.
        /// </summary>
        private double _timerIntervalMaximum = 3600;

        #endregion

        #endregion registry data

        #region constructor

        public AnnotationViewModel(IFormService formService)
            : base(formService)
        {
            HelpId = "Annotation";
            UseKeyboard = true;
            // Dirty state from port selection edits reaches the form only through this
            // subscription.
            _portOverview.OnChanges += _portOverview_OnChanges;
        }

        private void _portOverview_OnChanges(bool hasChanges)
        {
            // The flag is passed on as it is, so PortOverview can also set HasChanges back to
            // false. The parameter handlers below only ever set it to true.
            HasChanges = hasChanges;
        }

        #endregion constructor

        #region commands

        public RelayCommand<RoutedEventArgs> OpenPortCommand
        {
            get
            {
                // The null-coalescing assignment caches the command, so every binding gets the
                // same instance.
                return _handleOpenPortSetupCommand ?? (_handleOpenPortSetupCommand = new RelayCommand<RoutedEventArgs>(OnOpenPortSetupButtonClick));
            }
        }

        private void OnOpenPortSetupButtonClick(RoutedEventArgs obj)
        {
            PortSetup();
        }

        #endregion commands

        #region overrides of parameterViewModelBase

        public override bool OnAcceptChanges()
        {
            // A null or empty entry sends nothing. Text that is only whitespace is still sent.
            if(!string.IsNullOrEmpty(_manualText))
            {
                // ToFileTime gives the local time as 100-nanosecond ticks since 1601 UTC. For
                // present-day clocks the long is positive, so the ulong cast keeps the value.
                _annotationText.SetByTime(_manualText, (ulong)DateTime.Now.ToFileTime());
                // The buffer is cleared after sending so that a second accept does not send the
                // same annotation again.
                _manualText = "";
            }
           
            // The typed text goes out before the parameter set is committed, and the base accept
            // runs last and supplies the return value.
            ParameterSet.AcceptChanges();
            return base.OnAcceptChanges();
        }

        public override void OnAcquireServices(object[] parameters)
        {
            // Parameters are registered and their handlers subscribed before the base acquires
            // services.
            InitializeParameters();
            base.OnAcquireServices(parameters);
        }

        public override void OnReleaseServices()
        {
            // This list mirrors the subscriptions at the end of InitializeParameters. A new proxy
            // needs an entry in both places, or its handler keeps firing after release.
            _portOverview.AvailablePorts.ValueChangeEvent -= _portOverview.AvailablePortsValueChangeEvent;
            _portOverview.AnnotationPort.ValueChangeEvent -= _portOverview.AnnotationPortValueChangeEvent;

            _timerActive.ValueChangeEvent -= TimerActiveValueChangeEvent;
            _timerInterval.ValueChangeEvent -= TimerIntervalValueChangeEvent;

            _eventCounterDecrease.ValueChangeEvent -= EventCounterDecreaseValueChangeEvent;
            _eventCounterAddNumber.ValueChangeEvent -= EventCounterAddNumberValueChangeEvent;
            _eventCounterAddTime.ValueChangeEvent -= EventCounterAddTimeValueChangeEvent;
            _eventCounterAddPosition.ValueChangeEvent -= EventCounterAddPositionValueChangeEvent;
            _eventCounterAddDistance.ValueChangeEvent -= EventCounterAddDistanceValueChangeEvent;
            _eventCounterAddText.ValueChangeEvent -= EventCounterAddTextValueChangeEvent;
            _eventCounterText.ValueChangeEvent -= EventCounterTextValueChangeEvent;
            _eventCounter.ValueChangeEvent -= EventCounterValueChangeEvent;

            base.OnReleaseServices();
        }

        #endregion overrides of parameterViewModelBase

        #region private methods

        private void InitializeParameters()
        {
            // Each annotation parameter path is the annotation manager name plus "/" plus the
            // parameter's own name string.
            var annotationPath = EKText.AnnotationManagerString + "/";
            // This prefix reaches the sensor provider branch, under which the annotation sensor's
            // port number lives.
            var sensorIoControlPath = EKText.SensorIOControlString + "/" + EKText.SensorProviderString + "/";

            // Must run before the next two AddParameter calls, because those read the
            // PortOverview's parameters and path strings.
            _portOverview.Initialize((IParameterServerDN)ParameterSet.Server);

            // The port list sits under the port provider branch, while the chosen port sits under
            // the annotation sensor in the sensor provider branch.
            AddParameter(_portOverview.AvailablePorts, EKText.SensorIOControlString + "/" + EKText.PortProviderString + "/" + _portOverview.AvailablePortsString);
            AddParameter(_portOverview.AnnotationPort, sensorIoControlPath + _portOverview.AnnotationSensorString + "/" + _portOverview.SensorPortNoString);

            AddParameter(_annotationText, annotationPath + EKText.AnnotationTextString);
            AddParameter(_timerActive, annotationPath + EKText.TimerActiveString);
            AddParameter(_timerInterval, annotationPath + EKText.TimerIntervalString);
            AddParameter(_eventCounterDecrease, annotationPath + EKText.EventCounterDecreaseString);
            AddParameter(_eventCounterAddNumber, annotationPath + EKText.EventCounterAddNumberString);
            AddParameter(_eventCounterAddTime, annotationPath + EKText.EventCounterAddTimeString);
            AddParameter(_eventCounterAddPosition, annotationPath + EKText.EventCounterAddPositionString);
            AddParameter(_eventCounterAddDistance, annotationPath + EKText.EventCounterAddDistanceString);
            AddParameter(_eventCounterAddText, annotationPath + EKText.EventCounterAddTextString);
            AddParameter(_eventCounterText, annotationPath + EKText.EventCounterTextString);
            AddParameter(_eventCounter, annotationPath + EKText.EventCounterString);

            // Handlers are attached only after every parameter has been added.
            _portOverview.AvailablePorts.ValueChangeEvent += _portOverview.AvailablePortsValueChangeEvent;
            _portOverview.AnnotationPort.ValueChangeEvent += _portOverview.AnnotationPortValueChangeEvent;

            _timerActive.ValueChangeEvent += TimerActiveValueChangeEvent;
            _timerInterval.ValueChangeEvent += TimerIntervalValueChangeEvent;

            _eventCounterDecrease.ValueChangeEvent += EventCounterDecreaseValueChangeEvent;
            _eventCounterAddNumber.ValueChangeEvent += EventCounterAddNumberValueChangeEvent;
            _eventCounterAddTime.ValueChangeEvent += EventCounterAddTimeValueChangeEvent;
            _eventCounterAddPosition.ValueChangeEvent += EventCounterAddPositionValueChangeEvent;
            _eventCounterAddDistance.ValueChangeEvent += EventCounterAddDistanceValueChangeEvent;
            _eventCounterAddText.ValueChangeEvent += EventCounterAddTextValueChangeEvent;
            _eventCounterText.ValueChangeEvent += EventCounterTextValueChangeEvent;
            _eventCounter.ValueChangeEvent += EventCounterValueChangeEvent;
        }

        /// <summary>
        /// Internal rather than private, so code in the same assembly can open the setup form
        /// without going through the command.
        /// </summary>
        internal void PortSetup()
        {
            // get the selected port
            var port = _portOverview.AnnotationPort.GetValue();
            // A missing selection and the "none" entry both end here without opening a form.
            if (port == null)
                return;

            if (port == ParameterText.General.NoneString)
                return;

            // The prefix test is case-sensitive. A port whose name starts with neither "Serial"
            // nor "Lan" opens no form.
            if (port.StartsWith("Serial"))
            {
                var serialPortSetupForm = new SerialPortSetupForm();
                // The serial form receives the port name and the name's translation from
                // PortOverview.TranslateIO.
                var aParams = new object[2];
                aParams[0] = port;
                aParams[1] = _portOverview.TranslateIO(port);
                serialPortSetupForm.Initialize(ServiceProvider, null, aParams);
                serialPortSetupForm.Show(null, false);
            }
            else if (port.StartsWith("Lan"))
            {
                var lanSetupForm = new LanPortSetup();
                // The LAN form gets five arguments: the port name in slots 0 and 4, true in slots
                // 1 and 2, and null in slot 3. LanPortSetup defines what each slot means.
                var aParams = new object[5];
                aParams[0] = port;
                aParams[1] = true;
                aParams[2] = true;
                aParams[3] = null;
                aParams[4] = port;
                lanSetupForm.Initialize(ServiceProvider, null, aParams);
                lanSetupForm.Show(null, false);
            }
        }

        /// <summary>
        /// A User change (a value from the server) refreshes the allowed range from the parameter's Minimum and Maximum
        /// attributes before the UI is told to re-read the counter. This keeps the bound range in
        /// place when the value is shown. Any other change type only marks the form as having
        /// unsaved changes.
        /// </summary>
        private void EventCounterValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.User)
            {
                // Each attribute value is cast to int and then widened to double for the bound
                // slider range.
                EventMinimum = (int)args.Attributes["Minimum"].Value;
                EventMaximum = (int)args.Attributes["Maximum"].Value;
                OnPropertyChanged("EventCounter");
            }
            else
            {
                // Only non-User changes reach this branch. A User change never sets HasChanges,
                // even when it alters the value.
                HasChanges = true;
            }
        }

        /// <summary>
        /// The handlers below share one pattern. A User change re-notifies the matching bindable
        /// property, and any other change type sets HasChanges.
        /// </summary>
        private void EventCounterDecreaseValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.User)
            {
                OnPropertyChanged("EventCounterDecrease");
            }
            else
            {
                HasChanges = true;
            }
        }

        /// <summary>
        /// A User change raises the EventCounterAddNumber notification so the checkbox re-reads the
        /// proxy.
        /// </summary>
        private void EventCounterAddNumberValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.User)
            {
                OnPropertyChanged("EventCounterAddNumber");
            }
            else
            {
                HasChanges = true;
            }
        }

        private void EventCounterAddTimeValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.User)
            {
                OnPropertyChanged("EventCounterAddTime");
            }
            else
            {
                HasChanges = true;
            }
        }

        /// <summary>
        /// Follows the same flag pattern for the position option.
        /// </summary>
        private void EventCounterAddPositionValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.User)
            {
                OnPropertyChanged("EventCounterAddPosition");
            }
            else
            {
                HasChanges = true;
            }
        }

        private void EventCounterAddDistanceValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.User)
            {
                OnPropertyChanged("EventCounterAddDistance");
            }
            else
            {
                HasChanges = true;
            }
        }

        private void EventCounterAddTextValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.User)
            {
                OnPropertyChanged("EventCounterAddText");
            }
            else
            {
                HasChanges = true;
            }
        }

        /// <summary>
        /// The text handler follows the same rule, refreshing EventCounterText on User changes.
        /// </summary>
        private void EventCounterTextValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.User)
            {
                OnPropertyChanged("EventCounterText");
            }
            else
            {
                HasChanges = true;
            }
        }

        /// <summary>
        /// Refreshes the bool that TimerActive derives from the stored 1 or 0.
        /// </summary>
        private void TimerActiveValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.User)
            {
                OnPropertyChanged("TimerActive");
            }
            else
            {
                HasChanges = true;
            }
        }

        /// <summary>
        /// Like the event counter, the interval range comes from the parameter's Minimum and
        /// Maximum attributes on each User change.
        /// </summary>
        private void TimerIntervalValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.User)
            {
                // As with the counter, the int attributes become double bounds; an interval
                // attribute range of 1 to 60 would set these to 1.0 and 60.0.
                TimerIntervalMinimum = (int)args.Attributes["Minimum"].Value;
                TimerIntervalMaximum = (int)args.Attributes["Maximum"].Value;
                OnPropertyChanged("TimerInterval");
            }
            else
            {
                HasChanges = true;
            }
        }

        #endregion private methods

        #region bindable properties

        /// <summary>
        /// Exposes the PortOverview object itself, so the view binds straight to its port list and
        /// selection.
        /// </summary>
        public PortOverview AnnotationPort => _portOverview;

        public int EventCounter
        {
            get
            {
                // Reads the proxy each time, so the value reflects the proxy and not a local copy.
                return _eventCounter.GetValue();
            }
            set
            {
                // The proxy is written first and the notification raised after, so bound views
                // re-read the new value.
                _eventCounter.SetValue(value);
                OnPropertyChanged("EventCounter");
            }
        }

        /// <summary>
        /// This is 1700 until the first User change of the counter parameter supplies the real
        /// maximum.
        /// </summary>
        public double EventMaximum
        {
            get
            {
                return _eventMaximum;
            }
            set
            {
                _eventMaximum = value;
                OnPropertyChanged("EventMaximum");
            }
        }

        public double EventMinimum
        {
            get
            {
                return _eventMinimum;
            }
            set
            {
                _eventMinimum = value;
                OnPropertyChanged("EventMinimum");
            }
        }

        public bool EventCounterDecrease
        {
            get
            {
                // Only a stored 1 reads as true. A stored 2, for example, reads as false.
                return 1 == _eventCounterDecrease.GetValue();
            }
            set
            {
                // Writes 1 or 0 back, matching what the getter tests for.
                _eventCounterDecrease.SetValue(value ? 1 : 0);
                OnPropertyChanged("EventCounterDecrease");
            }
        }

        public bool EventCounterAddNumber
        {
            get
            {
                return 1 == _eventCounterAddNumber.GetValue();
            }
            set
            {
                // The same mapping of true to 1 and false to 0 applies here and in each flag
                // setter below.
                _eventCounterAddNumber.SetValue(value ? 1 : 0);
                OnPropertyChanged("EventCounterAddNumber");
            }
        }

        public bool EventCounterAddTime
        {
            get
            {
                return 1 == _eventCounterAddTime.GetValue();
            }
            set
            {
                _eventCounterAddTime.SetValue(value ? 1 : 0);
                OnPropertyChanged("EventCounterAddTime");
            }
        }

        public bool EventCounterAddPosition
        {
            get
            {
                return 1 == _eventCounterAddPosition.GetValue();
            }
            set
            {
                _eventCounterAddPosition.SetValue(value ? 1 : 0);
                OnPropertyChanged("EventCounterAddPosition");
            }
        }

        public bool EventCounterAddDistance
        {
            get
            {
                return 1 == _eventCounterAddDistance.GetValue();
            }
            set
            {
                _eventCounterAddDistance.SetValue(value ? 1 : 0);
                OnPropertyChanged("EventCounterAddDistance");
            }
        }

        public bool EventCounterAddText
        {
            get
            {
                return 1 == _eventCounterAddText.GetValue();
            }
            set
            {
                _eventCounterAddText.SetValue(value ? 1 : 0);
                OnPropertyChanged("EventCounterAddText");
            }
        }

        /// <summary>
        /// The only string proxy. It is read and written directly, with no conversion.
        /// </summary>
        public string EventCounterText
        {
            get
            {
                return _eventCounterText.GetValue();
            }
            set
            {
                _eventCounterText.SetValue(value);
                OnPropertyChanged("EventCounterText");
            }
        }

        /// <summary>
        /// Turns the 1 or 0 stored in the timer-active proxy into a bool, the same way the event
        /// counter flags do.
        /// </summary>
        public bool TimerActive
        {
            get
            {
                return 1 == _timerActive.GetValue();
            }
            set
            {
                _timerActive.SetValue(value ? 1 : 0);
                OnPropertyChanged("TimerActive");
            }
        }

        /// <summary>
        /// The interval is an int, while its bounds are doubles that come from the attribute
        /// values.
        /// </summary>
        public int TimerInterval
        {
            get
            {
                return _timerInterval.GetValue();
            }
            set
            {
                _timerInterval.SetValue(value);
                OnPropertyChanged("TimerInterval");
            }
        }

        /// <summary>
        /// Holds 3600 until the first User change of the interval parameter replaces it.
        /// </summary>
        public double TimerIntervalMaximum
        {
            get
            {
                return _timerIntervalMaximum;
            }
            set
            {
                _timerIntervalMaximum = value;
                OnPropertyChanged("TimerIntervalMaximum");
            }
        }

        public double TimerIntervalMinimum
        {
            get
            {
                return _timerIntervalMinimum;
            }
            set
            {
                _timerIntervalMinimum = value;
                OnPropertyChanged("TimerIntervalMinimum");
            }
        }

        /// <summary>
        /// Edits stay local until OnAcceptChanges sends them.
        /// </summary>
        public string ManualText
        {
            get
            {
                return _manualText;
            }
            set
            {
                _manualText = value;
                // Non-empty text marks the form dirty. Emptying the text again does not clear
                // HasChanges.
                if(_manualText != null && _manualText.Length > 0)
                    HasChanges = true;
            }
        }

        /// <summary>
        /// Exposes the same parameter object that OnAcceptChanges writes the manual text into.
        /// </summary>
        public WpfStringParameter LastAnnotationText => _annotationText;

        #endregion bindable properties
    }
}
