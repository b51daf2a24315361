/*
 * Derives the sound velocity profile, a double array, from the telegram values filed under the
 * sound velocity profile name and passes it to subscribers of SoundVelocityProfileDataEvent. The
 * constructor only stores the usage map and provider. LoadConfiguration keeps the storage and
 * calls InitialiseParameters, which registers the parameters, offers "Auto" as a source, attaches
 * the write-back handler and raises the event once. LoadDynamicConfiguration then restores the
 * chosen source. Start subscribes to the profile telegram values and Stop detaches; each change
 * reruns DeriveBestValue with the chosen source and raises the event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;

namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
    public class SoundVelocityProfile : SensorValueDeriver, ISoundVelocityProfile
    {
        #region Fields

        /// <summary>
        /// When null, the source list offers only "Auto" and Start subscribes to nothing.
        /// </summary>
        private readonly ITelegramUsageMap _telegramUsageMap;
        /// <summary>
        /// Set by LoadConfiguration; LoadDynamicConfiguration and the write-back handler both read
        /// it from here.
        /// </summary>
        private IHierarchicalParameterStg _configurationStorage;
        private readonly IParameterProviderWrapper _parameterProvider;

        private bool _isReplay;

        /// <summary>
        /// The profile starts as an empty array, which is what the first event from
        /// InitialiseParameters carries unless a value was set earlier.
        /// </summary>
        private readonly DoubleArrayParameterValue _soundVelocityProfileParameterValue = new DoubleArrayParameterValue(EKText.SoundVelocityProfileString, "Sound Velocity Profile", new double[0]);

        /// <summary>
        /// Selected source, "Auto" or one telegram name; UpdatePriorityOverruleParameter sets it to
        /// "Auto" while it is empty.
        /// </summary>
        public StringParameter _soundVelocityProfilePriorityOverrule = new StringParameter();
        /// <summary>
        /// Initialised to 1 in InitialiseParameters; nothing in this class changes it afterwards.
        /// </summary>
        public IntParameter _soundVelocityProfileDisable = new IntParameter();

        /// <summary>
        /// Telegram values the change handler is attached to; it stays empty until Start.
        /// </summary>
        private List<ITelegramValue> _soundVelocityProfileValueList = new List<ITelegramValue>();
        #endregion

        #region Public Properties

        public string CurrentSoundVelocityProfileSource
        {
            get { return _soundVelocityProfilePriorityOverrule.Value; }
            set { _soundVelocityProfilePriorityOverrule.Set(value); }
        }

        public string AvailableSoundVelocityProfileSources
        {
            get
            {
                string availableSources = string.Empty;
                // Without a usage map the result is the empty string; with telegrams A then B it
                // is "Auto;A;B", and with none it is just "Auto".
                if (IsTelegramUsageMapValid())
                {
                    availableSources = Navigation.GetTelegramsListSortedByPriority(_telegramUsageMap, EKText.SoundVelocityProfileString)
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
                // In replay the source choice is kept in memory only and is not written back.
                _isReplay = value;
            }
        }

        public string ActualSoundVelocityProfileSourceUsed { get; set; }

        #endregion

        #region Constructor
        public SoundVelocityProfile(ITelegramUsageMap telegramUsageMap, IParameterProviderWrapper parameterProvider)
        {
            _telegramUsageMap = telegramUsageMap;
            // Parameter setup waits for LoadConfiguration.
            _parameterProvider = parameterProvider;
        }
        #endregion

        #region Interface methods

        public bool AcquireServices(IServiceProvider integrator)
        {
            // The source list starts empty; InitialiseParameters and UpdateValueLists fill it.
            _soundVelocityProfilePriorityOverrule.AddAttribute(ParamAttributes.ValueList, "");
            _soundVelocityProfileParameterValue.ValueChanged += SoundVelocityProfileParameterValueValueChanged;
            return true;
        }

        public bool ReleaseServices()
        {
            // Marks the profile Missing and detaches the handlers attached in AcquireServices and
            // InitialiseParameters.
            _soundVelocityProfileParameterValue.InputStatus = InputStatus.Missing;
            _soundVelocityProfileParameterValue.ValueChanged -= SoundVelocityProfileParameterValueValueChanged;
            _soundVelocityProfilePriorityOverrule.ParameterValueChanged -= SoundVelocityProfilePriorityOverruleParameterValueChanged;
            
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
            // The storage is kept first so that the write-back handler attached during setup can
            // reach it.
            InitialiseParameters();
        }


        #endregion

        #region Methods

        public void InitialiseParameters()
        {
            // Without a provider the parameters are neither named nor registered, but the source
            // list and the event below still run.
            if (IsParameterProviderValid())
            {
                _soundVelocityProfileDisable.Initialize("SoundVelocityProfileDisable", "Flag controlling enable/disable state", 1);
                _soundVelocityProfilePriorityOverrule.Initialize("SoundVelocityProfilePriorityOverrule", "String controlling what telegram to use. In auto the telegram priority from configuration is used.", "");
                _parameterProvider.Add(_soundVelocityProfileDisable);
                _parameterProvider.Add(_soundVelocityProfilePriorityOverrule);
                _parameterProvider.Add(_soundVelocityProfileParameterValue.InitializeParameter());
                _soundVelocityProfileParameterValue.InputStatus = InputStatus.Missing;
            }

            // The value list may still be empty here, leaving only "Auto" as a choice.
            // UpdateValueLists refreshes this list once the value list is rebuilt.
            UpdatePriorityOverruleParameter(_soundVelocityProfileValueList, _soundVelocityProfilePriorityOverrule);
            // Attached after the "Auto" default is set above, so that default is not written to
            // the configuration.
            _soundVelocityProfilePriorityOverrule.ParameterValueChanged += SoundVelocityProfilePriorityOverruleParameterValueChanged;
            // Subscribers get the current profile and timestamp at once, before any telegram
            // arrives.
            OnSoundVelocityProfileUpdateEvent(this, new SoundVelocityProfileEventArgs(_soundVelocityProfileParameterValue.Timestamp, _soundVelocityProfileParameterValue.Value));
        }       

        public void LoadDynamicConfiguration(IHierarchicalParameterStg configStg)
        {
            // Reads from the storage kept by LoadConfiguration, so that must have run first; the
            // key "SoundVelocityProfileSource" defaults to "Auto".
            if (IsConfigurationValid())
            {
                _soundVelocityProfilePriorityOverrule.Set(_configurationStorage.GetValue("SoundVelocityProfileSource", "Auto"));
            }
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
                _soundVelocityProfileValueList = _telegramUsageMap.GetValues(EKText.SoundVelocityProfileString);
                foreach (var telegramValue in _soundVelocityProfileValueList)
                {
                    // Only values of type ITelegramValue<double[]> get the handler; other entries
                    // stay listed but never trigger a derivation.
                    var castValues = telegramValue as ITelegramValue<double[]>;
                    if (castValues != null) castValues.OnTelegramValueChanged += SoundVelocityProfileOnTelegramValueChanged;
                }
                UpdatePriorityOverruleParameter(_soundVelocityProfileValueList, _soundVelocityProfilePriorityOverrule);
            }
        }

        public void ResetValueLists()
        {
            foreach (var telegramValue in _soundVelocityProfileValueList)
            {
                var castValues = telegramValue as ITelegramValue<double[]>;
                if (castValues != null) castValues.OnTelegramValueChanged -= SoundVelocityProfileOnTelegramValueChanged;
            }
            // Unlike ReleaseServices, this leaves the status and value of the profile as they are.
            _soundVelocityProfileValueList.Clear();
        }

        public void ModeChanged(OperationMode newMode)
        {
        }

        #endregion

        #region Event Handlers
        private void SoundVelocityProfilePriorityOverruleParameterValueChanged(StringParameter sender, ParameterValueChangedEventArgs<string> args)
        {
            // In replay, or before LoadConfiguration, the choice changes only in memory.
            if (IsConfigurationValid() && !_isReplay)
            {
                // No need to check for configuration update here. Not necessary                
                if (IsConfigurationValid())
                {
                    _configurationStorage.SetValue("SoundVelocityProfileSource", args.Value);
                }
            }
        }

        private void UpdatePriorityOverruleParameter(List<ITelegramValue> valueList, StringParameter priorityOverruleParameter)
        {
            // Telegrams A and B give "Auto", separator, "A", separator, "B"; an empty list gives
            // just "Auto".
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

        private void SoundVelocityProfileParameterValueValueChanged(double[] parameterValue, ulong time)
        {
            // Each change of the profile value is passed on to subscribers through the event.
            ParameterUpdates(parameterValue, time);
        }

        private void SoundVelocityProfileOnTelegramValueChanged(ITelegramValue telegramValue)
        {
            // The override selection decides which source is used, "Auto" by priority. If no
            // source is valid, the previous profile value is published again.
            DeriveBestValue(_soundVelocityProfileValueList, _soundVelocityProfileParameterValue, true, _soundVelocityProfilePriorityOverrule.Value);
            ParameterUpdates(_soundVelocityProfileParameterValue.Value, _soundVelocityProfileParameterValue.Timestamp);
        }
        #endregion
        #region Properties
        public event EventHandler<SoundVelocityProfileEventArgs> SoundVelocityProfileDataEvent;

        protected void OnSoundVelocityProfileUpdateEvent(object sender, SoundVelocityProfileEventArgs eventArgs)
        {
            // Copying the delegate first means that a handler removed between the check and the
            // call cannot leave it null.
            EventHandler<SoundVelocityProfileEventArgs> handler = SoundVelocityProfileDataEvent;
            if (handler != null)
            {
                handler(sender, eventArgs);
            }
        }

        public double[] SoundVelocityProfileValue
        {
            get { return _soundVelocityProfileParameterValue.Value; }
            set { _soundVelocityProfileParameterValue.Value = value; }
        }

        public void ParameterUpdates(double[] value, ulong timestamp)
        {
            // Updates only go to the event; no history of profiles is kept.
            OnSoundVelocityProfileUpdateEvent(this, new SoundVelocityProfileEventArgs(timestamp, value));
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


        #endregion


    }

}
