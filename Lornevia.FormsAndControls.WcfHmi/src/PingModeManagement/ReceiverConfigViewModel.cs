/*
 * Lets the user edit the receiver settings for one transceiver array, selected by _arrName, which
 * defaults to "SHH" or comes from the menu XML. On service acquisition it reads the
 * transceiver-based RX configuration array from IPingConfiguration and copies the matching entry's
 * limits and values into bindable parameters. It then subscribes to the service's change
 * notifications and to the parameters' own change events. Each user edit sets HasChanges and adds
 * a dataset hint, and OnAcceptChanges writes the edited values into the shared array entry and
 * sends the whole array with the collected hints. For any array other than "SHV", the tilt value
 * and its limits are shown with their sign inverted.
 */
using System;
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;
using GlobalStringRepository = Lornevia.CommonAndInterfaces.ManagedInterfaces.GlobalStringRepository;

namespace Lornevia.FormsAndControls.WcfHmi.PingModeManagement
{
    /// <summary>
    /// Implementing IPingConfigurationServiceClient lets the configuration service push new
    /// transceiver-based RX configurations back into the open dialog.
    /// </summary>
    public class ReceiverConfigViewModel : FormControlViewModel, IPingConfigurationServiceClient
    {
        /// <summary>
        /// These hold the X and Y beam weighting selections. Their value lists come from the
        /// matching entry's BeamWidthDescription lists, and a value containing "1element" disables
        /// the tilt/bearing control.
        /// </summary>
        private WpfStringParameter _rxWeightX = new WpfStringParameter();
        private WpfStringParameter _rxWeightY = new WpfStringParameter();

        private double _tvgBMinimum;
        private bool _enableRxParameters;

        /// <summary>
        /// These are the TVG A, B and C coefficients. The min/max fields next to them hold defaults
        /// until SetMinMaxLimits replaces them with the selected array's limits.
        /// </summary>
        private readonly DoubleParameterProxy _tvgA = new DoubleParameterProxy();
        private double _tvgAMinimum = 10.0;
        private double _tvgAMaximum = 50.0;
        private readonly DoubleParameterProxy _tvgB = new DoubleParameterProxy();
        private double _tvgBMaximum = 40.0;
        private readonly DoubleParameterProxy _tvgC = new DoubleParameterProxy();
        private double _tvgCMinimum = -5.0;
        private double _tvgCMaximum = 5.0;

        private readonly DoubleParameterProxy _rxTiltBearing = new DoubleParameterProxy();
        private double _rxTiltBearingMinimum = -10.0;
        private double _rxTiltBearingMaximum = 10.0;
        /// <summary>
        /// This is the sign applied between the stored tilt/bearing value and the shown one. It is
        /// 1.0 for "SHV", and SetValues sets it to -1.0 for any other array, so a stored 3 is shown
        /// as -3.
        /// </summary>
        private double _tiltDefinition = 1.0;
        
        /// <summary>
        /// This names the entry of _transceiverBasedRxConfigurations that the dialog edits; every
        /// lookup compares it with TransceiverName.
        /// </summary>
        private readonly WpfStringParameter _arrName = new WpfStringParameter();
        private readonly WpfStringParameter _labelTiltBearing = new WpfStringParameter();

        private IPingConfiguration _iPingConfig;
        /// <summary>
        /// This is the array received from the service. OnAcceptChanges changes one entry in place
        /// and sends the whole array back.
        /// </summary>
        private TransceiverBasedRxConfiguration[] _transceiverBasedRxConfigurations;

        /// <summary>
        /// This collects semicolon-separated dataset hints from edits since the last accept. They
        /// are passed with the update and then cleared.
        /// </summary>
        private string _hint = "";

        /// <summary>
        /// When this is false, TvgB reads as 0. The TvgA setter switches it.
        /// </summary>
        private bool _tvgEnabled = true;


        public ReceiverConfigViewModel(IFormService formService) : base(formService)
        {
            HelpId = "HorizontalReceiverConfig";
            Name = "ReceiverConfigViewModel";
        }

