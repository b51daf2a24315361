/*
 * Backs an advanced ping transmit configuration dialog. It pulls an array of per-ping transmit
 * configurations from the IPingConfiguration service, shows the values of one selected ping
 * through bindable properties, and sends the edits back on accept. OnLoadMenuConfig supplies the
 * initial ping name. OnAcquireServices then fetches the array, loads value lists and ranges
 * (InitializeConfigurableValues) and current values (SetPingValues), subscribes for change
 * notifications and hooks the parameter change events. Property setters and PreMultiset change
 * events set HasChanges and build a semicolon-separated hint; OnAcceptChanges copies the edited
 * fields into the selected ping's array element and sends the whole array with that hint.
 * Switching ping, or a service notification carrying a new array, reloads the view values and
 * clears HasChanges.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

using Lornevia.FormsAndControls.CommonWpfControls.FormBase;
using Lornevia.FormsAndControls.CommonWpfControls;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.ManagedInterop;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Interop;
using GlobalStringRepository = Lornevia.CommonAndInterfaces.ManagedInterfaces.GlobalStringRepository;
using ParameterText = Lornevia.CommonAndInterfaces.Interop.ParameterText;

using System.Xml;


namespace Lornevia.FormsAndControls.WcfHmi.PingModeManagement
{
    // The implementation of this context is a bit different from e.g. TriggerMode, which dynamically adds parameters to the view 
    // model. Here we initially have the parameters and can subscribe to value change events when they have been updated.
    internal class AdvPingConfigurationViewModel3 : FormControlViewModel, IPersistStateDN, IPingConfigurationServiceClient
    {
        /// <summary>
        /// Raw double parameters behind the PulseBandWidth and PulseDuration adapters;
        /// SetPingValues writes them and UpdatePingTxConfigurationsArray reads them directly,
        /// bypassing the adapters.
        /// </summary>
        private readonly DoubleParameterProxy   _pulseBandW      = new DoubleParameterProxy();    
        private readonly DoubleParameterProxy   _pulseDuration   = new DoubleParameterProxy();
        /// <summary>
        /// Holds the name of the ping whose values are shown; its change event reloads ranges and
        /// values for the newly chosen ping.
        /// </summary>
        private readonly WpfStringParameter     _selectedPing    = new WpfStringParameter();
        /// <summary>
        /// Set only from the selected ping's configuration in SetPingValues and exposed through a
        /// getter only.
        /// </summary>
        private readonly WpfStringParameter     _parentArray     = new WpfStringParameter();

        // Dummy parameters to make new context work, due to beam pattern assumption they are not visible to the user
        private WpfStringParameter _bottomProfiling         = new WpfStringParameter();               
        private WpfStringParameter _horizontalTxDesc        = new WpfStringParameter();
        private WpfStringParameter _verticalTxDesc          = new WpfStringParameter();
        /// <summary>
        /// Created in OnAcquireServices before PreparePingValues runs, because
        /// InitializeConfigurableValues fills their value lists; until then the PulseBandWidth and
        /// PulseDuration getters return null.
        /// </summary>
        private DoubleWpfParameterAdapter _pulseBandWidthAdapter;
        private DoubleWpfParameterAdapter _pulseDurationAdapter;

        // Dummy view parameters
        private string _horizontalTxWeighting;       
        /// <summary>
        /// These strings are filled only by SetPingValues and exposed by getter-only properties, so
        /// the view shows them but cannot change them.
        /// </summary>
        private string _horizontalTxBw;            
        private string _verticalTxWeighting;        
        private string _verticalTxBw;               
        /// <summary>
        /// FocusMethod values stored as int; _focusTxX backs VerticalTxFocus and _focusTxY backs
        /// HorizontalTxFocus.
        /// </summary>
        private int _focusTxX;
        private int _focusTxY;
        /// <summary>
        /// Kept as int; the CombLength property exposes it as double and truncates on assignment.
        /// </summary>
        private int _combLength;
        /// <summary>
        /// 1 when the selected ping's CombLength.MaxValue exceeds 1, else 0; drives CombCandidate
        /// visibility.
        /// </summary>
        private int _isCombCandidate;                     
        /// <summary>
        /// Refreshed from the service's StatusText in PreparePingValues with SetValueNoNotify,
        /// followed by an explicit OnPropertyChanged.
        /// </summary>
        private readonly WpfStringParameter _statusText  = new WpfStringParameter();
        private readonly WpfStringParameter _trackerUsage = new WpfStringParameter();        
        private bool _enablePingParameters;
        /// <summary>
        /// The minimum and maximum fields bound the view's input ranges; these initial values apply
        /// only until InitializeConfigurableValues loads the selected ping's MinValue and MaxValue.
        /// </summary>
        private double _combBandWidthMaximum = 30000;
        private double _combBandWidthMinimum = 1000;        
        private double _combBeamWidthMinimum;        
        private double _combBeamWidthMaximum = 120;                            
        private double _combLengthMaximum = 9;        
        private double _combLengthMinimum = 1;             
        private double _decimationMaximum = 128;
        private double _decimationMinimum = 1;
        private double _frequencyMaximum = 12001;
        private double _frequencyMinimum = 70001;
        private WpfStringParameter _pulseForm = new WpfStringParameter();
        private Brush _statusTextColor = Brushes.Red;
        private double _tapering;
        private double _taperingMaximum = 49;
        private double _taperingMinimum;
        /// <summary>
        /// Accumulates the hint categories passed to Add2Hint and is sent with every accepted
        /// update.
        /// </summary>
        private string _hint = "";
        private double _decimation;
        private double _frequency;
        private double _combBandWidth;
        private double _combBeamWidth;
        /// <summary>
        /// The open time-frequency plot window, if any; DoOpenTFPlot closes it before opening a new
        /// one, and OnReleaseServices closes it.
        /// </summary>
        private TimeFrequencyPlot _tfp;
        private RelayCommand _openTFPlotCommand;

        // Imported service
        private IPingConfiguration _iPingConfig;

        /// <summary>
        /// The service's array of all ping configurations; UpdatePingTxConfigurationsArray edits
        /// the selected element in place, and NotifyPingTxConfigurationUpdated compares incoming
        /// arrays against it by reference.
        /// </summary>
        private PingTxConfiguration[] _pingTxConfigurations;
        /// <summary>
        /// Storage context received in LoadState_r; DoOpenTFPlot clones a "TimeFrequencyPlot"
        /// branch from it for the plot window.
        /// </summary>
        private IHierarchicalParameterStg _tfpStorage;
        /// <summary>
        /// Ping name read from the menu XML; stays empty if the attribute is missing.
        /// </summary>
        private string _pingName = "";

        /// <summary>
        /// Keyboard use is switched off and the help and form names are fixed here; services are
        /// acquired later in OnAcquireServices.
        /// </summary>
        public AdvPingConfigurationViewModel3(IFormService formService) : base(formService)
        {
            HelpId = "AdvancedPingConfiguration";
            Name = "AdvPingConfigurationViewModel";
            UseKeyboard = false;
        }

        /// <summary>
        /// Closes any plot window and unsubscribes from the service so its notifications no longer
        /// reach this instance, then lets the base class finish releasing.
        /// </summary>
        public override void OnReleaseServices()
        {
            if (_tfp != null)
                _tfp.Close();

            if (_iPingConfig != null)
                _iPingConfig.UnsubscribePingConfigurationChanges(this);

            base.OnReleaseServices();
        }

        public override void OnLoadMenuConfig(XmlNode menuNode)
        {
            try
            {
                // A missing PingName attribute makes the indexer return null, so .Value throws;
                // the catch logs it and _pingName keeps its previous value.
                _pingName = menuNode.Attributes["PingName"].Value;
            }
            catch (Exception)
            {
                Lornevia.CommonAndInterfaces.Utility.Logging.MsgLog.LogDebugMessage("Failed to get ping name from XML");
            }
        }

        /// <summary>
        /// The adapters must exist before PreparePingValues, which fills their value lists for the
        /// initial ping.
        /// </summary>
        public override void OnAcquireServices(object[] parameters)
        {
            // Each adapter wraps its raw parameter with the format "F1" and its own scale factor.
            _pulseBandWidthAdapter = new DoubleWpfParameterAdapter(_pulseBandW, "F1", 0.001);
            _pulseDurationAdapter  = new DoubleWpfParameterAdapter(_pulseDuration, "F1", 1000);
            

            _iPingConfig = (IPingConfiguration)ServiceProvider.GetService(typeof(IPingConfiguration));
            // Without the service nothing is loaded and _pingTxConfigurations stays null, but the
            // event hooks below are still attached.
            if (_iPingConfig == null)
            {
                MsgLog.LogDebugMessage("AdvPingConfigurationViewModel2: OnAcquireServices - Failed to get IPingConfiguration pointer");     
            }
            else
            {
                var pingTxConfigurations = _iPingConfig.GetPingTxConfigurations();
                // The menu-supplied ping name becomes the selection before any change handler is
                // hooked, so this SetValue does not trigger SelectedPingValueChangeEvent.
                _selectedPing.SetValue(_pingName);
                _pingTxConfigurations = pingTxConfigurations.PingTxConfiguration;
                EnablePingParameters = pingTxConfigurations.EnablePingParametersInDialog;

                // init true makes PreparePingValues load ranges and value lists as well as the
                // values.
                PreparePingValues(true);

                // Subscribe to get notifications
                _iPingConfig.SubscribePingConfigurationChanges(this);
            }

            // Hooked only after the initial load, so the SetValue calls made while loading do not
            // trigger a reload here.
            _selectedPing.ValueChangeEvent += SelectedPingValueChangeEvent;
            _pulseForm.ValueChangeEvent += PulseFormValueChangeEvent;
            // These edits only set HasChanges, and only for PreMultiset changes; unlike the
            // property setters they add nothing to the hint.
            _pulseBandW.ValueChangeEvent += EnableApplyValueChangeEvent;
            _pulseDuration.ValueChangeEvent += EnableApplyValueChangeEvent;
            _bottomProfiling.ValueChangeEvent += EnableApplyValueChangeEvent;
            _horizontalTxDesc.ValueChangeEvent += EnableApplyValueChangeEvent;
            _verticalTxDesc.ValueChangeEvent += EnableApplyValueChangeEvent;
        }

        /// <summary>
        /// Keeps the context only if it is an IHierarchicalParameterStg; otherwise _tfpStorage
        /// becomes null and DoOpenTFPlot logs instead of showing the plot.
        /// </summary>
        public void LoadState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            _tfpStorage = pUnkStateContext as IHierarchicalParameterStg;
            result = 0;
        }

        /// <summary>
        /// Nothing is persisted; the method only reports result 0.
        /// </summary>
        public void SaveState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            result = 0;
        }

        // this functions specifies actions performed if we perform an accept on the form.
        public override Boolean OnAcceptChanges()
        {
            // With no pending changes only the base accept runs. Otherwise the flag is cleared,
            // the edited fields are copied into the selected ping's array element, and the whole
            // array goes to the service.
            if (!HasChanges)
                return (base.OnAcceptChanges());
            HasChanges = false;

            // collects all configured data in an array inside the class
            UpdatePingTxConfigurationsArray();


            // encapsulates the hint strings into an array
            if (String.IsNullOrEmpty(_hint))
            {
                // With no recorded category, AnyString is sent; once the hint contains AnyString,
                // Add2Hint adds nothing further.
                Add2Hint(GlobalStringRepository.ConfigurationDatasetHint.AnyString);
            }
            // The full array is sent, not only the edited element, with SelectedPing naming the
            // ping whose values were changed.
            var pingTxConfigurations = new PingTxConfigurations {PingTxConfiguration = _pingTxConfigurations};
            pingTxConfigurations.SelectedPing = SelectedPingValue;
            _iPingConfig.UpdatePingTxConfiguration(pingTxConfigurations, _hint);
            return (base.OnAcceptChanges());
        }

        public ICommand OpenTFPlotCommand
        {
            // Created on first access and cached, so bindings always get the same command
            // instance.
            get { return _openTFPlotCommand ?? (_openTFPlotCommand = new RelayCommand(param => this.DoOpenTFPlot())); }
        }

        private void DoOpenTFPlot()
        {
            // Only one plot window is kept; the previous one is closed before a new one is
            // created.
            if (_tfp != null)
                _tfp.Close();

            _tfp = new TimeFrequencyPlot();

            if (_tfpStorage != null)
            {
                // The plot gets its own clone of the stored state under "TimeFrequencyPlot"; if no
                // storage was handed over, the plot is created but never shown.
                _tfp.Initialize(ServiceProvider, _tfpStorage.Clone("TimeFrequencyPlot"), null);
                _tfp.Show(ParentWindow, true);
            }
            else
            {
                MsgLog.LogDebugMessage("AdvPingConfigurationViewModel:DoOpenTFPlot - Failed to initialize TimeFrequencyPlot");
            }
        }

        private void SelectedPingValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // Value lists and ranges for the new ping are loaded before its values are written to
            // the view.
            InitializeConfigurableValues(args.parameterValue.ToString());
            SetPingValues(args.parameterValue.ToString());
        }

        private void PulseFormValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // Only PreMultiset changes count as operator edits; other change types are ignored.
            if (args.changeType != ChangeType.PreMultiset)
                return;

            HasChanges = true;

            // Notify view about change in pulsebandwidth 
            OnPropertyChanged("EnableBandwidth");
        }

        private void EnableApplyValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType != ChangeType.PreMultiset)
                return;

            HasChanges = true;
        }

        public WpfStringParameter SelectedPing { get { return _selectedPing; } }
        public string SelectedPingValue
        {
            // The value is the ping name; reading it does not consult the service.
            get { return _selectedPing.GetValue(); }
            set
            {
                try
                {
                    // Re-selecting the current ping does nothing, so the prompt below appears only
                    // for a real switch.
                    if (_selectedPing.GetValue() == value)
                    {
                        return;
                    }

                    if (HasChanges)
                    {
                        // OK applies pending edits before switching; Cancel discards them with
                        // ParameterSet.RejectChanges. In both cases the switch still goes ahead.
                        var result = Instantiator.CreateMessageBox().Show(ParentWindow,
                                                                               "Do you want to apply changes before switching ping?",
                                                                               "Switching Ping",
                                                                               MessageBoxButton.OKCancel, MessageBoxImage.Question);
                        if (result == MessageBoxResult.OK)
                        {
                            AcceptChanges();                            
                            HasChanges = false;
                        }
                        else
                        {
                            ParameterSet.RejectChanges();                            
                            HasChanges = false;
                        }
                    }

                    // An empty name leaves both the service and the selection unchanged.
                    if (!String.IsNullOrEmpty(value))
                    {
                        // The service is told first; setting _selectedPing then fires
                        // SelectedPingValueChangeEvent, which reloads ranges and values for the
                        // new ping.
                        _iPingConfig.SelectedPingName = value;
                        _selectedPing.SetValue(value);
                    }
                }
                catch (NullReferenceException ex)
                {
                    String.Concat("Exception in SelectedPing_value. ", ex.Message);
                }
            }
        }


        public WpfStringParameter PulseForm
        {
            get { return _pulseForm; }
            // Replacing the parameter object records a pulse-parameter hint and marks changes;
            // value edits on the existing object go through PulseFormValueChangeEvent instead.
            set
            {
                _pulseForm = value;
                OnPropertyChanged("PulseForm");

                // configured pulse parameter
                Add2Hint(GlobalStringRepository.ConfigurationDatasetHint.PulseParameterString);
                HasChanges = true;
            }
        }
        public WpfStringParameter ParentArray { get { return _parentArray; } }
        public DoubleWpfParameterAdapter PulseBandWidth
        {
            get { return _pulseBandWidthAdapter; }
            set
            {
                _pulseBandW.SetValue(Convert.ToDouble(value.Value));

                // configured pulse parameter
                Add2Hint(GlobalStringRepository.ConfigurationDatasetHint.PulseParameterString);
                HasChanges = true;
            }
        }

        public DoubleWpfParameterAdapter PulseDuration
        {
            get { return _pulseDurationAdapter; }
            // Same as PulseBandWidth: the value is converted and copied into _pulseDuration, and a
            // pulse-parameter hint is recorded.
            set
            {
                _pulseDuration.SetValue(Convert.ToDouble(value.Value));

                // configured pulse parameter
                Add2Hint(GlobalStringRepository.ConfigurationDatasetHint.PulseParameterString);
                HasChanges = true;
            }
        }
        public double Tapering
        {
            get { return _tapering; }
            // SetPingValues writes _tapering directly, so loading a ping neither adds a hint nor
            // sets HasChanges; only operator assignments do.
            set
            {
                _tapering = value;

                // configured pulse parameter
                Add2Hint(GlobalStringRepository.ConfigurationDatasetHint.PulseParameterString);
                HasChanges = true;

                OnPropertyChanged("Tapering");
            }
        }
        public double TaperingMinimum
        {
            get { return _taperingMinimum; }
            // The minimum and maximum setters only notify the view; they do not clamp the current
            // Tapering value.
            set
            {
                _taperingMinimum = value;
                OnPropertyChanged("TaperingMinimum");
            }
        }

        public double TaperingMaximum
        {
            get { return _taperingMaximum; }
            set
            {
                _taperingMaximum = value;
                OnPropertyChanged("TaperingMaximum");
            }
        }
        public double Decimation
        {
            get { return _decimation; }
            // Decimation is display-only: it sets no HasChanges and
            // UpdatePingTxConfigurationsArray does not write it back.
            set
            {
                _decimation = value;
                // read only value, not set by operator, no need for a hint
                OnPropertyChanged("Decimation");
            }
        }
        public double DecimationMinimum
        {
            get { return _decimationMinimum; }
            set
            {
                _decimationMinimum = value;
                OnPropertyChanged("DecimationMinimum");
            }
        }

        public double DecimationMaximum
        {
            get { return _decimationMaximum; }
            set
            {
                _decimationMaximum = value;
                OnPropertyChanged("DecimationMaximum");
            }
        }

        public double Frequency
        {
            get { return _frequency; }
            // As with Tapering, SetPingValues writes _frequency directly, so only operator edits
            // add a hint and set HasChanges.
            set
            {
                _frequency = value;

                // configured pulse parameter
                Add2Hint(GlobalStringRepository.ConfigurationDatasetHint.PulseParameterString);
                HasChanges = true;

                OnPropertyChanged("Frequency");
            }
        }

        public double FrequencyMinimum
        {
            get { return _frequencyMinimum; }
            // Assigned from the selected ping's Frequency.MinValue in
            // InitializeConfigurableValues.
            set
            {
                _frequencyMinimum = value;
                OnPropertyChanged("FrequencyMinimum");
            }
        }

        public double FrequencyMaximum
        {
            get { return _frequencyMaximum; }
            set
            {
                _frequencyMaximum = value;
                OnPropertyChanged("FrequencyMaximum");
            }
        }

        public WpfStringParameter BottomProfiling
        {
            get { return _bottomProfiling; }
            // Replacing the object records the profiling hint; value edits on the existing object
            // only set HasChanges through EnableApplyValueChangeEvent.
            set
            {
                _bottomProfiling = value;
                OnPropertyChanged("BottomProfiling");

                // configured profiling
                Add2Hint(GlobalStringRepository.ConfigurationDatasetHint.ProfilingString);
                HasChanges = true;
            }
        }

        public string HorizontalTxWeighting
        {
            get { return _horizontalTxWeighting; }
        }

        public string VerticalTxWeighting
        {
            get { return _verticalTxWeighting; }
        }
        public string HorizontalTxBw
        {
            get { return _horizontalTxBw; }
        }
        public string VerticalTxBw
        {
            get { return _verticalTxBw; }
        }

        public WpfStringParameter HorizontalTxDesc
        {
            // Horizontal maps to the Y fields of the ping configuration (BeamWidthDescriptionY),
            // vertical to the X fields.
            get { return _horizontalTxDesc; }
            set
            {
                _horizontalTxDesc = value;
                OnPropertyChanged("HorizontalTxDesc");

                // configured pulse parameter
                Add2Hint(GlobalStringRepository.ConfigurationDatasetHint.PulseParameterString);
                HasChanges = true;
            }
        }

        public WpfStringParameter VerticalTxDesc
        {
            get { return _verticalTxDesc; }
            set
            {
                _verticalTxDesc = value;
                OnPropertyChanged("VerticalTxDesc");

                // configured pulse parameter
                Add2Hint(GlobalStringRepository.ConfigurationDatasetHint.PulseParameterString);
                HasChanges = true;
            }
        }

        public WpfStringParameter StatusText
        {
            // Status text comes from the service, not from the ping configuration, and is
            // refreshed on each PreparePingValues.
            get { return _statusText; }
        }

        public Brush StatusTextColor
        {
            // Starts red; nothing here changes it except an external assignment through this
            // setter.
            get { return _statusTextColor; }
            set
            {
                _statusTextColor = value;
                OnPropertyChanged("StatusTextColor");
            }
        }

        public string HorizontalTxFocus
        {
            get
            {
                // Any stored value other than Directional is shown as "Defocussed".
                return _focusTxY == (int)FocusMethod.Directional  ? "Directional" : "Defocussed";
            }
            set
            {
                // Only the exact string "Defocussed" selects Defocussed; any other string, null
                // included, selects Directional. The focus is neither written back on accept nor
                // does it set HasChanges.
                _focusTxY = ( "Defocussed" == value ? (int)FocusMethod.Defocussed : (int)FocusMethod.Directional );
                OnPropertyChanged("HorizontalTxFocus");                
            }
        }

        public string VerticalTxFocus
        {
            get 
            {
                // Vertical focus reads _focusTxX, mirroring the X/Y mapping used for the vertical
                // beam fields.
                return _focusTxX == (int)FocusMethod.Directional ? "Directional" : "Defocussed";
            }
            set
            {
                _focusTxX = ("Defocussed" == value ? (int)FocusMethod.Defocussed : (int)FocusMethod.Directional);
                OnPropertyChanged("VerticalTxFocus");
            }
        }
        

        public double CombLength
        {
            get { return _combLength; }
            set
            {
                // The value is truncated for storage, but the beam width uses it untruncated: 3.7
                // stores 3 and sets CombBeamWidth to 37.
                _combLength = (int)value;                
                // beam size changes with number of active pings, we don't get back updated data.
                CombBeamWidth = value * 10;

                // configured number of pings
                Add2Hint(GlobalStringRepository.ConfigurationDatasetHint.NoPingsString);
                HasChanges = true;

                OnPropertyChanged("CombLength");
                // CombCandidate and CombBandwidthEnabled depend on the comb length, so the view is
                // told to re-query them.
                OnPropertyChanged("CombCandidate");
                OnPropertyChanged("CombBandwidthEnabled");
            }
        }

        public double CombLengthMinimum
        {
            get { return _combLengthMinimum; }
            // Assigned from CombLength.MinValue of the selected ping in
            // InitializeConfigurableValues.
            set
            {
                _combLengthMinimum = value;
                OnPropertyChanged("CombLengthMinimum");
            }
        }

        public double CombLengthMaximum
        {
            get { return _combLengthMaximum; }
            set
            {
                _combLengthMaximum = value;
                OnPropertyChanged("CombLengthMaximum");
            }
        }

        public double CombBandWidth
        {
            get { return _combBandWidth; }
            set
            {
                // Loaded directly into the field by SetPingValues, so only operator assignments
                // record the hint.
                _combBandWidth = value;

                // configured pulse parameter
                Add2Hint(GlobalStringRepository.ConfigurationDatasetHint.PulseParameterString);
                HasChanges = true;
                
                OnPropertyChanged("CombBandWidth");
            }
        }

        public double CombBandWidthMinimum
        {
            get { return _combBandWidthMinimum; }
            // Assigned from CombBandwidth.MinValue of the selected ping in
            // InitializeConfigurableValues.
            set
            {
                _combBandWidthMinimum = value;
                OnPropertyChanged("CombBandWidthMinimum");
            }
        }

        public double CombBandWidthMaximum
        {
            get { return _combBandWidthMaximum; }
            set
            {
                _combBandWidthMaximum = value;
                OnPropertyChanged("CombBandWidthMaximum");
            }
        }

        public double CombBeamWidth
        {
            get
            {
                // Below two pings the getter reports 0 whatever is stored: with a comb length of 1
                // and a stored 20 it returns 0, and UpdatePingTxConfigurationsArray writes that 0
                // back.
                if (_combLength > 1)
                    return _combBeamWidth;

                return 0;
            }
            set
            {
                // Stores the value as given, without clamping to CombBeamWidthMinimum or
                // CombBeamWidthMaximum.
                _combBeamWidth = value;

                // configured bearing
                Add2Hint(GlobalStringRepository.ConfigurationDatasetHint.BearingString);
                HasChanges = true;

                OnPropertyChanged("CombBeamWidth");                
            }
        }

        public double CombBeamWidthMinimum
        {
            get { return _combBeamWidthMinimum; }
            // Assigned from CombBeamwidth.MinValue of the selected ping in
            // InitializeConfigurableValues.
            set
            {
                _combBeamWidthMinimum = value;
                OnPropertyChanged("CombBeamWidthMinimum");
            }
        }

        public double CombBeamWidthMaximum
        {
            get { return _combBeamWidthMaximum; }
            set
            {
                _combBeamWidthMaximum = value;
                OnPropertyChanged("CombBeamWidthMaximum");
            }
        }

        public Boolean CombBandwidthEnabled
        {
            get
            {
                // A single-ping comb, or ping parameters disabled by the service, makes comb
                // bandwidth read-only.
                if (CombLength == 1.0 || !EnablePingParameters)
                    return false;
                return true;                
            }
        }

        public Visibility CombCandidate
        { get { return _isCombCandidate > 0.5 ? Visibility.Visible : Visibility.Hidden; } }
        /// <summary>
        /// Vertical transmit weighting is always shown.
        /// </summary>
        public Visibility VertTxWeightVisibility { get { return Visibility.Visible; } }

        public bool EnableBandwidth
        {
            get
            {
                // Bandwidth is editable only when ping parameters are enabled and the pulse form
                // is not the CW text.
                if (_enablePingParameters && _pulseForm.Value != ParameterText.BeamConfiguration.PulseFormCWText)
                    return true;
                return false;
            }            
        }

        public bool EnablePingParameters
        {
            get
            {
                return _enablePingParameters;
            }
            // Only this property is raised here; EnableBandwidth and CombBandwidthEnabled depend
            // on it and are refreshed by the SetPingValues call that follows each assignment when
            // the array is not empty.
            set
            {
                _enablePingParameters = value;
                OnPropertyChanged("EnablePingParameters");
            }
        }

        private void PreparePingValues(bool init = false)
        {
            // _pingTxConfigurations must not be null here; an empty array skips the ping list and
            // value loading but still refreshes the status text.
            if (_pingTxConfigurations.Length > 0)
            {
                BuildListOfPing();
            }

            if (init)
            {
                // Ranges and value lists are loaded only on the first load. Service notifications
                // reload values but keep the ranges from the earlier load.
                InitializeConfigurableValues(_selectedPing.Value);
            }

            _statusText.SetValueNoNotify(_iPingConfig.StatusText);
            OnPropertyChanged("StatusText");

            if (_pingTxConfigurations.Length > 0)
                SetPingValues(_selectedPing.Value);
        }

        private void BuildListOfPing()
        {
            _selectedPing.UpdateValueList(SelectedPingValue);
        }

        /// <summary>
        /// Writes the chosen ping's values into fields, or with SetValueNoNotify, so the setters'
        /// hints are not triggered. Each write is followed by its own property notification, and
        /// HasChanges is cleared at the end.
        /// </summary>
        private void SetPingValues(string selectedPing)
        {
            // find index in document nodes corresponding to selected ping
            var selectedIndex = 0;
            // Linear search by name. With pings "A" and "B", selecting "B" gives index 1; a name
            // that matches nothing leaves index 0, so the first ping's values are shown.
            for (int i = 0; i < _pingTxConfigurations.Count(); i++)
            {
                if(_pingTxConfigurations[i].PingName == selectedPing)
                {
                    selectedIndex = i;
                    break;
                }
                MsgLog.LogDebugMessage("AdvPingConfigurationViewModel2: SetPingValues - Failed to locate selected ping");
            }

            PulseForm.SetValueNoNotify(_pingTxConfigurations[selectedIndex].PulseForm.Value);
            OnPropertyChanged("PulseForm");
            _parentArray.SetValue(_pingTxConfigurations[selectedIndex].ParentArray);
            OnPropertyChanged("ParentArray");
            // Any change events from these SetValue calls reach only the handlers hooked in
            // OnAcquireServices, which act on PreMultiset changes alone.
            _pulseDuration.SetValue(_pingTxConfigurations[selectedIndex].PulseDuration.Value);
            OnPropertyChanged("PulseDuration");
            
            _pulseBandW.SetValue(_pingTxConfigurations[selectedIndex].PulseBandwidth.Value);
            OnPropertyChanged("PulseBandWidth");
            _tapering = _pingTxConfigurations[selectedIndex].PulseSlope.Value;
            OnPropertyChanged("Tapering");
            // Set through the property, which notifies the view but adds no hint and sets no
            // HasChanges.
            Decimation = _pingTxConfigurations[selectedIndex].DecimationFactor.Value;
            OnPropertyChanged("Decimation");
            _frequency = _pingTxConfigurations[selectedIndex].Frequency.Value;
            OnPropertyChanged("Frequency");
                       
            _horizontalTxDesc.SetValueNoNotify(_pingTxConfigurations[selectedIndex].BeamWidthDescriptionY.Value);
            OnPropertyChanged("HorizontalTxDesc");
            _horizontalTxBw = _pingTxConfigurations[selectedIndex].BeamWidthY.Value;
            OnPropertyChanged("HorizontalTxBw");
            _horizontalTxWeighting = _pingTxConfigurations[selectedIndex].BeamWeightY.Value;
            OnPropertyChanged("HorizontalTxWeighting");
            _focusTxY = _pingTxConfigurations[selectedIndex].TxFocusY.Value;
            OnPropertyChanged("HorizontalTxFocus");

            _verticalTxDesc.SetValueNoNotify(_pingTxConfigurations[selectedIndex].BeamWidthDescriptionX.Value);
            OnPropertyChanged("VerticalTxDesc");
            _verticalTxBw = _pingTxConfigurations[selectedIndex].BeamWidthX.Value;
            OnPropertyChanged("VerticalTxBw");
            _verticalTxWeighting = _pingTxConfigurations[selectedIndex].BeamWeightX.Value;
            OnPropertyChanged("VerticalTxWeighting");
            _focusTxX = _pingTxConfigurations[selectedIndex].TxFocusX.Value;
            OnPropertyChanged("VerticalTxFocus");

            _combLength = _pingTxConfigurations[selectedIndex].CombLength.Value;
            OnPropertyChanged("CombLength");
            _combBandWidth = _pingTxConfigurations[selectedIndex].CombBandwidth.Value;
            OnPropertyChanged("CombBandWidth");
            _combBeamWidth = _pingTxConfigurations[selectedIndex].CombBeamwidth.Value;
            OnPropertyChanged("CombBeamWidth");

            _bottomProfiling.SetValueNoNotify(_pingTxConfigurations[selectedIndex].BottomProfiling.Value);
            OnPropertyChanged("BottomProfiling");

            OnPropertyChanged("SelectedPingValue");
            // Asks the view to refresh TrackerUsage along with the other values.
            OnPropertyChanged("TrackerUsage");

            OnPropertyChanged("CombCandidate");
            OnPropertyChanged("CombBandwidthEnabled");

            OnPropertyChanged("EnableBandwidth");
            // Loading a ping is never treated as an edit, so a switch or notification leaves the
            // form clean.
            HasChanges = false;
        }

        /// <summary>
        /// Loads value lists and min/max bounds for the first ping with the given name. With a null
        /// array or no match, all lists and bounds stay as they were.
        /// </summary>
        private void InitializeConfigurableValues(string selectedPing)
        {
            if (_pingTxConfigurations == null)
                return;

		    foreach (var pingTxConfiguration in _pingTxConfigurations)
            {
                if (pingTxConfiguration.PingName != selectedPing)
                    continue;

                // The pulse form, duration, bandwidth, beam descriptions and bottom profiling get
                // their selectable values; the other fields get numeric bounds.
                _pulseForm.UpdateValueList(pingTxConfiguration.PulseForm.ValueList);

                _pulseDurationAdapter.UpdateValueListFromString(pingTxConfiguration.PulseDuration.ValueList);
                _pulseBandWidthAdapter.UpdateValueListFromString(pingTxConfiguration.PulseBandwidth.ValueList);

                _horizontalTxDesc.UpdateValueList(pingTxConfiguration.BeamWidthDescriptionY.ValueList);
                _verticalTxDesc.UpdateValueList(pingTxConfiguration.BeamWidthDescriptionX.ValueList);

                TaperingMaximum = pingTxConfiguration.PulseSlope.MaxValue;
                TaperingMinimum = pingTxConfiguration.PulseSlope.MinValue;

                FrequencyMaximum = pingTxConfiguration.Frequency.MaxValue;
                FrequencyMinimum = pingTxConfiguration.Frequency.MinValue;

                CombBandWidthMaximum = pingTxConfiguration.CombBandwidth.MaxValue;
                CombBandWidthMinimum = pingTxConfiguration.CombBandwidth.MinValue;

                CombLengthMaximum = pingTxConfiguration.CombLength.MaxValue;
                CombLengthMinimum = pingTxConfiguration.CombLength.MinValue;

                CombBeamWidthMaximum = pingTxConfiguration.CombBeamwidth.MaxValue;
                CombBeamWidthMinimum = pingTxConfiguration.CombBeamwidth.MinValue;

                _bottomProfiling.UpdateValueList(pingTxConfiguration.BottomProfiling.ValueList);
                // For example, CombLength.MaxValue 9 gives 1 (comb controls visible), and MaxValue
                // 1 gives 0 (hidden).
                _isCombCandidate = pingTxConfiguration.CombLength.MaxValue > 1 ? 1 : 0;
                break;
            }
        }

        /// <summary>
        /// Copies the view's editable values into the selected ping's element in place, so
        /// _pingTxConfigurations itself holds the edits before it is sent.
        /// </summary>
        private void UpdatePingTxConfigurationsArray()
        {
            // As this HMI interacts with one ping at the time we can change the value since it isn't sent back. 
            // Now we need to construct the message to be sendt to Nucleus so we copy in the remaining values.  
            
            // find index in document nodes for selected ping
            var selectedIndex = 0;

            // Same search as in SetPingValues, keyed on _selectedPing.Value; when nothing matches,
            // index 0 receives the values.
            for (int i = 0; i < _pingTxConfigurations.Count(); i++)
            {
                if (_pingTxConfigurations[i].PingName == _selectedPing.Value)
                {
                    selectedIndex = i;
                    break;
                }
                MsgLog.LogDebugMessage("AdvPingConfigurationViewModel2: SetPingValues - Failed to locate selected ping");
            }
            
            // Decimation, focus, beam widths and weightings, and parent array are not written
            // back; those elements keep the values the service sent.
            _pingTxConfigurations[selectedIndex].PulseForm.Value= _pulseForm.Value;
            _pingTxConfigurations[selectedIndex].PulseDuration.Value = _pulseDuration.GetValue();
            _pingTxConfigurations[selectedIndex].PulseBandwidth.Value = _pulseBandW.GetValue();
            _pingTxConfigurations[selectedIndex].PulseSlope.Value = Tapering;
            _pingTxConfigurations[selectedIndex].Frequency.Value = Frequency;

            _pingTxConfigurations[selectedIndex].BeamWidthDescriptionY.Value = HorizontalTxDesc.Value;
            _pingTxConfigurations[selectedIndex].BeamWidthDescriptionX.Value = VerticalTxDesc.Value;

            // CombBeamWidth goes through its getter, so a comb length of 1 or less writes 0.
            _pingTxConfigurations[selectedIndex].CombLength.Value = (int)CombLength;
            _pingTxConfigurations[selectedIndex].CombBandwidth.Value = CombBandWidth;
            _pingTxConfigurations[selectedIndex].CombBeamwidth.Value = CombBeamWidth;
            _pingTxConfigurations[selectedIndex].BottomProfiling.Value = _bottomProfiling.Value;
        }

        /// <summary>
        /// Appends a hint category unless it is empty, already contained (a substring match), or
        /// AnyString is already present. A ';' separator is added once the hint holds more than one
        /// character, so adding a second distinct category to a longer one gives "first;second".
        /// </summary>
        private void Add2Hint(string hint2Add)
        {
            if (String.IsNullOrEmpty(hint2Add))
                return;
            if (_hint.Contains(GlobalStringRepository.ConfigurationDatasetHint.AnyString) ||
                _hint.Contains(hint2Add))
                return;
            if (_hint.Length > 1)
                _hint += ";";
            _hint += hint2Add;
        }

#region INTERFACE_IMPLEMENTATIONS

        /// <summary>
        /// An identical array instance is ignored. A new instance replaces the local array and
        /// reloads values without init, which keeps earlier ranges and value lists and overwrites
        /// pending edits, since SetPingValues clears HasChanges.
        /// </summary>
        public void NotifyPingTxConfigurationUpdated(PingTxConfigurations pingTxConfigurations, string hint)
        {
            if (_pingTxConfigurations == pingTxConfigurations.PingTxConfiguration)
                return;
            _pingTxConfigurations = pingTxConfigurations.PingTxConfiguration;
            EnablePingParameters = pingTxConfigurations.EnablePingParametersInDialog;

            PreparePingValues();
        }

        /// <summary>
        /// Rx, transceiver and fan notifications of the service interface are accepted and ignored,
        /// because this view handles only transmit configuration.
        /// </summary>
        public void NotifyPingRxConfigurationUpdated(PingRxConfigurations pingRxConfigurations, string hint)
        {
            // Not implemented
        }

        public void NotifyTransceiverBasedRxConfigurationUpdated(TransceiverBasedRxConfigurations transceiversBasedRxConfiguration, string hint)
        {
            // Not implemented
        }

        public void NotifyFanConfigurationUpdated(ConfigurationData configuration, string hint)
        {
            // Not implemented
        }
#endregion
    }
}
