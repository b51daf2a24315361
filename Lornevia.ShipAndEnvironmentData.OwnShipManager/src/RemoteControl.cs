/*
 * Turns remote control commands, taken from the telegram values filed under "Command", into
 * parameter server writes that start or stop raw data logging and start or stop pinging. The
 * constructor names the disable and source parameters. AcquireServices fetches the parameter
 * server, registers the parameters and hooks the command value. LoadConfiguration restores the
 * chosen source; Start subscribes to the telegram values and Stop detaches from them. Each
 * telegram change runs the inherited DeriveBestValue to pick the command, then ParameterUpdates
 * records it in the history and acts on it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.ShipAndEnvironmentData.OwnShipManager.Telegrams;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;

namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
    /// <summary>
    /// Inherits DeriveBestValue, which takes the valid source with the lowest Priority number, or
    /// only the selected telegram when the selection is not "Auto".
    /// </summary>
    public class RemoteControl : SensorValueDeriver
    {
        #region Fields
        /// <summary>
        /// When null, the source list stays empty and Start subscribes to nothing.
        /// </summary>
        private readonly ITelegramUsageMap _telegramUsageMap;
        /// <summary>
        /// Set by LoadConfiguration; while null, source changes are not persisted.
        /// </summary>
        private IHierarchicalParameterStg _configurationStorage;
        private readonly IParameterProviderWrapper _parameterProvider;
        /// <summary>
        /// While null, commands are still recorded in the history but cause no parameter writes.
        /// </summary>
        private IParameterServerDN _parameterServer;

        private bool _isReplay;

        /// <summary>
        /// Holds the derived command; its ValueChanged event, hooked in AcquireServices, feeds
        /// ParameterUpdates.
        /// </summary>
        private readonly StringParameterValue _remoteControlParameterValue = new StringParameterValue("Command", "Remote control command", string.Empty);
        /// <summary>
        /// Records each non-empty command with its timestamp; its replay flag follows IsReplay.
        /// </summary>
        private readonly StringParameterValueHistory _remoteControlHistory = new StringParameterValueHistory(1000);

        /// <summary>
        /// Selected source, either "Auto" or one telegram name; its allowed values are rebuilt by
        /// UpdatePriorityOverruleParameter.
        /// </summary>
        public StringParameter _remoteControlPriorityOverrule = new StringParameter();
        public IntParameter _remoteControlDisable = new IntParameter();

        /// <summary>
        /// ResetAndUpdateValueLists runs reset before update, since UpdateValueLists replaces this
        /// list without detaching from the old entries.
        /// </summary>
        private List<ITelegramValue> _remoteControlValueList = new List<ITelegramValue>();
        #endregion

        #region Public Properties

        public bool IsManualRemoteControl
        {
            get { return _remoteControlParameterValue.IsManual; }
            set
            {
                _remoteControlParameterValue.IsManual = value;
                // The disable flag is the inverse of manual mode: true gives 0, false gives 1.
                _remoteControlDisable.Value = value ? 0 : 1;
            }
        }

        public string ManualRemoteControl
        {
            get { return _remoteControlParameterValue.Value; }
            set { _remoteControlParameterValue.Value = value; }
        }

        public string CurrentRemoteControlSource
        {
            get { return _remoteControlPriorityOverrule.Value; }
            set { _remoteControlPriorityOverrule.Set(value); }
        }

        public string AvailableRemoteControlSources
        {
            get
            {
                string availableSources = string.Empty;
                // Without a usage map the result is the empty string, not "Auto".
                if (IsTelegramUsageMapValid())
                {
                    // Names are joined in priority order after a leading "Auto;": telegrams A then
                    // B give "Auto;A;B;", trimmed below to "Auto;A;B", and no telegrams give
                    // "Auto".
                    availableSources = Navigation.GetTelegramsListSortedByPriority(_telegramUsageMap, "Command")
                        .Select(telegramValue => telegramValue.TelegramName)
                        .ToList()
                        .Aggregate("Auto;", (current, telegram) => current + telegram + ";");
                    availableSources = availableSources.TrimEnd(';');
                }

                return availableSources;

            }
        }

        public bool IsReplay
        {
            set
            {
                _isReplay = value;
                // In replay, source changes are also kept in memory only, not written to the
                // configuration.
                _remoteControlHistory.IsReplay = value;
            }
        }


        public string ActualRemoteControlSourceUsed { get; set; }

        #endregion

        #region Constructor
        public RemoteControl(ITelegramUsageMap telegramUsageMap, IParameterProviderWrapper parameterProvider)
        {
            _telegramUsageMap = telegramUsageMap;
            _parameterProvider = parameterProvider;
            // Parameters are named here so that AcquireServices can register them with the
            // provider.
            InitialiseParameters();
        }
        #endregion

        #region Interface methods

        public bool AcquireServices(IServiceProvider integrator)
        {
            // The service is looked up only while none is held, so a server found once is kept.
            if (!IsParameterServerValid())
                _parameterServer = integrator.GetService(typeof(IParameterServerDN)) as IParameterServerDN;

            if (IsParameterProviderValid())
            {
                // The command starts as Missing until a telegram supplies a valid value.
                _parameterProvider.Add(_remoteControlParameterValue.InitializeParameter());
                _remoteControlParameterValue.InputStatus = InputStatus.Missing;
                _parameterProvider.Add(_remoteControlDisable);
                _parameterProvider.Add(_remoteControlPriorityOverrule);
            }

            // The source list starts empty; Start fills it with "Auto" and the telegram names.
            _remoteControlPriorityOverrule.AddAttribute(ParamAttributes.ValueList, "");
            _remoteControlParameterValue.ValueChanged += RemoteControlParameterValueValueChanged;

            return true;
        }

        public bool ReleaseServices()
        {
            _remoteControlParameterValue.ValueChanged -= RemoteControlParameterValueValueChanged;
            return true;
        }

        // The start/stop flag can alter the state from being subservient <-> active. We do not distinguish properly - 
        // currently, start/stop has nothing to do with the sub-service mode.
        // It is mainly meant as a flag to tell when the source list should or should not reflect the available sources.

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
                // The key "RemoteControlSource" defaults to "Auto"; if this runs before Start, the
                // write-back handler is not yet attached.
                _remoteControlPriorityOverrule.Set(_configurationStorage.GetValue("RemoteControlSource", "Auto"));
            }
        }

        #endregion

        #region Methods

        public void InitialiseParameters()
        {
            // The disable flag starts at 1 and the source starts empty;
            // UpdatePriorityOverruleParameter later sets the source to "Auto" if it is still
            // empty.
            _remoteControlDisable.Initialize("RemoteControlDisable", "Flag controlling enable/disable state", 1);
            _remoteControlPriorityOverrule.Initialize("RemoteControlPriorityOverrule", "String controlling what telegram to use. In auto the telegram priority from configuration is used.", "");
        }

        public void ResetAndUpdateValueLists()
        {
            // Detaching first keeps telegram values that appear in both lists from getting the
            // handler twice.
            ResetValueLists();
            UpdateValueLists();
        }

        public void UpdateValueLists()
        {
            if (IsTelegramUsageMapValid())
            {
                // Only values of type ITelegramValue<string> get the handler; other entries stay
                // in the list but never trigger a derivation.
                _remoteControlValueList = _telegramUsageMap.GetValues("Command");
                foreach (var telegramValue in _remoteControlValueList)
                {
                    var castValues = telegramValue as ITelegramValue<string>;
                    if (castValues != null) castValues.OnTelegramValueChanged += RemoteControlOnTelegramValueChanged;
                }
                UpdatePriorityOverruleParameter(_remoteControlValueList, _remoteControlPriorityOverrule);
                // On the first call this is attached after the "Auto" default was set just above,
                // so that default is not written to the configuration.
                _remoteControlPriorityOverrule.ParameterValueChanged += RemoteControlPriorityOverruleParameterValueChanged;
            }
        }

        public void ResetValueLists()
        {
            foreach (var telegramValue in _remoteControlValueList)
            {
                var castValues = telegramValue as ITelegramValue<string>;
                if (castValues != null) castValues.OnTelegramValueChanged -= RemoteControlOnTelegramValueChanged;
            }
            _remoteControlPriorityOverrule.ParameterValueChanged -= RemoteControlPriorityOverruleParameterValueChanged;

            _remoteControlValueList.Clear();
            // With no source feeding it after detaching, the command is marked Missing.
            _remoteControlParameterValue.InputStatus = InputStatus.Missing;
        }

        private void RemoteControlPriorityOverruleParameterValueChanged(StringParameter sender, ParameterValueChangedEventArgs<string> args)
        {
            // In replay, or before LoadConfiguration, the choice changes only in memory.
            if (IsConfigurationValid() && !_isReplay)
            {
                // No need to check for configuration update here. Not necessary
                if (IsConfigurationValid())
                {
                    _configurationStorage.SetValue("RemoteControlSource", args.Value);
                }
            }
        }

        private void UpdatePriorityOverruleParameter(List<ITelegramValue> valueList, StringParameter priorityOverruleParameter)
        {
            // For telegrams A and B this builds "Auto", separator, "A", separator, "B"; "Auto"
            // always comes first so the automatic choice stays selectable.
            var valueListAttribute = "Auto";
            foreach (var value in valueList)
            {
                valueListAttribute = valueListAttribute + ParamAttributes.ValueListSeparator;
                valueListAttribute = valueListAttribute + value.TelegramName;
            }

            var result = 0;
            var strError = string.Empty;
            priorityOverruleParameter.SetAttribute_r(ParamAttributes.ValueList, valueListAttribute, out result, out strError);
            // Only an empty choice falls back to "Auto"; a name that is no longer listed is kept.
            if (string.IsNullOrEmpty(priorityOverruleParameter))
            {
                priorityOverruleParameter.Set("Auto");
            }
        }

        private void RemoteControlParameterValueValueChanged(string parameterValue, ulong time)
        {
            ParameterUpdates(parameterValue, time);
        }

        private void RemoteControlOnTelegramValueChanged(ITelegramValue telegramValue)
        {
            // Every telegram change derives the value again. In "Auto" all sources are used by
            // priority; otherwise only a change of the selected source counts, and only it is used.
            var selectedSource = _remoteControlPriorityOverrule.Value;
            if (selectedSource != "Auto" && telegramValue.TelegramName != selectedSource) return;
            // If nothing valid remains, the command status becomes Missing when every matching
            // source is Missing, and Wrong otherwise.
            DeriveBestValue(_remoteControlValueList, _remoteControlParameterValue, true, selectedSource);
            // Runs for every accepted change with the value held after derivation, which stays the
            // previous command when no source was valid.
            ParameterUpdates(_remoteControlParameterValue.Value, _remoteControlParameterValue.Timestamp);
        }

        public string RemoteControlValue
        {
            get { return _remoteControlParameterValue.Value; }
            set { _remoteControlParameterValue.Value = value; }
        }

        public void ParameterUpdates(string value, ulong timestamp)
        {
            // Null or empty commands are neither recorded nor acted on.
            if (!string.IsNullOrEmpty(value))
            {
                // Every non-empty command is recorded, even without a parameter server or when it
                // matches none of the commands below.
                _remoteControlHistory.AddValue(value, timestamp);
                if (IsParameterServerValid())
                {
                    // Only these four exact, case-sensitive strings cause writes; "startlogging",
                    // for example, is recorded but does nothing.
                    if (value == "STARTLOGGING")
                    {
                        var success = 0;
                        // Starting logging turns on both raw data saving and output
                        // synchronisation with raw data recording.
                        _parameterServer.SetParameterNC_r(EKText.SounderStorageManagerString + "/" + EKText.SaveRawDataString, 1, ref success);
                        _parameterServer.SetParameterNC_r(EKText.SounderOutputManagerString + "/" + EKText.SynchronizeWithRawDataRecordingString, 1, ref success);
                    }
                    else if (value == "STOPLOGGING")
                    {
                        var success = 0;
                        // Stopping turns off raw data saving only; the synchronisation flag is
                        // left as it is.
                        _parameterServer.SetParameterNC_r(EKText.SounderStorageManagerString + "/" + EKText.SaveRawDataString, 0, ref success); // stop logging
                    }
                    else if (value == "STARTPINGING")
                    {
                        var success = 0;
                        // The pinging commands set the operation play state to running or to
                        // stopped.
                        _parameterServer.SetParameterNC_r(EKText.SounderOperationControlString + "/" + SounderOperation.PlayStateString, SounderOperation.RunningString, ref success);
                    }
                    else if (value == "STOPPINGING")
                    {
                        var success = 0;
                        _parameterServer.SetParameterNC_r(EKText.SounderOperationControlString + "/" + SounderOperation.PlayStateString, SounderOperation.StoppedString, ref success);
                    }

                }
            }
        }
        #endregion
        #region Validations
        public bool IsTelegramUsageMapValid()
        {
            if (_telegramUsageMap == null) return false;
            return true;
        }

        public bool IsConfigurationValid()
        {
            if (_configurationStorage == null) return false;
            return true;
        }

        public bool IsParameterProviderValid()
        {
            if (_parameterProvider == null) return false;
            return true;
        }

        public bool IsParameterServerValid()
        {
            if (_parameterServer == null) return false;
            return true;
        }
        #endregion
    }
}
