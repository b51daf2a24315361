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
    /// This class delivers the drop keel position: how far the drop keel (and the transducers on it)
    /// is lowered below the hull. It is measured by a sensor or set manually; the sensor value can be
    /// manually overridden if needed.
    /// </summary>
    public class DropKeel : SensorValueDeriver, IDropKeel
    {
        #region eventhandler

        /// <summary>
        /// eventhandle for the drop keel change
        /// </summary>
        public event EventHandler<DepthEventArgs> DropKeelUpdateEvent;

        /// <summary>
        /// The handler is copied to a local first, so an unsubscribe on another thread between the
        /// null check and the call cannot cause a null invocation.
        /// </summary>
        protected void OnDropKeelUpdateEvent(Object sender, DepthEventArgs eventArgs)
        {
            var dropKeelChange = DropKeelUpdateEvent;
            if (dropKeelChange != null)
            {
                dropKeelChange(sender, eventArgs);
            }
        }

        /// <summary>
        /// atomic call to get the drop keel if needed
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public double GetDropKeelValueByTime(UInt64 time)
        {
            // In manual mode the history is ignored, so every time returns the same manual value.
            double value = ManualDropKeel;

            if (!IsManualDropKeel)
            {
                value = _dropKeelHistory.ValueByTime(time);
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
            _dropKeelHistory.AddValue(value, timestamp);
            OnDropKeelUpdateEvent(this, new DepthEventArgs(timestamp, value));
        }

        #endregion

        #region public proporties

        /// <summary>
        /// Manual override for updating the drop keel. 
        /// To update drop keel with manual value 1) set IsManualDropKeel to true, 2) set ManualDropKeel to the new value.
        /// </summary>
        public bool IsManualDropKeel
        {
            get { return _dropKeelParameterValue.IsManual; }
            set
            {
                _dropKeelParameterValue.IsManual = value;
                // _dropKeelDisable is the inverse of manual mode: 0 when manual, 1 when sensor
                // driven.
                _dropKeelDisable.Value = value ? 0 : 1;
                // Changes made during replay are never persisted, so the live configuration is
                // kept.
                if (!_isReplay && IsConfigurationValid())
                {
                    _configurationStorage.SetValue("IsManualDropKeel", value);
                }
            }
        }

        /// <summary>
        /// Manual override for updating the drop keel. 
        /// To update drop keel with manual value 1) set IsManualDropKeel to true, 2) set ManualDropKeel to the new value.
        /// </summary>
        public double ManualDropKeel
        {
            get { return _dropKeelParameterValue.ManualValue; }
            set
            {
                _dropKeelParameterValue.ManualValue = value;
                if (!_isReplay && IsConfigurationValid())
                {
                    _configurationStorage.SetValue("ManualDropKeel", value);
                }
                // When the Manual drop keel value is set, the update event must be raised
                OnDropKeelUpdateEvent(this, new DepthEventArgs(_dropKeelParameterValue.Timestamp, _dropKeelParameterValue.Value));
            }
        }

        /// <summary>
        /// Overrule the current drop keel source usage priority schem manually.
        /// Possible overrulse source values are found in <see cref="AvailableDropKeelSources" />"/>
        /// </summary>
        public string CurrentDropKeelSource
        {
            get { return _dropKeelPriorityOverrule.Value; }
            set { _dropKeelPriorityOverrule.Set(value); }
        }

        /// <summary>
        /// Available drop keel sources
        /// </summary>
        public string AvailableDropKeelSources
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
                    List<ITelegramValue> telegramList = Navigation.GetTelegramsListSortedByPriority(_telegramUsageMap, ParameterText.OwnShipParam.DropKeelString);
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
                _dropKeelHistory.IsReplay = value;
            }
        }

        /// <summary>
        /// Use this property to check the parameter used to calculate the drop keel
        /// </summary>
        /// <remarks>
        /// Target should be the parameter used in the drop keel calculation. So far it should be set in OnDerive, but there is
        /// no good support for that in the Sensor Value Derivation helper methods.
        /// </remarks>
        public string ActualDropKeelSourceUsed { get; set; }


        #endregion


        #region private variables

        private readonly ITelegramUsageMap _telegramUsageMap;
        private IHierarchicalParameterStg _configurationStorage;
        private readonly IParameterProviderWrapper _parameterProvider;
        private bool _isReplay;

        #region parameters

        private readonly DoubleParameterValue _dropKeelParameterValue = new DoubleParameterValue(ParameterText.OwnShipParam.DropKeelString,
            "Drop keel offset, measured by sensor/manual, [m]",
            0,
            -100,
            100,
            0
            );

        /// <summary>
        /// Holds at most 1000 values. ModeChanged replaces it, so history never crosses a mode
        /// change.
        /// </summary>
        private DoubleParameterValueHistory _dropKeelHistory = new DoubleParameterValueHistory(1000); // specifies the depth drop keel history length

        public StringParameter _dropKeelPriorityOverrule = new StringParameter();
        public IntParameter _dropKeelDisable = new IntParameter();

        #endregion

        private List<ITelegramValue> _dropKeelValueList = new List<ITelegramValue>();

        #endregion


        #region constructor

        public DropKeel(ITelegramUsageMap telegramUsageMap, IParameterProviderWrapper parameterProvider)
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
            _dropKeelPriorityOverrule.AddAttribute(ParameterText.ParamAttributes.ValueList, "");

            _dropKeelParameterValue.ValueChanged += DropKeelParameterValueValueChanged;

            return true;
        }

        /// <summary>
        /// Release services
        /// </summary>
        /// <returns></returns>
        public bool ReleaseServices()
        {
            _dropKeelParameterValue.ValueChanged -= DropKeelParameterValueValueChanged;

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
                _dropKeelPriorityOverrule.Set(_configurationStorage.GetValue("DropKeelSource", "Auto"));
                // IsManualDropKeel must be set before ManualDropKeel, as the summary requires.
                // When manual mode is off the manual value is reset to 0 rather than loaded.
                IsManualDropKeel = _configurationStorage.GetValue("IsManualDropKeel", false);
                if (IsManualDropKeel)
                {
                    ManualDropKeel = _configurationStorage.GetValue("ManualDropKeel", 0.00);
                }
                else
                {
                    ManualDropKeel = 0.00;
                }
            }
        }

        public void InitialiseParameters()
        {
            if (IsParameterProviderValid())
            {
                _dropKeelDisable.Initialize("DropKeelDisable", "Flag controlling enable/disable state", 1);
                _dropKeelPriorityOverrule.Initialize("DropKeelPriorityOverrule", "String controlling what telegram to use. In auto the telegram priority from configuration is used.", "");

                _parameterProvider.Add(_dropKeelDisable);
                _parameterProvider.Add(_dropKeelPriorityOverrule);
                _parameterProvider.Add(_dropKeelParameterValue.InitializeParameter());
                // Starts as NoInput until a telegram value is derived.
                _dropKeelParameterValue.InputStatus = InputStatus.NoInput;
            }
        }

        private void DropKeelParameterValueValueChanged(Double parameterValue, UInt64 time)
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
                _dropKeelValueList = _telegramUsageMap.GetValues(ParameterText.OwnShipParam.DropKeelString);
                foreach (ITelegramValue telegramValue in _dropKeelValueList)
                {
                    var thisTelegramValue = telegramValue as ITelegramValue<double>;
                    if (thisTelegramValue != null)
                    {
                        // Only double-valued telegrams feed the drop keel; other types in the
                        // list are ignored.
                        thisTelegramValue.OnTelegramValueChanged += DropKeelOnTelegramValueChanged;
                    }
                }

                UpdatePriorityOverruleParameter(_dropKeelValueList, _dropKeelPriorityOverrule);
                // Hooked after the value list is updated, so the possible Set("Auto") inside that
                // update is not written to configuration.
                _dropKeelPriorityOverrule.ParameterValueChanged += DropKeelPriorityOverruleParameterValueChanged;
                OnDropKeelUpdateEvent(this, new DepthEventArgs(_dropKeelParameterValue.Timestamp, _dropKeelParameterValue.Value));
            }
        }

        public void ResetValueLists()
        {
            // Unsubscribes from the same list instance that UpdateValueLists subscribed to, and
            // only then clears it.
            foreach (ITelegramValue telegramValue in _dropKeelValueList)
            {
                var thisTelegramValue = telegramValue as ITelegramValue<double>;
                if (thisTelegramValue != null)
                {
                    thisTelegramValue.OnTelegramValueChanged -= DropKeelOnTelegramValueChanged;
                }
            }
            _dropKeelPriorityOverrule.ParameterValueChanged -= DropKeelPriorityOverruleParameterValueChanged;

            _dropKeelValueList.Clear();
            _dropKeelParameterValue.InputStatus = InputStatus.NoInput;
        }

        public void ModeChanged(OperationMode newMode)
        {
            // if the current drop keel is sensor provided, and has been updated before the mode changed to replay
            // _dropKeelParameterValue.Value will hold the old telegram value until the new manual drop keel is 
            // set, so we have to set the drop keel to zero
            if (!IsManualDropKeel)
            {
                // In manual mode the value is kept, because it is the manual value and not stale
                // sensor data.
                _dropKeelParameterValue.Value = 0.0;
            }

            _dropKeelHistory = new DoubleParameterValueHistory(1000);
            _dropKeelHistory.IsReplay = newMode == OperationMode.Replay;
        }

        private void DropKeelPriorityOverruleParameterValueChanged(StringParameter sender, ParameterValueChangedEventArgs<string> args)
        {
            if (IsConfigurationValid() && !_isReplay && IsConfigurationValid())
            {
                _configurationStorage.SetValue("DropKeelSource", args.Value);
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

        private void DropKeelOnTelegramValueChanged(ITelegramValue telegramValue)
        {
            // Picks the best value from the telegram list by priority, or the overruled source;
            // "Auto" means the priority order is used. The whole list is re-derived on every
            // change, not only the telegram that changed.
            this.DeriveBestValue(_dropKeelValueList, _dropKeelParameterValue, true, _dropKeelPriorityOverrule.Value);
            // The derived value and its timestamp go into history and are raised as an event, even
            // when the value did not change.
            ParameterUpdates(_dropKeelParameterValue.Value, _dropKeelParameterValue.Timestamp);
        }

        #region IDropKeel

        public double DropKeelValue { get { return _dropKeelParameterValue.Value; } set { _dropKeelParameterValue.Value = value; } }

        public double DropKeelMinimum { get { return _dropKeelParameterValue.MinValue; } }

        public double DropKeelMaximum { get { return _dropKeelParameterValue.MaxValue; } }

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
