using System;
using System.Collections.Generic;
using System.Linq;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.ShipAndEnvironmentData.OwnShipManager.Telegrams;
using ParameterText = Lornevia.CommonAndInterfaces.Interop.ParameterText;

namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
    /// <summary>
    /// This class delivers the water level. Water level represents the distance from the sea surface to the transducer (and sensor) depth. 
    /// The water level can be mesured using an echo sounder sensor, or can be set manually. 
    /// The sensor measured water level can be manually overridden if needed.
    /// </summary>
    public class WaterLevel : SensorValueDeriver, IWaterLevel
    {
        #region eventhandler

        /// <summary>
        /// eventhandle for the water level change
        /// </summary>
        public event EventHandler<DepthEventArgs> WaterLevelUpdateEvent;

        /// <summary>
        /// The handler is copied to a local first, so an unsubscribe on another thread between the
        /// null check and the call cannot cause a null invocation.
        /// </summary>
        protected void OnWaterLevelUpdateEvent(Object sender, DepthEventArgs eventArgs)
        {
            var waterLevelChange = WaterLevelUpdateEvent;
            if (waterLevelChange != null)
            {
                waterLevelChange(sender, eventArgs);
            }
        }

        /// <summary>
        /// atomic call to get the watertlevel if needed
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public double GetWaterLevelValueByTime(UInt64 time)
        {
            // In manual mode the history is ignored, so every time returns the same manual value.
            double value = ManualWaterLevel;

            if (!IsManualWaterLevel)
            {
                value = _waterLevelHistory.ValueByTime(time);
            }

            return value;
        }

        /// <summary>
        /// internal update value methode
        /// </summary>
        /// <param name="value"></param>
        /// <param name="timestamp"></param>
        public void ParameterUpdates(Double value, UInt64 timestamp)
        {
            _waterLevelHistory.AddValue(value, timestamp);
            OnWaterLevelUpdateEvent(this, new DepthEventArgs(timestamp, value));
        }

        #endregion

        #region public proporties

        /// <summary>
        /// Manual override for updating the water level. 
        /// To update water level with manual value 1) set IsManualWaterLevel to true, 2) set ManualWaterLevel to the new value.
        /// </summary>
        public bool IsManualWaterLevel
        {
            get { return _waterLevelParameterValue.IsManual; }
            set
            {
                _waterLevelParameterValue.IsManual = value;
                // _waterLevelDisable is the inverse of manual mode: 0 when manual, 1 when sensor
                // driven.
                _waterLevelDisable.Value = value ? 0 : 1;
                // Changes made during replay are never persisted, so the live configuration is
                // kept.
                if (!_isReplay && IsConfigurationValid())
                {
                    _configurationStorage.SetValue("IsManualWaterLevel", value);
                }
            }
        }

        /// <summary>
        /// Manual override for updating the water level. 
        /// To update water level with manual value 1) set IsManualWaterLevel to true, 2) set ManualWaterLevel to the new value.
        /// </summary>
        public double ManualWaterLevel
        {
            get { return _waterLevelParameterValue.ManualValue; }
            set
            {
                _waterLevelParameterValue.ManualValue = value;
                if (!_isReplay && IsConfigurationValid())
                {
                    _configurationStorage.SetValue("ManualWaterLevel", value);
                }
                // When the Manual water level value is set, the update event must be raised
                OnWaterLevelUpdateEvent(this, new DepthEventArgs(_waterLevelParameterValue.Timestamp, _waterLevelParameterValue.Value));
            }
        }

        /// <summary>
        /// Overrule the current water level source usage priority schem manually.
        /// Possible overrulse source values are found in <see cref="AvailableWaterLevelSources" />"/>
        /// </summary>
        public string CurrentWaterLevelSource
        {
            get { return _waterLevelPriorityOverrule.Value; }
            set { _waterLevelPriorityOverrule.Set(value); }
        }

        /// <summary>
        /// Available water level sources
        /// </summary>
        public string AvailableWaterLevelSources
        {
            get
            {
                // Empty when there is no usage map. Otherwise it is "Auto" followed by the
                // telegram names in priority order, separated by ";", e.g. "Auto;A;B". TrimEnd
                // only removes the trailing separator.
                string telegramNameValueListChar = String.Empty;
                if (IsTelegramUsageMapValid())
                {
                    telegramNameValueListChar = "Auto;";

                    /* add telegram names */
                    List<ITelegramValue> telegramList = Navigation.GetTelegramsListSortedByPriority(_telegramUsageMap, ParameterText.OwnShipParam.WaterLevelDraftString);
                    telegramNameValueListChar += telegramList.Select(telegramValue => telegramValue.TelegramName).ToList().Aggregate("", (current, telegram) => current + (telegram + ";"));
                    telegramNameValueListChar = telegramNameValueListChar.TrimEnd(';');
                }

                return telegramNameValueListChar;
            }
        }

        public bool IsReplay
        {
            set
            {
                _isReplay = value;
                _waterLevelHistory.IsReplay = value;
            }
        }

        /// <summary>
        /// Use this property to check the parameter used to calculate the water level
        /// </summary>
        /// <remarks>
        /// Target should be the parameter used in the water level calculation. So far it should be set in OnDerive, but there is
        /// no good support for that in the Sensor Value Derivation helper methods.
        /// </remarks>
        public string ActualWaterLevelSourceUsed { get; set; }


        #endregion


        #region private variables

        private readonly ITelegramUsageMap _telegramUsageMap;
        private IHierarchicalParameterStg _configurationStorage;
        private readonly IParameterProviderWrapper _parameterProvider;
        private bool _isReplay;

        #region parameters

        private readonly DoubleParameterValue _waterLevelParameterValue = new DoubleParameterValue(ParameterText.OwnShipParam.WaterLevelDraftString,
            "Water level draft, measured by sensor/manual, [m]",
            0,
            -100,
            100,
            0
            );

        /// <summary>
        /// Holds at most 1000 values. ModeChanged replaces it, so history never crosses a mode
        /// change.
        /// </summary>
        private DoubleParameterValueHistory _waterLevelHistory = new DoubleParameterValueHistory(1000); // specifies the depth water level history length

        public StringParameter _waterLevelPriorityOverrule = new StringParameter();
        public IntParameter _waterLevelDisable = new IntParameter();

        #endregion

        private List<ITelegramValue> _waterLevelValueList = new List<ITelegramValue>();

        #endregion


        #region constructor

        public WaterLevel(ITelegramUsageMap telegramUsageMap, IParameterProviderWrapper parameterProvider)
        {
            _telegramUsageMap = telegramUsageMap;
            _parameterProvider = parameterProvider;

            InitialiseParameters();
        }
        #endregion

        /// <summary>
        /// AcquireServices 
        /// </summary>
        /// <param name="integrator"></param>
        /// <returns></returns>
        public bool AcquireServices(IServiceProvider integrator)
        {
            // Clears the value list until Start fills it through UpdatePriorityOverruleParameter.
            _waterLevelPriorityOverrule.AddAttribute(ParameterText.ParamAttributes.ValueList, "");

            _waterLevelParameterValue.ValueChanged += WaterLevelParameterValueValueChanged;

            return true;
        }

        /// <summary>
        /// Release services
        /// </summary>
        /// <returns></returns>
        public bool ReleaseServices()
        {
            _waterLevelParameterValue.ValueChanged -= WaterLevelParameterValueValueChanged;

            return true;
        }

        /// <summary>
        ///  start measuring etc. if needed
        /// </summary>
        /// <returns></returns>
        public bool Start()
        {
            UpdateValueLists();
            return true;
        }

        /// <summary>
        /// stop measuring etc. if needed
        /// </summary>
        /// <returns></returns>
        public bool Stop()
        {
            ResetValueLists();
            return true;
        }

        /// <summary>
        /// to initilize default state of each components.
        /// </summary>
        /// <param name="configStg"></param>
        public void LoadConfiguration(IHierarchicalParameterStg configStg)
        {
            _configurationStorage = configStg;

            if (IsConfigurationValid())
            {
                _waterLevelPriorityOverrule.Set(_configurationStorage.GetValue("WaterLevelSource", "Auto"));
                // IsManualWaterLevel must be set before ManualWaterLevel, as the summary requires.
                // When manual mode is off the manual value is reset to 0 rather than loaded.
                IsManualWaterLevel = _configurationStorage.GetValue("IsManualWaterLevel", false);
                if (IsManualWaterLevel)
                {
                    ManualWaterLevel = _configurationStorage.GetValue("ManualWaterLevel", 0.00);
                }
                else
                {
                    ManualWaterLevel = 0.00;
                }
            }
        }

        public void InitialiseParameters()
        {
            if (IsParameterProviderValid())
            {
                _waterLevelDisable.Initialize("WaterLevelDisable", "Flag controlling enable/disable state", 1);
                _waterLevelPriorityOverrule.Initialize("WaterLevelPriorityOverrule", "String controlling what telegram to use. In auto the telegram priority from configuration is used.", "");

                _parameterProvider.Add(_waterLevelDisable);
                _parameterProvider.Add(_waterLevelPriorityOverrule);
                _parameterProvider.Add(_waterLevelParameterValue.InitializeParameter());
                // Starts as NoInput until a telegram value is derived.
                _waterLevelParameterValue.InputStatus = InputStatus.NoInput;
            }
        }

        private void WaterLevelParameterValueValueChanged(Double parameterValue, UInt64 time)
        {
            ParameterUpdates(parameterValue, time);
        }

        /// <summary>
        /// Reset first, so handlers are never subscribed twice to the same telegram values.
        /// </summary>
        public void ResetAndUpdateValueLists() { ResetValueLists(); UpdateValueLists(); }

        public void UpdateValueLists()
        {
            if (IsTelegramUsageMapValid())
            {
                _waterLevelValueList = _telegramUsageMap.GetValues(ParameterText.OwnShipParam.WaterLevelDraftString);
                foreach (ITelegramValue telegramValue in _waterLevelValueList)
                {
                    var thisTelegramValue = telegramValue as ITelegramValue<double>;
                    if (thisTelegramValue != null)
                    {
                        // Only double-valued telegrams feed the water level; other types in the
                        // list are ignored.
                        thisTelegramValue.OnTelegramValueChanged += WaterLevelOnTelegramValueChanged;
                    }
                }

                UpdatePriorityOverruleParameter(_waterLevelValueList, _waterLevelPriorityOverrule);
                // Hooked after the value list is updated, so the possible Set("Auto") inside that
                // update is not written to configuration.
                _waterLevelPriorityOverrule.ParameterValueChanged += WaterLevelPriorityOverruleParameterValueChanged;
                OnWaterLevelUpdateEvent(this, new DepthEventArgs(_waterLevelParameterValue.Timestamp, _waterLevelParameterValue.Value));
            }
        }

        public void ResetValueLists()
        {
            // Unsubscribes from the same list instance that UpdateValueLists subscribed to, and
            // only then clears it.
            foreach (ITelegramValue telegramValue in _waterLevelValueList)
            {
                var thisTelegramValue = telegramValue as ITelegramValue<double>;
                if (thisTelegramValue != null)
                {
                    thisTelegramValue.OnTelegramValueChanged -= WaterLevelOnTelegramValueChanged;
                }
            }
            _waterLevelPriorityOverrule.ParameterValueChanged -= WaterLevelPriorityOverruleParameterValueChanged;

            _waterLevelValueList.Clear();
            _waterLevelParameterValue.InputStatus = InputStatus.NoInput;
        }

        public void ModeChanged(OperationMode newMode)
        {
            // if the current water level is sensor provided, and has been updated before the mode changed to replay
            // _waterLevelParameterValue.Value will hold the old telegram value until the new manual water-level is 
            // set, so we have to set the draft to zero
            if (!IsManualWaterLevel)
            {
                // In manual mode the value is kept, because it is the manual value and not stale
                // sensor data.
                _waterLevelParameterValue.Value = 0.0;
            }

            _waterLevelHistory = new DoubleParameterValueHistory(1000);
            _waterLevelHistory.IsReplay = newMode == OperationMode.Replay;
        }

        private void WaterLevelPriorityOverruleParameterValueChanged(StringParameter sender, ParameterValueChangedEventArgs<string> args)
        {
            if (IsConfigurationValid() && !_isReplay && IsConfigurationValid())
            {
                _configurationStorage.SetValue("WaterLevelSource", args.Value);
            }
        }

        private void UpdatePriorityOverruleParameter(List<ITelegramValue> valueList, StringParameter priorityOverruleParameter)
        {
            string attributeValue = "Auto";
            foreach (ITelegramValue telegramValue in valueList)
            {
                attributeValue += ParameterText.ParamAttributes.ValueListSeparator;
                attributeValue += telegramValue.TelegramName;
            }
            int functionResult = 0;
            string errorText = String.Empty;
            priorityOverruleParameter.SetAttribute_r(Lornevia.CommonAndInterfaces.Interop.ParameterText.ParamAttributes.ValueList, attributeValue, out functionResult, out errorText);

            // Use "Auto" if no value is set
            if (string.IsNullOrEmpty(priorityOverruleParameter))
            {
                priorityOverruleParameter.Set("Auto");
            }
        }

        private void WaterLevelOnTelegramValueChanged(ITelegramValue telegramValue)
        {
            // Picks the best value from the telegram list by priority, or the overruled source;
            // "Auto" means the priority order is used. The whole list is re-derived on every
            // change, not only the telegram that changed.
            this.DeriveBestValue(_waterLevelValueList, _waterLevelParameterValue, true, _waterLevelPriorityOverrule.Value);
            // The derived value and its timestamp go into history and are raised as an event, even
            // when the value did not change.
            ParameterUpdates(_waterLevelParameterValue.Value, _waterLevelParameterValue.Timestamp);
        }

        #region IWaterLevel

        public double WaterLevelValue { get { return _waterLevelParameterValue.Value; } set { _waterLevelParameterValue.Value = value; } }

        public double WaterLevelMinimum { get { return _waterLevelParameterValue.MinValue; } }

        public double WaterLevelMaximum { get { return _waterLevelParameterValue.MaxValue; } }

        #endregion

        public bool IsTelegramUsageMapValid()
        {
            return _telegramUsageMap != null;
        }

        public bool IsConfigurationValid()
        {
            return _configurationStorage != null;
        }

        public bool IsParameterProviderValid()
        {
            return _parameterProvider != null;
        }
    }
}
