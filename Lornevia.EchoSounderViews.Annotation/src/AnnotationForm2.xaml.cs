/*
 * Code-behind and view model for a form that edits annotation settings held on a parameter server
 * and submits manual annotation text. The form creates its view model, sends the port-setup
 * button's clicks to it, and can start the system on-screen keyboard, which it asks to close when
 * the form closes. Pressing Enter in the text box copies the text into the view model and calls
 * OK. The view model binds each parameter proxy to a server path in InitializeParameters and then
 * subscribes. Its change handlers either refresh a bound property or enable Apply. AcceptChanges
 * writes pending manual text, with a timestamp, before the base commit.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;

namespace Lornevia.EchoSounderViews.Annotation
{
    /// <summary>
    /// Interaction logic for AnnotationForm2.xaml
    /// </summary>
    public partial class AnnotationForm2 : FormBase2
    {
        /// <summary>
        /// Holds the keyboard process started by OSK_Click so that OnClosed can close it. It is
        /// null until the button is first clicked, and each later click overwrites it, so only the
        /// most recent launch is tracked.
        /// </summary>
        private Process oskProcess;
        #region Construction
        /// <summary>
        /// InitializeComponent must run first, because formBottomLine and portSetup are XAML
        /// elements that only exist afterwards. ViewModel is then created and shown in the bottom
        /// line, and the port-setup button's Click goes straight to the view model's handler, not
        /// to this form.
        /// </summary>
        public AnnotationForm2() { 
            InitializeComponent();
            ViewModel = new AnnotationForm2ViewModel();
            formBottomLine.Content = ViewModel;
            portSetup.Click += ((AnnotationForm2ViewModel)ViewModel).portSetup_Click;
        }
        #endregion

        #region Event handlers
        /// <summary>
        /// Handler for on screen keyboard button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OSK_Click(object sender, RoutedEventArgs e)
        {
            // Launch the keyboard app
            oskProcess = ProcessUtilities.RunApplication(Environment.SystemDirectory + "\\osk.exe", "", ProcessWindowStyle.Normal, false);
            // Makes textInput the focused element within the Grid_1 focus scope, so that keys
            // typed on the keyboard that was just started land in the annotation text box.
            FocusManager.SetFocusedElement(Grid_1, textInput);
        }

        /// <summary>
        /// Closes the on-screen keyboard together with the form before running the base close
        /// handling.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            // Skips the close when the keyboard was never started or has already exited.
            // CloseMainWindow asks the keyboard window to close; it does not kill the process.
            if(oskProcess != null && false == oskProcess.HasExited)
            {
                oskProcess.CloseMainWindow();
            }
            base.OnClosed(e);
        }

        /// <summary>
        /// Handle when manual annotation text field is committed by 'Enter'
        /// </summary>
        private void TextInputKeyDown(object sender, KeyEventArgs e)
        {
            // Only Return with non-empty text commits, so pressing Enter on an empty box does
            // nothing. The casts assume this handler is attached to a TextBox.
            if (e.Key == Key.Return && ((TextBox)sender).Text.Length > 0)
            {
                // Enter annotation text
                ((AnnotationForm2ViewModel)ViewModel).ManualText = ((TextBox)sender).Text;
                ((IFormButtons)ViewModel).OK();
            }
        }
        #endregion
    }


    /// <summary>
    /// View model behind the annotation form. It keeps one parameter proxy per annotation setting
    /// plus the port overview, exposes them as bindable properties, and writes manual text to the
    /// annotation text parameter when changes are accepted.
    /// </summary>
    public class AnnotationForm2ViewModel : FormViewModel
    {
        /// <summary>
        /// Supplies the available-ports and annotation-port parameters. Both are registered in
        /// ParameterSet during InitializeParameters, and the annotation port drives
        /// portSetup_Click.
        /// </summary>
        private PortOverview portOverview = new PortOverview();
        /// <summary>
        /// Target of manual annotation text. It is written only in AcceptChanges and exposed
        /// unchanged through LastAnnotationText.
        /// </summary>
        private CommonAndInterfaces.Utility.Parameter.User.WpfStringParameter annotationText = new CommonAndInterfaces.Utility.Parameter.User.WpfStringParameter();
        private CommonAndInterfaces.Utility.Parameter.User.StringParameterProxy eventCounterText = new CommonAndInterfaces.Utility.Parameter.User.StringParameterProxy();
        /// <summary>
        /// Integer proxies. Those behind bool properties hold 1 for true and 0 for false;
        /// eventCounter and timerInterval hold plain numbers.
        /// </summary>
        private CommonAndInterfaces.Utility.Parameter.User.IntParameterProxy eventCounter = new CommonAndInterfaces.Utility.Parameter.User.IntParameterProxy();
        private CommonAndInterfaces.Utility.Parameter.User.IntParameterProxy eventCounterDecrease = new CommonAndInterfaces.Utility.Parameter.User.IntParameterProxy();
        private CommonAndInterfaces.Utility.Parameter.User.IntParameterProxy eventCounterAddNumber = new CommonAndInterfaces.Utility.Parameter.User.IntParameterProxy();
        private CommonAndInterfaces.Utility.Parameter.User.IntParameterProxy eventCounterAddTime = new CommonAndInterfaces.Utility.Parameter.User.IntParameterProxy();
        private CommonAndInterfaces.Utility.Parameter.User.IntParameterProxy eventCounterAddPosition = new CommonAndInterfaces.Utility.Parameter.User.IntParameterProxy();
        private CommonAndInterfaces.Utility.Parameter.User.IntParameterProxy eventCounterAddDistance = new CommonAndInterfaces.Utility.Parameter.User.IntParameterProxy();
        private CommonAndInterfaces.Utility.Parameter.User.IntParameterProxy eventCounterAddText = new CommonAndInterfaces.Utility.Parameter.User.IntParameterProxy();
        private CommonAndInterfaces.Utility.Parameter.User.IntParameterProxy timerActive = new CommonAndInterfaces.Utility.Parameter.User.IntParameterProxy();
        private CommonAndInterfaces.Utility.Parameter.User.IntParameterProxy timerInterval = new CommonAndInterfaces.Utility.Parameter.User.IntParameterProxy();
        /// <summary>
        /// Slider bounds for the event counter and the timer interval. The minimums start at 0 and
        /// the maximums at 1700 and 3600; the event handlers replace them with the Minimum and
        /// Maximum attributes the server sends.
        /// </summary>
        private double eventMinimum;
        private double eventMaximum = 1700.0;
        private double timerIntervalMinimum;
        private double timerIntervalMaximum = 3600.0;
        /// <summary>
        /// Pending manual text. It is written and then reset to empty in AcceptChanges, so a later
        /// Apply does not send it again.
        /// </summary>
        private string manualText = "";
        private string title = "";
        /// <summary>
        /// Starts as Visible, the default value of the Visibility enum, and becomes Collapsed only
        /// when the launch info asks for manual input only.
        /// </summary>
        private System.Windows.Visibility _showManualInputOnly;

        #region Construction
        /// <summary>
        /// Constructor.
        /// </summary>
        public AnnotationForm2ViewModel()
        {
            // These are the defaults for the full settings form; InitializeParameters replaces
            // both in manual-input-only mode.
            HelpId = "annotations.html";
            Title = LanguageManagement.LanguageTexts.Properties.Resources.Annotations_Generic;
        }
        #endregion
        
        #region Overrides of FormViewModel
        /// <summary>
        /// Send all changed values to the parameter server.
        /// </summary>
        /// <returns>Result of the base implementation.</returns>
        protected override bool AcceptChanges()
        {
            // Write annotation text
            if (manualText != null && manualText.Length > 0)
            {
                // Timestamps the text with DateTime.Now.ToFileTime(), the local time converted to
                // 100-nanosecond ticks since 1601 UTC, cast to ulong. Null or empty text is
                // skipped, so nothing is written unless text was entered.
                annotationText.SetByTime(manualText, (ulong)DateTime.Now.ToFileTime());
                manualText = "";
            }
            // The base commit runs after the text is written, whether or not there was text.
            return base.AcceptChanges();
        }

        /// <summary>
        /// Method called when the ViewModel should initialize all parameters.
        /// </summary>
        protected override void InitializeParameters()
        {
            // Server paths are built as manager or provider names joined by "/", for example
            // AnnotationManagerString + "/" + TimerActiveString.
            string AnnotationPath = CommonAndInterfaces.Interop.EKDefinitions.EKText.AnnotationManagerString + "/";
            string SensorIoControlPath = CommonAndInterfaces.Interop.EKDefinitions.EKText.SensorIOControlString + "/" + CommonAndInterfaces.Interop.EKDefinitions.EKText.SensorProviderString + "/";
            // portOverview is initialized with the parameter server before its AvailablePorts and
            // AnnotationPort are bound below.
            portOverview.Initialize(ParameterServer);
            // Each parameter follows the same pattern: Initialize binds the proxy to its path, the
            // result is added to ParameterSet, and a ValueChangeEvent handler is then attached.
            ParameterSet.Add(portOverview.AvailablePorts.Initialize(CommonAndInterfaces.Interop.EKDefinitions.EKText.SensorIOControlString + "/" + CommonAndInterfaces.Interop.EKDefinitions.EKText.PortProviderString + "/" + portOverview.AvailablePortsString));
            portOverview.AvailablePorts.ValueChangeEvent += portOverview.AvailablePortsValueChangeEvent;
            ParameterSet.Add(portOverview.AnnotationPort.Initialize(SensorIoControlPath + portOverview.AnnotationSensorString + "/" + portOverview.SensorPortNoString));
            portOverview.AnnotationPort.ValueChangeEvent += portOverview.AnnotationPortValueChangeEvent;
            ParameterSet.Add(annotationText.Initialize(AnnotationPath + CommonAndInterfaces.Interop.EKDefinitions.EKText.AnnotationTextString));
            ParameterSet.Add(timerActive.Initialize(AnnotationPath + CommonAndInterfaces.Interop.EKDefinitions.EKText.TimerActiveString));
            timerActive.ValueChangeEvent += timerActive_ValueChangeEvent;
            ParameterSet.Add(timerInterval.Initialize(AnnotationPath + CommonAndInterfaces.Interop.EKDefinitions.EKText.TimerIntervalString));
            timerInterval.ValueChangeEvent += timerInterval_ValueChangeEvent;
            ParameterSet.Add(eventCounterDecrease.Initialize(AnnotationPath + CommonAndInterfaces.Interop.EKDefinitions.EKText.EventCounterDecreaseString));
            eventCounterDecrease.ValueChangeEvent += eventCounterDecrease_ValueChangeEvent;
            ParameterSet.Add(eventCounterAddNumber.Initialize(AnnotationPath + CommonAndInterfaces.Interop.EKDefinitions.EKText.EventCounterAddNumberString));
            eventCounterAddNumber.ValueChangeEvent += eventCounterAddNumber_ValueChangeEvent;
            ParameterSet.Add(eventCounterAddTime.Initialize(AnnotationPath + CommonAndInterfaces.Interop.EKDefinitions.EKText.EventCounterAddTimeString));
            eventCounterAddTime.ValueChangeEvent += eventCounterAddTime_ValueChangeEvent;
            ParameterSet.Add(eventCounterAddPosition.Initialize(AnnotationPath + CommonAndInterfaces.Interop.EKDefinitions.EKText.EventCounterAddPositionString));
            eventCounterAddPosition.ValueChangeEvent += eventCounterAddPosition_ValueChangeEvent;
            ParameterSet.Add(eventCounterAddDistance.Initialize(AnnotationPath + CommonAndInterfaces.Interop.EKDefinitions.EKText.EventCounterAddDistanceString));
            eventCounterAddDistance.ValueChangeEvent += eventCounterAddDistance_ValueChangeEvent;
            ParameterSet.Add(eventCounterAddText.Initialize(AnnotationPath + CommonAndInterfaces.Interop.EKDefinitions.EKText.EventCounterAddTextString));
            eventCounterAddText.ValueChangeEvent += eventCounterAddText_ValueChangeEvent;
            ParameterSet.Add(eventCounterText.Initialize(AnnotationPath + CommonAndInterfaces.Interop.EKDefinitions.EKText.EventCounterTextString));
            eventCounterText.ValueChangeEvent += eventCounterText_ValueChangeEvent;
            ParameterSet.Add(eventCounter.Initialize(AnnotationPath + CommonAndInterfaces.Interop.EKDefinitions.EKText.EventCounterString));
            eventCounter.ValueChangeEvent += eventCounter_ValueChangeEvent;
            // Subscribe is called once every parameter above has been added to the set.
            ParameterSet.Subscribe(ServerApplicationPrefix);
            // In manual-input-only mode, the elements bound to ShowManualInputOnly and the Apply
            // button are collapsed, and the help page and title switch to the manual annotation
            // versions.
            if (LaunchInfo.Contains("ManualInputOnly"))
            {
                ShowManualInputOnly = System.Windows.Visibility.Collapsed;
                ApplyButtonVisibility = System.Windows.Visibility.Collapsed;
                HelpId = "manual_annotation.html";
                Title = LanguageManagement.LanguageTexts.Properties.Resources.ManualAnnotation_Generic;
            }
            // The base initialization runs last, after the parameters are subscribed and the mode
            // is chosen.
            base.InitializeParameters();

        }

        /// <summary>
        /// Opens the setup form that matches the current annotation port. It returns on a null port
        /// or the "none" value. A name starting with "Serial" opens the serial form, and one
        /// starting with "Lan" opens the LAN form. Any other name does nothing.
        /// </summary>
        internal void portSetup_Click(object sender, RoutedEventArgs e)
        {
            string port = portOverview.AnnotationPort.GetValue();

            if(null == port)
            {
                return;
            }
            if(port == CommonAndInterfaces.Interop.ParameterText.General.NoneString)
            {
                return;
            }
            
            if (port.StartsWith("Serial"))
            {
                SensorIoManagement.SensorMMI.SerialPortSetupForm serialPortForm = new SensorIoManagement.SensorMMI.SerialPortSetupForm();
                // The serial form receives the port name and portOverview.TranslateIO's result for
                // it as its arguments.
                serialPortForm.Initialize(ServiceProvider, null, new object[] { port, portOverview.TranslateIO(port) });
                serialPortForm.Show(null, false);
            }
            else if (port.StartsWith("Lan"))
            {
                SensorIoManagement.SensorMMI.LanPortSetup lanPortForm = new SensorIoManagement.SensorMMI.LanPortSetup();
                // The LAN form receives the port name twice, with two true flags and a null
                // between them.
                lanPortForm.Initialize(ServiceProvider, null, new object[] { port, true, true, null, port });
                lanPortForm.Show(null, false);
            }
        }

        /// <summary>
        /// Handle event counter value change.
        /// </summary>
        private void eventCounter_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // For a User change, reads the server's Minimum and Maximum attributes as boxed ints
            // and stores them as the slider bounds, then notifies EventCounter so the binding
            // rereads the proxy. A non-int attribute value would make the unboxing cast throw. Any
            // other change type only enables Apply.
            if (CommonAndInterfaces.ManagedInterfaces.ChangeType.User == args.changeType)
            {
                EventMinimum = (int)args.Attributes["Minimum"].Value;
                EventMaximum = (int)args.Attributes["Maximum"].Value;
                Notify("EventCounter");
            }
            else
            {
                ApplyIsEnabled = true;
            }
        }
        
        /// <summary>
        /// Handle decrease event counter value change.
        /// </summary>
        private void eventCounterDecrease_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // Same pattern as the event counter handler, without any bounds: a User change
            // refreshes the binding, and any other change enables Apply.
            if (CommonAndInterfaces.ManagedInterfaces.ChangeType.User == args.changeType)
            {
                Notify("EventCounterDecrease");
            }
            else
            {
                ApplyIsEnabled = true;
            }
        }

        /// <summary>
        /// Handle add event counter number value change.
        /// </summary>
        private void eventCounterAddNumber_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (CommonAndInterfaces.ManagedInterfaces.ChangeType.User == args.changeType)
            {
                Notify("EventCounterAddNumber");
            }
            else
            {
                ApplyIsEnabled = true;
            }
        }

        /// <summary>
        /// Handle event counter add time value change.
        /// </summary>
        private void eventCounterAddTime_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (CommonAndInterfaces.ManagedInterfaces.ChangeType.User == args.changeType)
            {
                Notify("EventCounterAddTime");
            }
            else
            {
                ApplyIsEnabled = true;
            }
        }

        /// <summary>
        /// Handle event counter add position value change.
        /// </summary>
        private void eventCounterAddPosition_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (CommonAndInterfaces.ManagedInterfaces.ChangeType.User == args.changeType)
            {
                Notify("EventCounterAddPosition");
            }
            else
            {
                ApplyIsEnabled = true;
            }
        }

        /// <summary>
        /// Handle event counter add distance value change.
        /// </summary>
        private void eventCounterAddDistance_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (CommonAndInterfaces.ManagedInterfaces.ChangeType.User == args.changeType)
            {
                Notify("EventCounterAddDistance");
            }
            else
            {
                ApplyIsEnabled = true;
            }
        }

        /// <summary>
        /// Handle event counter add text value change.
        /// </summary>
        private void eventCounterAddText_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (CommonAndInterfaces.ManagedInterfaces.ChangeType.User == args.changeType)
            {
                Notify("EventCounterAddText");
            }
            else
            {
                ApplyIsEnabled = true;
            }
        }
        
        
        /// <summary>
        /// Handle event counter text value change.
        /// </summary>
        private void eventCounterText_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (CommonAndInterfaces.ManagedInterfaces.ChangeType.User == args.changeType)
            {
                Notify("EventCounterText");
            }
            else
            {
                ApplyIsEnabled = true;
            }
        }

        /// <summary>
        /// Handle timer active value change.
        /// </summary>
        private void timerActive_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (CommonAndInterfaces.ManagedInterfaces.ChangeType.User == args.changeType)
            {
                Notify("TimerActive");
            }
            else
            {
                ApplyIsEnabled = true;
            }
        }

        /// <summary>
        /// Handle timer interval value change.
        /// </summary>
        private void timerInterval_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (CommonAndInterfaces.ManagedInterfaces.ChangeType.User == args.changeType)
            {
                // Same bounds refresh as in eventCounter_ValueChangeEvent, applied to the timer
                // interval slider.
                TimerIntervalMinimum = (int)args.Attributes["Minimum"].Value;
                TimerIntervalMaximum = (int)args.Attributes["Maximum"].Value;
                Notify("TimerInterval");
            }
            else
            {
                ApplyIsEnabled = true;
            }
        }
        #endregion

        #region Bindable Properties
        /// <summary>
        /// Exposes the whole PortOverview for binding the port list and the selected annotation
        /// port.
        /// </summary>
        public PortOverview AnnotationPort
        {
            get { return portOverview; }
        }
        /// <summary>
        /// The getter reads the proxy on each call instead of a cached copy. The setter writes the
        /// proxy and notifies bindings.
        /// </summary>
        public int EventCounter
        {
            get { return eventCounter.GetValue(); }
            set { eventCounter.SetValue(value); Notify("EventCounter"); }
        }

        /// <summary>
        /// Holds the event counter maximum value.
        /// </summary>
        public double EventMaximum
        {
            get { return eventMaximum; }
            set { eventMaximum = value; Notify("EventMaximum"); }
        }
    
        /// <summary>
        /// Holds the event counter minimum value.
        /// </summary>
        public double EventMinimum
        {
            get { return eventMinimum; }
            set { eventMinimum = value; Notify("EventMinimum"); }
        }

        /// <summary>
        /// Decrease event counter.
        /// </summary>
        public bool EventCounterDecrease
        {
            // The flag is true only when the proxy holds exactly 1, so 0, 2 or -1 all read as
            // false. The setter writes 1 or 0.
            get { return 1 == eventCounterDecrease.GetValue(); }
            set { eventCounterDecrease.SetValue( (value)?1:0); Notify("EventCounterDecrease"); }
        }
        
        /// <summary>
        /// Add a number to all annotations.
        /// </summary>
        public bool EventCounterAddNumber
        {
            get { return 1 == eventCounterAddNumber.GetValue(); }
            set { eventCounterAddNumber.SetValue((value) ? 1 : 0); Notify("EventCounterAddNumber"); }
        }
        
        /// <summary>
        /// Add time to all annotations.
        /// </summary>
        public bool EventCounterAddTime
        {
            get { return 1 == eventCounterAddTime.GetValue(); }
            set { eventCounterAddTime.SetValue((value) ? 1 : 0); Notify("EventCounterAddTime"); }
        }

        /// <summary>
        /// Add position to all annotations.
        /// </summary>
        public bool EventCounterAddPosition
        {
            get { return 1 == eventCounterAddPosition.GetValue(); }
            set { eventCounterAddPosition.SetValue((value) ? 1 : 0); Notify("EventCounterAddPosition"); }
        }
        
        /// <summary>
        /// Add distance to all annotations.
        /// </summary>
        public bool EventCounterAddDistance
        {
            get { return 1 == eventCounterAddDistance.GetValue(); }
            set { eventCounterAddDistance.SetValue((value) ? 1 : 0); Notify("EventCounterAddDistance"); }
        }
        
        /// <summary>
        /// Add text to all annotations.
        /// </summary>
        public bool EventCounterAddText
        {
            get { return 1 == eventCounterAddText.GetValue(); }
            set { eventCounterAddText.SetValue((value) ? 1 : 0); Notify("EventCounterAddText"); }
        }
        
        /// <summary>
        /// This text is added when adding text to annotation.
        /// </summary>
        public string EventCounterText
        {
            // Text that goes with EventCounterAddText. It is read from and written to the proxy
            // directly.
            get { return eventCounterText.GetValue(); }
            set { eventCounterText.SetValue(value); Notify("EventCounterText"); }
        }

        /// <summary>
        /// Timer active checkbox status.
        /// </summary>
        public bool TimerActive
        {
            // Stored on the server as 1 or 0, in the same way as the event counter flags.
            get { return 1 == timerActive.GetValue(); }
            set { timerActive.SetValue((value) ? 1 : 0); Notify("TimerActive"); }
        }

        /// <summary>
        /// Timer interval value. Annotations are added periodically with timer interval seconds.
        /// </summary>
        public int TimerInterval
        {
            // The interval is kept as an int in the proxy; the slider limits come from
            // TimerIntervalMinimum and TimerIntervalMaximum.
            get { return timerInterval.GetValue(); }
            set { timerInterval.SetValue(value); Notify("TimerInterval"); }
        }

        /// <summary>
        /// Timer interval maximum value.
        /// </summary>
        public double TimerIntervalMaximum
        {
            get { return timerIntervalMaximum; }
            set { timerIntervalMaximum = value; Notify("TimerIntervalMaximum"); }
        }

        /// <summary>
        /// Timer interval minimum value.
        /// </summary>
        public double TimerIntervalMinimum
        {
            get { return timerIntervalMinimum; }
            set { timerIntervalMinimum = value; Notify("TimerIntervalMinimum"); }
        }

        /// <summary>
        /// Holds the manual input text.
        /// </summary>
        public string ManualText
        {
            get { return manualText; }
            set 
            { 
                manualText = value;                
                // Apply is enabled only when the text has two or more characters. A single
                // character such as "A" is stored without enabling Apply, although AcceptChanges
                // would still write it. No change notification is raised here.
                if(manualText != null && manualText.Length > 1)
                {
                    ApplyIsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Returns the annotation text parameter object itself, so bindings see the value last
        /// written to the server.
        /// </summary>
        public CommonAndInterfaces.Utility.Parameter.User.WpfStringParameter LastAnnotationText
        {
            get{ return annotationText; }
        }

        /// <summary>
        /// The setter notifies so that bound elements collapse or reappear when
        /// InitializeParameters switches mode.
        /// </summary>
        public System.Windows.Visibility ShowManualInputOnly
        {
            get
            {
                return _showManualInputOnly;
            }
            set
            {
                _showManualInputOnly = value;
                Notify("ShowManualInputOnly");
            }
        }

        /// <summary>
        /// Notifies on set because the title is replaced after construction in manual-input-only
        /// mode.
        /// </summary>
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
                Notify("Title");
            }
        }
        #endregion
    }
}