        public override void OnAcquireServices(object[] parameters)
        {
            // If the service is missing, nothing is loaded or subscribed, but the edit handlers
            // below are still attached.
            _iPingConfig = (IPingConfiguration) ServiceProvider.GetService(typeof (IPingConfiguration));
            if (_iPingConfig == null)
            {
                MsgLog.LogDebugMessage("ReceiverConfigViewModel: OnAcquireServices - Failed to get IPingConfiguration pointer");
            }
            else
            {
                // "SHH" is used only if OnLoadMenuConfig has not already supplied an ArrayName.
                if (string.IsNullOrEmpty(_arrName.Value))
                    _arrName.SetValue("SHH");

                var config = _iPingConfig.GetTransceiverBasedRxConfiguration();
                _transceiverBasedRxConfigurations = config.TransceiverBasedRxConfiguration;
                EnableRxParameters = config.EnableParametersInDialog;
                // SetMinMaxLimits loads the ranges and weighting value lists, and SetValues then
                // loads the current values, the label and the tilt sign.
                SetMinMaxLimits();
                SetValues();

                _iPingConfig.SubscribePingConfigurationChanges(this);
            }

            // The handlers are attached only after the initial values are loaded, so loading from
            // the service does not reach them and does not mark the dialog as changed.
            _rxWeightX.ValueChangeEvent += weighting_ValueChangeEvent;
            _rxWeightY.ValueChangeEvent += weighting_ValueChangeEvent;
            _tvgA.ValueChangeEvent += tvg_ValueChangeEvent;
            _tvgB.ValueChangeEvent += tvg_ValueChangeEvent;
            _tvgC.ValueChangeEvent += tvg_ValueChangeEvent;
            _rxTiltBearing.ValueChangeEvent += rxTilt_Bearing_ValueChangeEvent;

            base.OnAcquireServices(parameters);
        }

        public override void OnReleaseServices()
        {
            // This unsubscribes only when acquisition actually found the service.
            if (_iPingConfig != null)
                _iPingConfig.UnsubscribePingConfigurationChanges(this);
            base.OnReleaseServices();
        }

        public override void OnLoadMenuConfig(XmlNode menuNode)
        {
            // A non-empty ArrayName attribute replaces the current array; a missing or empty one
            // keeps it.
            string arr = XmlUtilities.GetXmlAttribute(menuNode, "ArrayName");
            if (!string.IsNullOrEmpty(arr))
                _arrName.SetValue(arr);

            // The help topic follows the array: "SHH" gets the horizontal page and any other name
            // gets the vertical one.
            HelpId = (_arrName.Value == "SHH") ? "HorizontalReceiverConfig" : "VerticalReceiverConfig";
            base.OnLoadMenuConfig(menuNode);
        }

        public override bool OnAcceptChanges()
        {
            // If nothing was edited, nothing is sent to the service.
            if (HasChanges == false)
                return base.OnAcceptChanges();

            HasChanges = false;

            // The edited values must be copied into the array entry before the whole array is
            // wrapped for the service.
            UpdateTransceiverBasedRxConfigurationsArray();
            var rxConfigurations = new TransceiverBasedRxConfigurations
                {
                    TransceiverBasedRxConfiguration = _transceiverBasedRxConfigurations
                };

            _iPingConfig.UpdateTransceiverBasedRxConfiguration(rxConfigurations, _hint);
            // Clearing the hint makes the next batch of edits start a fresh list.
            _hint = "";

            return base.OnAcceptChanges();
        }

        /// <summary>
        /// A weighting edit also re-evaluates EnableTiltBearingParameter, because a "1element"
        /// weighting disables tilt/bearing.
        /// </summary>
        private void weighting_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            HasChanges = true;
            _hint = Add2Hint(_hint, GlobalStringRepository.ConfigurationDatasetHint.AnyString);
            OnPropertyChanged("EnableTiltBearingParameter");
        }

