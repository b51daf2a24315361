/*
 * Tracks the tow cable length: it picks the best length from the telegram values mapped to the
 * cable length name, or uses a manual value, keeps a timestamped history of results and raises
 * events for each new length and for the cable counter sensor's installation offsets. The order of
 * calls is constructor (registers parameters), LoadConfiguration, AcquireServices, then Start and
 * Stop. Start and Stop subscribe and unsubscribe the telegram handlers. Telegram changes and
 * parameter value changes both go through ParameterUpdates, which feeds the history and
 * CableLengthUpdateEvent. Settings go to configuration storage only once storage is loaded and
 * only outside replay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.ShipAndEnvironmentData.OwnShipManager.Telegrams;
using Lornevia.TopsideApiInterfaces.OwnShip;

namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
    public class CableCounter : SensorValueDeriver, ICableCounter, ICableCounterInstallation
    {
        /// <summary>
        /// Holds the live cable length, its manual flag and manual value. CableLengthMinimum and
        /// CableLengthMaximum read their limits from it.
        /// </summary>
        private readonly DoubleParameterValue _cableLengthParameterValue = new DoubleParameterValue(
            OwnShipParam.CableLengthString, "Tow cable length, measured by winch, [m]",
            0, -1000, 1000, 0);

        /// <summary>
        /// Timestamped history read by GetCableLengthValueByTime. ModeChanged replaces it with a
        /// fresh one.
        /// </summary>
        private DoubleParameterValueHistory _cableLengthHistory = new DoubleParameterValueHistory(1000);
        /// <summary>
        /// Holds "Auto" or one telegram name. Its allowed values are filled in by
        /// UpdatePriorityOverruleParameter.
        /// </summary>
        public StringParameter _cableLengthPriorityOverrule = new StringParameter();
        public IntParameter _cableLengthDisable = new IntParameter();
        /// <summary>
        /// Telegram values whose change events are currently hooked. ResetValueLists unhooks
        /// exactly these before clearing the list.
        /// </summary>
        private List<ITelegramValue> _cableLengthValueList = new List<ITelegramValue>();
        private readonly ITelegramUsageMap _telegramUsageMap;
        /// <summary>
        /// Stays null until LoadConfiguration runs. Every write to it is guarded by
        /// IsConfigurationValid.
        /// </summary>
        private IHierarchicalParameterStg _configurationStorage;
        private readonly IParameterProviderWrapper _parameterProvider;
        private IServiceProvider _integrator;
        private bool _isReplay;

        #region Public methods
        public CableCounter(ITelegramUsageMap telegramUsageMap, IParameterProviderWrapper parameterProvider)
        {
            _telegramUsageMap = telegramUsageMap;
            _parameterProvider = parameterProvider;
            InitialiseParameters();
        }

        public bool IsManualCableLength
        {
            get
            {
                return _cableLengthParameterValue.IsManual;
            }

            set
            {
                _cableLengthParameterValue.IsManual = value;
                // The disable parameter mirrors the manual flag inversely: manual mode writes 0
                // and automatic mode writes 1.
                _cableLengthDisable.Value = value ? 0 : 1;
                if (_isReplay == false && IsConfigurationValid())
                {
                    _configurationStorage.SetValue(nameof(IsManualCableLength), value);
                }
            }
        }

        public double ManualCableLength
        {
            get
            {
                return _cableLengthParameterValue.ManualValue;
            }

            set
            {
                _cableLengthParameterValue.ManualValue = value;
                if (_isReplay == false && IsConfigurationValid())
                {
                    _configurationStorage.SetValue(nameof(ManualCableLength), value);
                }

                // The event carries timestamp 0, so listeners get the manual length with no time
                // attached.
                OnCableLengthUpdateEvent(this, new LengthEventArgs(0, value));
            }
        }

        public string CurrentCableLengthSource
        {
            get
            {
                return _cableLengthPriorityOverrule.Value;
            }
            set
            {
                _cableLengthPriorityOverrule.Set(value);
            }
        }

        public string AvailableCableLengthSources
        {
            get
            {
                var retVal = string.Empty;
                if (IsTelegramUsageMapValid())
                {
                    // Builds the list as "Auto;" followed by each name and ";", then trims the
                    // trailing separator. For example, telegrams A and B give "Auto;A;B;", which
                    // becomes "Auto;A;B". If there is no usage map, the result is an empty string.
                    retVal = Navigation.GetTelegramsListSortedByPriority(_telegramUsageMap, OwnShipParam.CableLengthString)
                        .Select(telegramValue => telegramValue.TelegramName)
                        .ToList()
                        .Aggregate("Auto;", (current, telegram) => current + telegram + ";");                        
                    retVal = retVal.TrimEnd(';');
                }
                return retVal;
            }
        }

        public bool IsReplay
        {
            set
            {
                _isReplay = value;
                // The history gets the same flag, so replayed data is treated consistently in both
                // places.
                _cableLengthHistory.IsReplay = value;
            }
        }

        public string ActualCableLengthSourceUsed { get; set; }

        public bool AcquireServices(IServiceProvider integrator)
        {
            _integrator = integrator;
            if (IsIntegratorValid())
            {
                var ownShipConfiguration = _integrator.GetService(typeof(IOwnShipConfiguration)) as IOwnShipConfiguration;
                ownShipConfiguration.SensorListChanged += OwnShipConfiguration_SensorListChanged;
            }

            // Starts with an empty value list. UpdateValueLists later replaces it with "Auto" plus
            // the telegram names.
            _cableLengthPriorityOverrule.AddAttribute(ParamAttributes.ValueList, "");

            // Any change to the parameter value is routed through ParameterUpdates, which records
            // it in the history and raises the update event.
            _cableLengthParameterValue.ValueChanged += CableLengthParameterValueValueChanged;

            return true;
        }

        public bool ReleaseServices()
        {
            // Unhooks in the reverse order of AcquireServices, while _integrator is still set, so
            // the configuration service can still be looked up.
            _cableLengthParameterValue.ValueChanged -= CableLengthParameterValueValueChanged;

            if (IsIntegratorValid())
            {
                var ownShipConfiguration = _integrator.GetService(typeof(IOwnShipConfiguration)) as IOwnShipConfiguration;
                ownShipConfiguration.SensorListChanged -= OwnShipConfiguration_SensorListChanged;
            }
            _integrator = null;
            return true;
        }

        public bool Start()
        {
            UpdateValueLists();

            return true;
        }

        public bool Stop()
        {
            ResetValueLists();

            return true;
        }

        public void LoadConfiguration(IHierarchicalParameterStg configStg)
        {
            _configurationStorage = configStg;

            if (IsConfigurationValid())
            {
                // Defaults to "Auto" when no source is stored. The overrule's change handler is
                // only attached in UpdateValueLists, so this Set does not write back here.
                _cableLengthPriorityOverrule.Set(_configurationStorage.GetValue("CableLengthSource", "Auto"));
                // The property setters are used here, so with storage now present and no replay
                // they also write the values straight back to storage.
                IsManualCableLength = _configurationStorage.GetValue(nameof(IsManualCableLength), false);
                
                if (IsManualCableLength)
                {
                    ManualCableLength = _configurationStorage.GetValue(nameof(ManualCableLength), 0.0);
                }
                else
                {
                    // In automatic mode the stored manual value is ignored and reset to 0, which
                    // also raises CableLengthUpdateEvent with 0.
                    ManualCableLength = 0.0;
                }
            }
        }

        public void InitialiseParameters()
        {
            if (IsParameterProviderValid())
            {
                _cableLengthDisable.Initialize("CableLengthDisable", "Flag controlling enable/disable state", 1);
                _cableLengthPriorityOverrule.Initialize("CableLengthPriorityOverrule", "String controlling what telegram to use. In auto the telegram priority from configuration is used.", "");

                _parameterProvider.Add(_cableLengthDisable);
                _parameterProvider.Add(_cableLengthPriorityOverrule);
                _parameterProvider.Add(_cableLengthParameterValue.InitializeParameter());

                // The derived value is marked as not available until a telegram supplies a value.
                _cableLengthParameterValue.InputStatus = InputStatus.Status_NotAvail;
            }
        }

        public void ResetAndUpdateValueLists()
        {
            // Handlers are added on every UpdateValueLists call, so the reset must come first to
            // keep one subscription per telegram.
            ResetValueLists();
            UpdateValueLists();
        }

        public void UpdateValueLists()
        {
            if (IsTelegramUsageMapValid())
            {
                // Replaces the list wholesale. Only entries typed as double values get a handler;
                // other entries are kept in the list but never hooked.
                _cableLengthValueList = _telegramUsageMap.GetValues(OwnShipParam.CableLengthString);
                foreach (var telegramValue in _cableLengthValueList)
                {
                    var telegramValueDouble = telegramValue as ITelegramValue<double>;
                    if (telegramValueDouble != null)
                    {
                        telegramValueDouble.OnTelegramValueChanged += CableLengthOnTelegramValueChanged;
                    }
                }

                UpdatePriorityOverruleParameter(_cableLengthValueList, _cableLengthPriorityOverrule);
                _cableLengthPriorityOverrule.ParameterValueChanged += CableLengthPriorityOverruleParameterValueChanged;
            }
        }

        public void ResetValueLists()
        {
            foreach (var telegramValue in _cableLengthValueList)
            {
                var telegramValueDouble = telegramValue as ITelegramValue<double>;
                if (telegramValueDouble != null)
                {
                    telegramValueDouble.OnTelegramValueChanged -= CableLengthOnTelegramValueChanged;
                }
            }
            _cableLengthPriorityOverrule.ParameterValueChanged -= CableLengthPriorityOverruleParameterValueChanged;

            _cableLengthValueList.Clear();
            // After the reset, no source is attached, so the value goes back to not available.
            _cableLengthParameterValue.InputStatus = InputStatus.Status_NotAvail;
        }

        public void ModeChanged(OperationMode newMode)
        {
            if (!IsManualCableLength)
            {
                // In automatic mode the derived length is zeroed on a mode change. A manual length
                // is kept.
                _cableLengthParameterValue.Value = 0;
            }

            // A new history object does not carry the replay flag, so it is set again on the next
            // line.
            _cableLengthHistory = new DoubleParameterValueHistory(1000);
            _cableLengthHistory.IsReplay = _isReplay;
        }
        #endregion


        #region Private methods
        private void CableLengthPriorityOverruleParameterValueChanged(StringParameter sender,
                                                                      ParameterValueChangedEventArgs<string> args)
        {
            if (IsConfigurationValid() && _isReplay == false && IsConfigurationValid())
            {
                _configurationStorage.SetValue("CableLengthSource", args.Value);
            }
        }

        private static void UpdatePriorityOverruleParameter(List<ITelegramValue> valueList, StringParameter priorityOverruleParameter)
        {
            // Produces "Auto" followed by each telegram name, joined with
            // ParamAttributes.ValueListSeparator. An empty list yields just "Auto".
            var valueListString = "Auto";

            foreach (var telegramValue in valueList)
            {
                valueListString += ParamAttributes.ValueListSeparator + telegramValue.TelegramName;
            }

            int errorCode;
            string errorText;
            priorityOverruleParameter.SetAttribute_r(ParamAttributes.ValueList, valueListString, out errorCode, out errorText);

            // A blank selection falls back to "Auto", so a source is always chosen.
            if (string.IsNullOrEmpty((string)priorityOverruleParameter))
            {
                priorityOverruleParameter.Set("Auto");
            }
        }

        private void CableLengthParameterValueValueChanged(double parameterValue, ulong time)
        {
            ParameterUpdates(parameterValue, time);
        }

        private void OwnShipConfiguration_SensorListChanged(object sender, EventArgs e)
        {
            if (IsIntegratorValid())
            {
                var ownShip = _integrator.GetService(typeof (IOwnShipConfiguration)) as IOwnShipConfiguration;
                if (ownShip != null)
                {
                    var sensorList = ownShip.GetConfiguredSensorList();
                    if (sensorList != null)
                    {
                        foreach (var sensor in sensorList)
                        {
                            // Only the first sensor of type "CableCounter" is used. If no sensor
                            // matches, no installation event is raised.
                            if ("CableCounter" == sensor.SensorType)
                            {
                                // Timestamp 0, with the sensor's three offsets and three
                                // rotations, in X, Y, Z order.
                                OnCableInstallationUpdateEvent(this, new TransformationEventArgs(0, sensor.XOffset, sensor.YOffset, sensor.ZOffset, sensor.XRotation, sensor.YRotation, sensor.ZRotation));
                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Any telegram change re-derives the best value across all sources, using the priority
        /// overrule, where "Auto" selects by priority. The resolved value is then recorded with its
        /// own timestamp.
        /// </summary>
        private void CableLengthOnTelegramValueChanged(ITelegramValue telegramValue)
        {
            DeriveBestValue(_cableLengthValueList, _cableLengthParameterValue, true, _cableLengthPriorityOverrule.Value);
            // Records the result of DeriveBestValue using the value and timestamp now stored in
            // the parameter.
            ParameterUpdates(_cableLengthParameterValue.Value, _cableLengthParameterValue.Timestamp);
        }

        public event EventHandler<LengthEventArgs> CableLengthUpdateEvent;

        protected void OnCableLengthUpdateEvent(object sender, LengthEventArgs eventArgs)
        {
            var handler = CableLengthUpdateEvent;

            if (handler != null)
            {
                handler(sender, eventArgs);
            }
        }

        public double CableLengthValue
        {
            get
            {
                return _cableLengthParameterValue.Value;
            }
            set
            {
                _cableLengthParameterValue.Value = value;
            }
        }

        public double CableLengthMinimum
        {
            get
            {
                return _cableLengthParameterValue.MinValue;
            }
        }

        public double CableLengthMaximum
        {
            get
            {
                return _cableLengthParameterValue.MaxValue;
            }
        }

        public double GetCableLengthValueByTime(ulong time)
        {
            // In manual mode the manual length is returned for any time. Otherwise the history is
            // looked up by the given time.
            var retVal = ManualCableLength;

            if (!IsManualCableLength)
            {
                retVal = _cableLengthHistory.ValueByTime(time);
            }

            return retVal;
        }

        public event EventHandler<TransformationEventArgs> CableInstallationUpdateEvent;

        protected void OnCableInstallationUpdateEvent(object sender, TransformationEventArgs eventArgs)
        {
            var eHandler = CableInstallationUpdateEvent;
            if (eHandler != null)
            {
                eHandler(sender, eventArgs);
            }
        }

        /// <summary>
        /// Shared sink for parameter changes and telegram changes. It appends the value to the
        /// history before notifying listeners.
        /// </summary>
        public void ParameterUpdates(double value, ulong timestamp)
        {
            _cableLengthHistory.AddValue(value, timestamp);
            
            OnCableLengthUpdateEvent(this, new LengthEventArgs(timestamp, value));
        }

        public bool IsIntegratorValid()
        {
            if (_integrator == null)
            {
                return false;
            }
            return true;
        }

        public bool IsTelegramUsageMapValid()
        {
            if (_telegramUsageMap == null)
            {
                return false;
            }
            return true;
        }

        public bool IsConfigurationValid()
        {
            if (_configurationStorage == null)
            {
                return false;
            }
            return true;
        }

        public bool IsParameterProviderValid()
        {
            if (_parameterProvider == null)
            {
                return false;
            }
            return true;
        }
        #endregion
    }
}
