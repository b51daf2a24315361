/*
 * Backs a dialog for editing per-ping transmit settings, which are read from and written back to
 * an IPingConfiguration service. OnAcquireServices fetches the configuration array and the
 * selected ping name, fills the ping selection list, loads limits and value lists from the
 * selected entry, and copies that entry's values into the bound fields and parameters. User edits
 * set HasChanges and add a category to a hint string. OnAcceptChanges copies the edits back into
 * the selected array entry and sends the whole array with that hint. The service pushes later
 * updates through NotifyPingTxConfigurationUpdated until OnReleaseServices unsubscribes.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.FormsAndControls.CommonWpfControls;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;
using GlobalStringRepository = Lornevia.CommonAndInterfaces.ManagedInterfaces.GlobalStringRepository;
using ParameterText = Lornevia.CommonAndInterfaces.Interop.ParameterText;

namespace Lornevia.FormsAndControls.WcfHmi.PingModeManagement
{
    /// <summary>
    /// View model for the advanced ping dialog; it also receives service notifications and a
    /// persistence context that the time-frequency plot uses for storage.
    /// </summary>
    internal class AdvPingConfigurationViewModel2 : FormControlViewModel, IPersistStateDN, IPingConfigurationServiceClient
    {
        #region Private Fields
        /// <summary>
        /// Created in OnAcquireServices around _pulseBandW, and therefore null until then;
        /// InitializeConfigurableValues uses it to load value lists.
        /// </summary>
        private DoubleWpfParameterAdapter _pulseBandWidthAdapter;
        private DoubleWpfParameterAdapter _pulseDurationAdapter;

        /// <summary>
        /// The four transmit beam strings below are read-only for the view, are filled only by
        /// SetPingValues and are not written back on accept.
        /// </summary>
        private string _horizontalTxWeighting;
        private string _horizontalTxBw;
        private string _verticalTxWeighting;
        private string _verticalTxBw;
        /// <summary>
        /// Focus flags copied from TxFocusX/TxFocusY: 0 shows as "Directional" and any other value
        /// as "Defocussed"; X drives the vertical display and Y the horizontal one.
        /// </summary>
        private int _focusTxX;
        private int _focusTxY;
        private int _combLength;
        /// <summary>
        /// Holds 1 when the selected ping allows a comb length above 1 and 0 otherwise; read
        /// through CombCandidate.
        /// </summary>
        private int _isCombCandidate;
        private bool _enablePingParameters;
        /// <summary>
        /// The range defaults here are used until InitializeConfigurableValues replaces them with
        /// the selected entry's MinValue/MaxValue.
        /// </summary>
        private double _combBandWidthMaximum = 30000;
        private double _combBandWidthMinimum = 1000;
        private double _combBeamWidthMaximum = 120;
        private double _combBeamWidthMinimum;
        private double _combLengthMaximum = 9;
        private double _combLengthMinimum = 1;
        private double _decimationMaximum = 128;
        private double _decimationMinimum = 1;
        private double _frequencyMaximum = 12001;
        private double _frequencyMinimum = 70001;
        private double _taperingMaximum = 49;
        private double _taperingMinimum;

        private readonly DoubleParameterProxy _pulseBandW = new DoubleParameterProxy();
        private readonly DoubleParameterProxy _pulseDuration = new DoubleParameterProxy();
        private readonly WpfStringParameter _selectedPing = new WpfStringParameter();
        private WpfStringParameter _pulseForm = new WpfStringParameter();
        private readonly WpfStringParameter _parentArray = new WpfStringParameter();
        private WpfStringParameter _bottomProfiling = new WpfStringParameter();
        private WpfStringParameter _horizontalTxDesc = new WpfStringParameter();
        private WpfStringParameter _verticalTxDesc = new WpfStringParameter();
        private readonly WpfStringParameter _statusText = new WpfStringParameter();
        private readonly WpfStringParameter _trackerUsage = new WpfStringParameter();
        private Brush _statusTextColor = Brushes.Red;
        private TimeFrequencyPlot _tfp;
        private RelayCommand _openTFPlotCommand;

        /// <summary>
        /// Null when the service lookup fails; most of the methods below dereference it without a
        /// check.
        /// </summary>
        private IPingConfiguration _iPingConfig;
        /// <summary>
        /// Array from the service; edits are written into the selected element in place, and that
        /// same array is sent back on accept.
        /// </summary>
        private PingTxConfiguration[] _pingTxConfigurations;
        /// <summary>
        /// Change categories collected since the dialog opened, joined by ';'; nothing in this
        /// class clears it.
        /// </summary>
        private string _hint = "";

        /// <summary>
        /// Set only by LoadState_r; DoOpenTFPlot needs it to open the plot.
        /// </summary>
        private IHierarchicalParameterStg _tfpStorage;
        private double _tapering;
        private double _decimation;
        private double _frequency;
        private double _combBandWidth;
        private double _combBeamWidth;


        #endregion

        #region Constructor/Destructor/Setup

        public AdvPingConfigurationViewModel2(IFormService formService)
            : base(formService)
        {
            HelpId = "AdvancedPingConfiguration";
            Name = "AdvPingConfigurationViewModel";
            UseKeyboard = false;
        }

        /// <summary>
        /// Closes any open plot window and stops notifications before the base class releases its
        /// services.
        /// </summary>
        public override void OnReleaseServices()
        {
            if (_tfp != null)
                _tfp.Close();

            if(_iPingConfig != null)
                _iPingConfig.UnsubscribePingConfigurationChanges(this);

            base.OnReleaseServices();
        }

        /// <summary>
        /// Adapters are created first because PreparePingValues(true) calls
        /// InitializeConfigurableValues, which uses them. Handlers are attached last, so the
        /// SetValue calls during the initial load run with no handlers attached.
        /// </summary>
        public override void OnAcquireServices(object[] parameters)
        {
            _pulseBandWidthAdapter = new DoubleWpfParameterAdapter(_pulseBandW, "F1", 0.001);
            _pulseDurationAdapter = new DoubleWpfParameterAdapter(_pulseDuration, "F1", 1000);

            _iPingConfig = (IPingConfiguration)ServiceProvider.GetService(typeof(IPingConfiguration));
            if (_iPingConfig == null)
            {
                MsgLog.LogDebugMessage("AdvPingConfigurationViewModel2: OnAcquireServices - Failed to get IPingConfiguration pointer");
            }
            else
            {
                // One snapshot gives the ping array, the selected name and the flag that enables
                // editing in the dialog.
                var data = _iPingConfig.GetPingTxConfigurations();
                _selectedPing.SetValue(data.SelectedPing);
                _pingTxConfigurations = data.PingTxConfiguration;
                EnablePingParameters = data.EnablePingParametersInDialog;
                // init=true also loads value lists and min/max limits for the selected ping before
                // its values are shown.
                PreparePingValues(true);
                _iPingConfig.SubscribePingConfigurationChanges(this);
            }

            // A change of ping reloads lists and values; pulse form changes also refresh
            // EnableBandwidth; the other parameters only mark the dialog dirty.
            _selectedPing.ValueChangeEvent += SelectedPingValueChangeEvent;
            _pulseForm.ValueChangeEvent += PulseFormValueChangeEvent;
            _pulseBandW.ValueChangeEvent += EnableApplyValueChangeEvent;
            _pulseDuration.ValueChangeEvent += EnableApplyValueChangeEvent;
            _bottomProfiling.ValueChangeEvent += EnableApplyValueChangeEvent;
            _horizontalTxDesc.ValueChangeEvent += EnableApplyValueChangeEvent;
            _verticalTxDesc.ValueChangeEvent += EnableApplyValueChangeEvent;
        }

        #endregion

        #region Implementation of IPersistStateDN

        /// <summary>
        /// Keeps the hierarchical storage passed as context so that DoOpenTFPlot can give the plot
        /// a clone of it; always reports 0.
        /// </summary>
        public void LoadState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            _tfpStorage = pUnkStateContext as IHierarchicalParameterStg;
            result = 0;
        }

        /// <summary>
        /// Nothing is saved; always reports 0.
        /// </summary>
        public void SaveState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            result = 0;
        }
        #endregion
     
        #region Event handling
        /// <summary>
        /// With no pending changes only the base logic runs. Otherwise the flag is cleared first,
        /// the edits are copied into the selected array entry, and the array is sent with the hint;
        /// an empty hint becomes the generic "any" category, so the service never gets an empty
        /// hint.
        /// </summary>
        public override bool OnAcceptChanges()
        {
            if (!HasChanges)
                return base.OnAcceptChanges();

            HasChanges = false;
            UpdatePingTxConfigurationsArray();

            if (string.IsNullOrEmpty(_hint))
                Add2Hint(GlobalStringRepository.ConfigurationDatasetHint.AnyString);
            // Wraps the same array instance together with the current selection name.
            var pingTxConfigurations = new Lornevia.CommonAndInterfaces.TopsideApiDataTypes.PingTxConfigurations
            {
                PingTxConfiguration = _pingTxConfigurations,
                SelectedPing = SelectedPingValue
            };
            _iPingConfig.UpdatePingTxConfiguration(pingTxConfigurations, _hint);
            return base.OnAcceptChanges();
        }

        public ICommand OpenTFPlotCommand
        {
            // The command is created on first access and reused afterwards.
            get { return _openTFPlotCommand ?? (_openTFPlotCommand = new RelayCommand(param => DoOpenTFPlot())); }
        }

        /// <summary>
        /// Only one plot is kept: a plot that is already open is closed before the new one is made.
        /// Without a stored context the new plot is neither initialized nor shown, and only a debug
        /// message is logged.
        /// </summary>
        private void DoOpenTFPlot()
        {
            if (_tfp != null)
                _tfp.Close();

            _tfp = new TimeFrequencyPlot();

            if (_tfpStorage != null)
            {
                _tfp.Initialize(ServiceProvider, _tfpStorage.Clone("TimeFrequencyPlot"), null);
                _tfp.Show(ParentWindow, true);
            }
            else
                MsgLog.LogDebugMessage("AdvPingConfigurationViewModel:DoOpenTFPlot - Failed to initialize TimeFrequencyPlot");
        }

        /// <summary>
        /// Loads the limits and value lists for the newly chosen ping, then its values; an empty
        /// array skips the value copy, since SetPingValues would otherwise index element 0.
        /// </summary>
        private void SelectedPingValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            InitializeConfigurableValues(args.parameterValue.ToString());
            if (_pingTxConfigurations.Length != 0)
                SetPingValues(args.parameterValue.ToString());
        }

        /// <summary>
        /// Only user edits count. EnableBandwidth depends on the pulse form (CW disables it), so
        /// the view has to re-read it.
        /// </summary>
        private void PulseFormValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType != ChangeType.UserChanged)
                return;

            HasChanges = true;
            OnPropertyChanged("EnableBandwidth");
        }

        /// <summary>
        /// Shared handler: programmatic SetValue calls made during loading must not mark the dialog
        /// dirty, so other change types are ignored.
        /// </summary>
        private void EnableApplyValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType != ChangeType.UserChanged)
                return;

            HasChanges = true;
        }

        #endregion

        #region Properties
        public WpfStringParameter SelectedPing
        {
            get { return _selectedPing; }
        }
        /// <summary>
        /// Switching pings with unsaved edits asks first: OK applies them through AcceptChanges,
        /// Cancel discards them with ParameterSet.RejectChanges. Either way HasChanges ends false
        /// before the switch. Setting the current name again does nothing, and a null or empty
        /// value leaves the selection unchanged after the prompt.
        /// </summary>
        public string SelectedPingValue
        {
            get { return _selectedPing.GetValue(); }
            set
            {
                try
                {
                    if (_selectedPing.GetValue() == value) return;

                    if (HasChanges)
                    {
                        var resultat = Instantiator.CreateMessageBox().Show(ParentWindow, "Do you want to apply changes before switching ping?", "Switching Ping",
                            MessageBoxButton.OKCancel, MessageBoxImage.Question);

                        if (resultat == MessageBoxResult.OK)
                        {
                            //Save and apply the changes
                            AcceptChanges();
                            HasChanges = false;
                        }
                        else
                        {
                            ParameterSet.RejectChanges();
                            HasChanges = false;
                        }
                    }

                    if (!String.IsNullOrEmpty(value))
                    {
                        // The service is told about the new selection before the local parameter
                        // changes, and that local change raises the reload in
                        // SelectedPingValueChangeEvent.
                        _iPingConfig.SelectedPingName = value;
                        _selectedPing.SetValue(value);
                    }
                }
                catch (System.NullReferenceException e) { string.Concat("Exception in SelectedPing_value. ", e.Message); }

            }
        }

        /// <summary>
        /// Replacing the parameter object counts as a pulse change. The handler attached in
        /// OnAcquireServices stays on the old object.
        /// </summary>
        public WpfStringParameter PulseForm
        {
            get { return _pulseForm; }
            set
            {
                _pulseForm = value;
                OnPropertyChanged("PulseForm");
                Add2Hint(GlobalStringRepository.ConfigurationDatasetHint.PulseParameterString);
                HasChanges = true;
            }
        }

        public WpfStringParameter ParentArray
        {
            get { return _parentArray; }
        }

        /// <summary>
        /// The setter copies the numeric value into the shared proxy instead of replacing the
        /// adapter, so the binding keeps the same adapter instance.
        /// </summary>
        public DoubleWpfParameterAdapter PulseBandWidth
        {
            get { return _pulseBandWidthAdapter; }
            set
            {
                _pulseBandW.SetValue(Convert.ToDouble(value.Value));
                Add2Hint(GlobalStringRepository.ConfigurationDatasetHint.PulseParameterString);
                HasChanges = true;
            }
        }

        public DoubleWpfParameterAdapter PulseDuration
        {
            get { return _pulseDurationAdapter; }
            set
            {
                _pulseDuration.SetValue(Convert.ToDouble(value.Value));
                Add2Hint(GlobalStringRepository.ConfigurationDatasetHint.PulseParameterString);
                HasChanges = true;
            }
        }

        /// <summary>
        /// Setting through this property is a user edit: it adds the pulse hint and marks the
        /// dialog dirty. SetPingValues writes the field directly to avoid both.
        /// </summary>
        public double Tapering
        {
            get { return _tapering; }
            set
            {
                _tapering = value;
                Add2Hint(GlobalStringRepository.ConfigurationDatasetHint.PulseParameterString);
                HasChanges = true;
                OnPropertyChanged("Tapering");
            }
        }

        public double TaperingMinimum
        {
            get { return _taperingMinimum; }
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

        /// <summary>
        /// Unlike Tapering, Decimation does not mark changes, and it is not written back on accept.
        /// </summary>
        public double Decimation
        {
            get { return _decimation; }
            set
            {
                _decimation = value;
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

        /// <summary>
        /// Same edit rules as Tapering; SetPingValues writes the field directly.
        /// </summary>
        public double Frequency
        {
            get { return _frequency; }
            set
            {
                _frequency = value;
                Add2Hint(GlobalStringRepository.ConfigurationDatasetHint.PulseParameterString);
                HasChanges = true;
                OnPropertyChanged("Frequency");
            }
        }

        public double FrequencyMinimum
        {
            get { return _frequencyMinimum; }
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

        /// <summary>
        /// Replacing the object adds the profiling hint and marks the dialog dirty.
        /// </summary>
        public WpfStringParameter BottomProfiling
        {
            get { return _bottomProfiling; }
            set
            {
                _bottomProfiling = value;
                OnPropertyChanged("BottomProfiling");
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
            get { return _horizontalTxDesc; }
            set
            {
                _horizontalTxDesc = value;
                OnPropertyChanged("HorizontalTxDesc");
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
                Add2Hint(GlobalStringRepository.ConfigurationDatasetHint.PulseParameterString);
                HasChanges = true;
            }
        }

        public WpfStringParameter StatusText
        {
            get { return _statusText; }
        }

        public Brush StatusTextColor
        {
            get { return _statusTextColor; }
            set
            {
                _statusTextColor = value;
                OnPropertyChanged("StatusTextColor");
            }
        }


        /// <summary>
        /// Maps the Y focus flag to a display string; the setter stores 1 only for the exact text
        /// "Defocussed", and any other string stores 0. The setter marks no changes.
        /// </summary>
        public string HorizontalTxFocus
        {
            get
            {
                if (_focusTxY == 0) { return "Directional"; }
                return "Defocussed";
            }
            set
            {
                if ("Defocussed" == value) { _focusTxY = 1; }
                else { _focusTxY = 0; }
                OnPropertyChanged("HorizontalTxFocus");
            }
        }

        /// <summary>
        /// Same mapping as HorizontalTxFocus, using the X flag.
        /// </summary>
        public string VerticalTxFocus
        {
            get
            {
                if (_focusTxX == 0) { return "Directional"; }
                return "Defocussed";
            }
            set
            {
                if ("Defocussed" == value) { _focusTxX = 1; }
                else { _focusTxX = 0; }
                OnPropertyChanged("VerticalTxFocus");
            }
        }
        
        /// <summary>
        /// Exposed as double for the slider but stored as an int, so the fraction is truncated.
        /// Setting it also sets CombBeamWidth to ten times the raw value, for example 3 gives 30
        /// and 2.7 gives 27 while the length stored is 2. It then refreshes the properties that
        /// depend on the length.
        /// </summary>
        public double CombLength
        {
            get { return _combLength; }
            set
            {
                _combLength = (int)value;
                CombBeamWidth = value * 10;
                Add2Hint(GlobalStringRepository.ConfigurationDatasetHint.NoPingsString);
                HasChanges = true;
                OnPropertyChanged("CombLength");
                OnPropertyChanged("CombCandidate");
                OnPropertyChanged("CombBandwidthEnabled");
            }
        }

        public double CombLengthMinimum
        {
            get { return _combLengthMinimum; }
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
        
        /// <summary>
        /// Same edit rules as Tapering; SetPingValues writes the field directly.
        /// </summary>
        public double CombBandWidth
        {
            get { return _combBandWidth; }
            set
            {
                _combBandWidth = value;
                Add2Hint(GlobalStringRepository.ConfigurationDatasetHint.PulseParameterString);
                HasChanges = true;
                OnPropertyChanged("CombBandWidth");
            }
        }

        public double CombBandWidthMinimum
        {
            get { return _combBandWidthMinimum; }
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

        /// <summary>
        /// With a comb length of 0 or 1 the getter reports 0 whatever is stored;
        /// UpdatePingTxConfigurationsArray sends this reported value. Setting it adds the bearing
        /// hint.
        /// </summary>
        public double CombBeamWidth
        {
            get { return _combLength <= 1 ? 0 : _combBeamWidth; }
            set
            {
                _combBeamWidth = value;
                Add2Hint(GlobalStringRepository.ConfigurationDatasetHint.BearingString);
                HasChanges = true;
                OnPropertyChanged("CombBeamWidth");
            }
        }

        public double CombBeamWidthMinimum
        {
            get { return _combBeamWidthMinimum; }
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

        /// <summary>
        /// False when the comb length is exactly 1 or the dialog disables ping parameters; a length
        /// of 0 still gives true.
        /// </summary>
        public bool CombBandwidthEnabled
        {
            get
            {
                if (CombLength == 1 || !EnablePingParameters)
                    return false;
                return true;
            }
        }
        /// <summary>
        /// Hidden, not Collapsed, so the comb controls keep their layout space when the ping allows
        /// no comb.
        /// </summary>
        public Visibility CombCandidate
        {
            get
            {
                return _isCombCandidate > 0.5 ? Visibility.Visible : Visibility.Hidden;
            }
        }

        public Visibility VertTxWeightVisibility
        {
            get
            {
                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Bandwidth is editable only when ping parameters are enabled and the pulse form text
        /// differs from the CW text.
        /// </summary>
        public bool EnableBandwidth
        {
            get
            {
                //Disable Bandwidth for CW ping
                if (_enablePingParameters && _pulseForm.Value != ParameterText.BeamConfiguration.PulseFormCWText)
                    return true;
                return false;
            }
        }

        public bool EnablePingParameters
        {
            get { return _enablePingParameters; }
            set
            {
                _enablePingParameters = value;
                OnPropertyChanged("EnablePingParameters");
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Shared by the initial load (init=true) and service notifications (init=false). Value
        /// lists and limits are reloaded only when init is true. The status text is set without
        /// notification and then raised once.
        /// </summary>
        private void PreparePingValues(bool init = false)
        {
            // An empty configuration array leaves the ping value list and displayed values as
            // they were.
            if (_pingTxConfigurations.Length != 0)
                BuildListOfPing();

            if (init)
                InitializeConfigurableValues(_selectedPing.Value);

            StatusText.SetValueNoNotify(_iPingConfig.StatusText);
            OnPropertyChanged("StatusText");
            if (_pingTxConfigurations.Length != 0)
                SetPingValues(_selectedPing.Value);
        }

        /// <summary>
        /// Joins the ping names with the value-list separator, with none before the first name; for
        /// pings P1 and P2 the list is P1, the separator, then P2.
        /// </summary>
        private void BuildListOfPing()
        {
            var pingsList = "";
            for (var i = 0; i < _pingTxConfigurations.Count(); i++)
            {
                if (pingsList.Length > 0)
                    pingsList += ParameterText.ParamAttributes.ValueListSeparator;
                pingsList += _pingTxConfigurations[i].PingName;
            }

            _selectedPing.UpdateValueList(pingsList);
        }

        /// <summary>
        /// Shows the entry whose name matches; with no match, index stays 0 and the first entry is
        /// shown. String parameters use SetValueNoNotify and several fields are assigned directly,
        /// so the dirty flag and hint set by the property setters are bypassed. In particular,
        /// writing _combLength directly keeps the CombLength setter from replacing the stored beam
        /// width with ten times the length.
        /// </summary>
        private void SetPingValues(string selectedPing)
        {
            int index = 0;
            for (int i = 0; i < _pingTxConfigurations.Count(); i++)
            {
                if (_pingTxConfigurations[i].PingName == selectedPing)
                {
                    index = i;
                    break;
                }
                MsgLog.LogDebugMessage("AdvPingConfigurationViewModel2: SetPingValues - Failed to locate selected ping");
            }
            PulseForm.SetValueNoNotify(_pingTxConfigurations[index].PulseForm.Value);
            OnPropertyChanged("PulseForm");
            _parentArray.SetValue(_pingTxConfigurations[index].ParentArray);
            OnPropertyChanged("ParentArray");
            _pulseDuration.SetValue(_pingTxConfigurations[index].PulseDuration.Value);
            OnPropertyChanged("PulseDuration");
            _pulseBandW.SetValue(_pingTxConfigurations[index].PulseBandwidth.Value);
            OnPropertyChanged("PulseBandWidth");
            _tapering = _pingTxConfigurations[index].PulseSlope.Value;
            OnPropertyChanged("Tapering");
            // Goes through the property, which only raises PropertyChanged.
            Decimation = _pingTxConfigurations[index].DecimationFactor.Value;
            OnPropertyChanged("Decimation");
            _frequency = _pingTxConfigurations[index].Frequency.Value;
            OnPropertyChanged("Frequency");
            _horizontalTxDesc.SetValueNoNotify(_pingTxConfigurations[index].BeamWidthDescriptionY.Value);
            OnPropertyChanged("HorizontalTxDesc");
            _horizontalTxBw = _pingTxConfigurations[index].BeamWidthY.Value;
            OnPropertyChanged("HorizontalTxBw");
            _horizontalTxWeighting = _pingTxConfigurations[index].BeamWeightY.Value;
            OnPropertyChanged("HorizontalTxWeighting");
            _focusTxY = _pingTxConfigurations[index].TxFocusY.Value;
            OnPropertyChanged("HorizontalTxFocus");
            _verticalTxDesc.SetValueNoNotify(_pingTxConfigurations[index].BeamWidthDescriptionX.Value);
            OnPropertyChanged("VerticalTxDesc");
            _verticalTxBw = _pingTxConfigurations[index].BeamWidthX.Value;
            OnPropertyChanged("VerticalTxBw");
            _verticalTxWeighting = _pingTxConfigurations[index].BeamWeightX.Value;
            OnPropertyChanged("VerticalTxWeighting");
            _focusTxX = _pingTxConfigurations[index].TxFocusX.Value;
            OnPropertyChanged("VerticalTxFocus");
            _combLength = _pingTxConfigurations[index].CombLength.Value;
            OnPropertyChanged("CombLength");
            _combBandWidth = _pingTxConfigurations[index].CombBandwidth.Value;
            OnPropertyChanged("CombBandWidth");
            _combBeamWidth = _pingTxConfigurations[index].CombBeamwidth.Value;
            OnPropertyChanged("CombBeamWidth");
            _bottomProfiling.SetValueNoNotify(_pingTxConfigurations[index].BottomProfiling.Value);
            OnPropertyChanged("BottomProfiling");
            // Raises the derived properties that depend on the values just loaded.
            OnPropertyChanged("SelectedPingValue");
            OnPropertyChanged("TrackerUsage");
            OnPropertyChanged("CombCandidate");
            OnPropertyChanged("CombBandwidthEnabled");
            OnPropertyChanged("EnableBandwidth");
            // Clears any dirty state left from loading, so only later user edits count as changes.
            HasChanges = false;

        }

        /// <summary>
        /// Only the first entry whose name matches is used. With no match, or a null array, the
        /// previous lists and limits remain.
        /// </summary>
        private void InitializeConfigurableValues(string selectedPing)
        {
            if (_pingTxConfigurations == null)
                return;

            foreach (var config in _pingTxConfigurations)
            {
                if (config.PingName != selectedPing) continue;
                _pulseForm.UpdateValueList(config.PulseForm.ValueList);
                _pulseDurationAdapter.UpdateValueListFromString(config.PulseDuration.ValueList);
                _pulseBandWidthAdapter.UpdateValueListFromString(config.PulseBandwidth.ValueList);
                _horizontalTxDesc.UpdateValueList(config.BeamWidthDescriptionY.ValueList);
                _verticalTxDesc.UpdateValueList(config.BeamWidthDescriptionX.ValueList);
                
                TaperingMaximum = config.PulseSlope.MaxValue;
                TaperingMinimum = config.PulseSlope.MinValue;
                FrequencyMaximum = config.Frequency.MaxValue;
                FrequencyMinimum = config.Frequency.MinValue;
                
                CombBandWidthMaximum = config.CombBandwidth.MaxValue;
                CombBandWidthMinimum = config.CombBandwidth.MinValue;
                CombLengthMaximum = config.CombLength.MaxValue;
                CombLengthMinimum = config.CombLength.MinValue;
                CombBeamWidthMaximum = config.CombBeamwidth.MaxValue;
                CombBeamWidthMinimum = config.CombBeamwidth.MinValue;

                _bottomProfiling.UpdateValueList(config.BottomProfiling.ValueList);
                // A ping counts as a comb candidate when its maximum comb length is above 1; for
                // example a maximum of 1 hides the comb controls.
                _isCombCandidate = (config.CombLength.MaxValue > 1) ? 1 : 0;

                break;
            }
        }

        /// <summary>
        /// The reverse of SetPingValues for the editable values. It uses the same lookup, falling
        /// back to the first entry, and writes into the shared array in place. Decimation, focus,
        /// weighting and beam-width strings are left as they were.
        /// </summary>
        private void UpdatePingTxConfigurationsArray()
        {
            var index = 0;
            for (int i = 0; i < _pingTxConfigurations.Count(); i++)
            {
                if (_pingTxConfigurations[i].PingName == _selectedPing.Value)
                {
                    index = i;
                    break;
                }
                MsgLog.LogDebugMessage("AdvPingConfigurationViewModel2: SetPingValues - Failed to locate selected ping");
            }
            _pingTxConfigurations[index].PulseForm.Value = PulseForm.Value;
            _pingTxConfigurations[index].PulseDuration.Value = _pulseDuration.GetValue();
            _pingTxConfigurations[index].PulseBandwidth.Value = _pulseBandW.GetValue();
            _pingTxConfigurations[index].PulseSlope.Value = Tapering;
            _pingTxConfigurations[index].Frequency.Value = Frequency;
            _pingTxConfigurations[index].BeamWidthDescriptionY.Value = HorizontalTxDesc.Value;
            _pingTxConfigurations[index].BeamWidthDescriptionX.Value = VerticalTxDesc.Value;
            _pingTxConfigurations[index].CombLength.Value = (int)CombLength;
            _pingTxConfigurations[index].CombBandwidth.Value = CombBandWidth;
            // Writes the reported value, which is 0 for comb lengths of 1 or less.
            _pingTxConfigurations[index].CombBeamwidth.Value = CombBeamWidth;
            _pingTxConfigurations[index].BottomProfiling.Value = _bottomProfiling.Value;
        }

        /// <summary>
        /// Adds a category once. Once the generic "any" category is present, nothing more is added.
        /// A ';' goes before the new text only when the existing hint is longer than one character,
        /// so for categories X then Y the result is X;Y.
        /// </summary>
        private void Add2Hint(string hint2Add)
        {
            if (string.IsNullOrEmpty(hint2Add))
                return;

            if (_hint.Contains(GlobalStringRepository.ConfigurationDatasetHint.AnyString)
                || _hint.Contains(hint2Add))
                return;

            if (_hint.Length > 1)
                _hint += ";";
            _hint += hint2Add;
        }

        #endregion

        #region Implementation of IPingConfigurationServiceClient
        /// <summary>
        /// If the incoming array is the same instance already held, nothing is refreshed. Otherwise
        /// the new array is taken over, and the selection and enable flag are updated before
        /// PreparePingValues redraws without reloading the limits.
        /// </summary>
        public void NotifyPingTxConfigurationUpdated(PingTxConfigurations pingTxConfigurations, string hint)
        {
            if(_pingTxConfigurations == pingTxConfigurations.PingTxConfiguration)
                return;
            
            _pingTxConfigurations = pingTxConfigurations.PingTxConfiguration;
            _selectedPing.SetValue(pingTxConfigurations.SelectedPing);
            EnablePingParameters = pingTxConfigurations.EnablePingParametersInDialog;
            PreparePingValues();
        }

        /// <summary>
        /// Receive-side, transceiver and fan updates are ignored here.
        /// </summary>
        public void NotifyPingRxConfigurationUpdated(PingRxConfigurations pingRxConfigurations, string hint)
        {
        }

        public void NotifyTransceiverBasedRxConfigurationUpdated(TransceiverBasedRxConfigurations transceiversBasedRxConfiguration, string hint)
        {
        }

        public void NotifyFanConfigurationUpdated(ConfigurationData configuration, string hint)
        {
        }

        #endregion

    }
}