        /// <summary>
        /// A tilt/bearing edit adds two hints, the tilt hint and the RX steering hint.
        /// </summary>
        private void rxTilt_Bearing_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            HasChanges = true;
            _hint = Add2Hint(_hint, GlobalStringRepository.ConfigurationDatasetHint.TiltString);
            _hint = Add2Hint(_hint, GlobalStringRepository.ConfigurationDatasetHint.RxSteeringString);
        }

        private void tvg_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            HasChanges = true;
            _hint = Add2Hint(_hint, GlobalStringRepository.ConfigurationDatasetHint.TvgString);
        }


        public WpfStringParameter SelectedArray
        {
            get { return _arrName; }
        }

        public WpfStringParameter RxWeightX
        {
            get { return _rxWeightX; }
            set
            {
                _rxWeightX = value;
                OnPropertyChanged("RxWeightX");
            }
        }

        public WpfStringParameter RxWeightY
        {
            get { return _rxWeightY; }
            set
            {
                _rxWeightY = value;
                OnPropertyChanged("RxWeightY");
            }
        }

        public double TvgA
        {
            get { return _tvgA.GetValue(); }
            set
            {
                _tvgA.SetValue(value);
                // A TVG A value exactly equal to its minimum turns TVG off, which makes TvgB read
                // as 0. Any other value turns TVG back on.
                if (value == _tvgAMinimum)
                    TvgEnabled = false;
                else
                    TvgEnabled = true;
                OnPropertyChanged("TvgA");
            }
        }

        public double TvgAMinimum
        {
            get { return _tvgAMinimum; }
            set
            {
                _tvgAMinimum = value;
                OnPropertyChanged("TvgAMinimum");
            }
        }

        public double TvgAMaximum
        {
            get { return _tvgAMaximum; }
            set
            {
                _tvgAMaximum = value;
                OnPropertyChanged("TvgAMaximum");
            }
        }

        public double TvgB
        {
            get
            {
                // While TVG is off, only the shown B is 0. The stored B value is unchanged and is
                // still what OnAcceptChanges sends.
                if (_tvgEnabled == false)
                    return 0;
                return _tvgB.GetValue();
            }
            set
            {
                _tvgB.SetValue(value);
                OnPropertyChanged("TvgB");
            }
        }

        public double TvgBMinimum
        {
            get { return _tvgBMinimum; }
            set
            {
                _tvgBMinimum = value;
                OnPropertyChanged("TvgBMinimum");
            }
        }

        public double TvgBMaximum
        {
            get { return _tvgBMaximum; }
            set
            {
                _tvgBMaximum = value;
                OnPropertyChanged("TvgBMaximum");
            }
        }

        public double TvgC
        {
            get { return _tvgC.GetValue(); }
            set
            {
                _tvgC.SetValue(value);
                OnPropertyChanged("TvgC");
            }
        }

        public double TvgCMinimum
        {
            get { return _tvgCMinimum; }
            set
            {
                _tvgCMinimum = value;
                OnPropertyChanged("TvgCMinimum");
            }
        }

        public double TvgCMaximum
        {
            get { return _tvgCMaximum; }
            set
            {
                _tvgCMaximum = value;
                OnPropertyChanged("TvgCMaximum");
            }
        }

        public bool TvgEnabled
        {
            get { return _tvgEnabled; }
            set
            {
                _tvgEnabled = value;
                OnPropertyChanged("TvgEnabled");
                // TvgB's getter depends on this flag, so its binding is told to read it again.
                OnPropertyChanged("TvgB");
            }
        }

        public double RxTiltBearing
        {
            // Values pass through _tiltDefinition in both directions. For a non-"SHV" array,
            // entering 4 stores -4, and a stored -4 reads as 4.
            get { return _tiltDefinition * _rxTiltBearing.GetValue(); }
            set
            {
                _rxTiltBearing.SetValue(_tiltDefinition * value);
                OnPropertyChanged("RxTiltBearing");
            }
        }

        public double RxTiltBearingMinimum
        {
            get { return _rxTiltBearingMinimum; }
            set
            {
                // The setter applies the sign; SetMinMaxLimits writes the field directly and
                // applies the sign there.
                _rxTiltBearingMinimum = _tiltDefinition * value;
                OnPropertyChanged("RxTiltBearingMinimum");
            }
        }

        public double RxTiltBearingMaximum
        {
            get { return _rxTiltBearingMaximum; }
            set
            {
                _rxTiltBearingMaximum = _tiltDefinition * value;
                OnPropertyChanged("RxTiltBearingMaximum");
            }
        }

        public WpfStringParameter LabelTiltbearing
        {
            get { return _labelTiltBearing; }
        }

        public bool EnableRxParameters
        {
            get { return _enableRxParameters; }
            set
            {
                _enableRxParameters = value;
                OnPropertyChanged("EnableRxParameters");
                // EnableTiltBearingParameter depends on this flag, so it is re-notified too.
                OnPropertyChanged("EnableTiltBearingParameter");
            }
        }

        public bool EnableTiltBearingParameter
        {
            get
            {
                // Tilt/bearing is editable only when RX parameters are enabled and neither
                // weighting value contains "1element". When a weighting does contain it, reading
                // this property also sets RxTiltBearing to 0 before returning false.
                if (EnableRxParameters  == false 
                    || RxWeightX.Value.Contains("1element") 
                    || RxWeightY.Value.Contains("1element"))
                {
                    if (RxWeightX.Value.Contains("1element") || RxWeightY.Value.Contains("1element"))
                        RxTiltBearing = 0;
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// This copies the weighting value lists and the TVG and tilt/bearing ranges from each
        /// entry whose TransceiverName matches _arrName. With several matches the last one wins,
        /// and with none the current limits stay. The notifications are raised in either case.
        /// </summary>
        private void SetMinMaxLimits()
        {
            if (_transceiverBasedRxConfigurations == null)
                return;

            foreach (TransceiverBasedRxConfiguration currentOne in _transceiverBasedRxConfigurations)
            {
                if (currentOne.TransceiverName != _arrName.Value)
                    continue;

                _rxWeightX.UpdateValueList(currentOne.BeamWidthDescriptionX.ValueList);
                _rxWeightY.UpdateValueList(currentOne.BeamWidthDescriptionY.ValueList);
                _tvgAMaximum = currentOne.TvgA.MaxValue;
                _tvgAMinimum = currentOne.TvgA.MinValue;
                _tvgBMaximum = currentOne.TvgB.MaxValue;
                _tvgBMinimum = currentOne.TvgB.MinValue;
                _tvgCMaximum = currentOne.TvgC.MaxValue;
                _tvgCMinimum = currentOne.TvgC.MinValue;
                // For "SHV" the TiltHcs range is used as it is. For other arrays it is negated and
                // swapped to fit the inverted display, so TiltHcs -10..15 becomes -15..10.
                if (_arrName.Value == "SHV")
                {
                    _rxTiltBearingMaximum = currentOne.TiltHcs.MaxValue;
                    _rxTiltBearingMinimum = currentOne.TiltHcs.MinValue;
                }
                else
                {
                    _rxTiltBearingMaximum = -currentOne.TiltHcs.MinValue;
                    _rxTiltBearingMinimum = -currentOne.TiltHcs.MaxValue;
                }
            }

            OnPropertyChanged("TvgAMaximum");
            OnPropertyChanged("TvgAMinimum");
            OnPropertyChanged("TvgBMaximum");
            OnPropertyChanged("TvgBMinimum");
            OnPropertyChanged("TvgCMaximum");
            OnPropertyChanged("TvgCMinimum");

            OnPropertyChanged("RxTiltBearingMaximum");
            OnPropertyChanged("RxTiltBearingMinimum");
        }

        /// <summary>
        /// This loads the matching entry's current values into the parameters. The weightings use
        /// SetValueNoNotify and get their notifications from the explicit OnPropertyChanged calls
        /// below.
        /// </summary>
        private void SetValues()
        {
            foreach (TransceiverBasedRxConfiguration currentOne in _transceiverBasedRxConfigurations)
            {
                if (currentOne.TransceiverName != _arrName.Value)
                    continue;

                _rxWeightX.SetValueNoNotify(currentOne.BeamWidthDescriptionX.Value);
                _rxWeightY.SetValueNoNotify(currentOne.BeamWidthDescriptionY.Value);
                _tvgA.SetValue(currentOne.TvgA.Value);
                _tvgB.SetValue(currentOne.TvgB.Value);
                _tvgC.SetValue(currentOne.TvgC.Value);
                _rxTiltBearing.SetValue(currentOne.TiltHcs.Value);
            }


            OnPropertyChanged("RxWeightX");
            OnPropertyChanged("RxWeightY");
            OnPropertyChanged("TvgA");
            OnPropertyChanged("TvgB");
            OnPropertyChanged("TvgC");

            // _tiltDefinition is assigned only on the non-"SHV" branch; for "SHV" it keeps its
            // initial 1.0.
            if (_arrName.Value == "SHV")
            {
                _labelTiltBearing.SetValue("Bearing:");
            }
            else
            {
                _labelTiltBearing.SetValue("Tilt:");
                _tiltDefinition = -1.0;
            }

            OnPropertyChanged("RxTiltBearing");
            OnPropertyChanged("LabelTiltbearing");
        }


        /// <summary>
        /// This writes the edited values into the first entry whose name matches _arrName and flags
        /// that entry as modified. If no entry matches, it logs and leaves the array unchanged, and
        /// OnAcceptChanges still sends it.
        /// </summary>
        private void UpdateTransceiverBasedRxConfigurationsArray()
        {
            //Find the correct transceiver based rx array number
            int indexArray = -1;
            for (int i = 0; i < _transceiverBasedRxConfigurations.Length; i++)
            {
                if (_transceiverBasedRxConfigurations[i].TransceiverName == _arrName.Value)
                {
                    indexArray = i;
                    break;
                }
            }

            if (indexArray < 0)
            {
                MsgLog.LogDebugMessage("ReceiverConfigViewModel: UpdateTransceiverBasedRxConfigurationsArray - Failed to locate array");
                return;
            }

            _transceiverBasedRxConfigurations[indexArray].BeamWidthDescriptionX.Value = _rxWeightX.Value;
            _transceiverBasedRxConfigurations[indexArray].BeamWidthDescriptionY.Value = _rxWeightY.Value;

            _transceiverBasedRxConfigurations[indexArray].TvgA.Value = _tvgA.GetValue();
            _transceiverBasedRxConfigurations[indexArray].TvgB.Value = _tvgB.GetValue();
            _transceiverBasedRxConfigurations[indexArray].TvgC.Value = _tvgC.GetValue();

            // The one tilt/bearing value is stored as held, without _tiltDefinition, into both
            // TiltHcs and BearingHcs.
            _transceiverBasedRxConfigurations[indexArray].TiltHcs.Value = _rxTiltBearing.GetValue();
            _transceiverBasedRxConfigurations[indexArray].BearingHcs.Value = _rxTiltBearing.GetValue();

            _transceiverBasedRxConfigurations[indexArray].ConfigurationModified = true;
        }

        #region Private methods
        /// <summary>
        /// This appends a hint unless it is empty or already contained as a substring. A separator
        /// is added only when the current hint has more than one character: "ab" plus "cd" gives
        /// "ab;cd", and adding "ab" again returns "ab;cd" unchanged.
        /// </summary>
        private string Add2Hint(string currentHint, string hint2Add)
        {
            if (string.IsNullOrEmpty(hint2Add))
                return currentHint;

            if (currentHint.Contains(hint2Add))
                return currentHint;

            if (currentHint.Length > 1)
                currentHint += ";";

            return (currentHint + hint2Add);
        }
        #endregion

        #region IPingConfigurationServiceClient Members
        /// <summary>
        /// Only transceiver-based RX updates affect this dialog; the other notifications do
        /// nothing.
        /// </summary>
        public void NotifyPingTxConfigurationUpdated(PingTxConfigurations pingTxConfigurations, string hint)
        {
         
        }

        public void NotifyPingRxConfigurationUpdated(PingRxConfigurations pingRxConfigurations, string hint)
        {
            
        }

        public void NotifyTransceiverBasedRxConfigurationUpdated(TransceiverBasedRxConfigurations transceiversBasedRxConfiguration, string hint)
        {
            // This replaces the array and refreshes the shown values from the pushed
            // configuration. The limits and weighting value lists are not reloaded here.
            _transceiverBasedRxConfigurations = transceiversBasedRxConfiguration.TransceiverBasedRxConfiguration;
            EnableRxParameters = transceiversBasedRxConfiguration.EnableParametersInDialog;
            SetValues();
        }

        public void NotifyFanConfigurationUpdated(ConfigurationData configuration, string hint)
        {
        }
        #endregion

    }
}
