/*
 * Backs the audit settings checkboxes of one audit output. Each audit parameter has an Int32
 * holding its checkbox value and a bool saying whether that checkbox can be edited.
 * OnAcquireServices finds the AuditOutputConfiguration, copies each parameter's Enable value from
 * fixed list positions into these properties, clears HasChanges, then sets every editability flag
 * from IsChangeAllowed. OnAcceptChanges copies the values back to the same positions and then
 * calls the base. This class changes the configuration only in OnAcceptChanges, and only after
 * OnAcquireServices has found one.
 */
using System;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.FormsAndControls.SounderOutputHmi
{
    class BaseAuditElementViewModel : BaseOutputFormControlViewModel
    {
        /// <summary>
        /// The Audit output configuration for filling in the Enable parameters from the corresponding checkboxes
        /// </summary>
        public AuditOutputConfiguration TheAuditOutput;

        #region Local variables to allow disabling checkboxes when HasFixedAuditSettings.

        /// <summary>
        /// Local variables to allow disabling checkboxes when HasFixedAuditSettings
        /// true --> The settings are already applied to this Audit file, and the user cannot change them here.
        /// false --> The settings can be modified by the user and be applied to this Audit file in real time.
        /// </summary>
        private bool _channelNameEnabled, _channelTransducerDepthEnabled, _channelTransmitPowerEnabled, _channelPulseLengthEnabled,
                _channelBottomDetectionUpperEnabled, _channelBottomDetectionLowerEnabled, _channelRangeEnabled, _channelTvgEnabled,
                _sensorTypeEnabled, _sensorPortEnabled, _sensorCustomNameEnabled, _sensorDatagramEnabled, _sensorTalkerEnabled, _sensorOffsetEnabled,
                _transducerModelEnabled, _transducerSerialNumberEnabled, _transducerCustomNameEnabled, _transducerMountingEnabled,
                _transducerOrientationEnabled, _transducerOffsetEnabled, _environmentSoundVelocityEnabled, _environmentTemperatureEnabled,
                _environmentSalinityEnabled;
        #region Local variables passed to the onAcceptChanges
        /// <summary>
        /// Working copies of the Enable values of the configuration's parameter lists. Editing a
        /// checkbox changes only these fields; nothing reaches TheAuditOutput until OnAcceptChanges
        /// copies them back.
        /// </summary>
        private Int32 _channelNameEnable, _channelNumberEnable, _channelTransducerDepthEnable, _channelTransmitPowerEnable, _channelPulseLengthEnable,
                _channelBottomDetectionUpperEnable, _channelBottomDetectionLowerEnable, _channelRangeEnable, _channelTvgEnable,
                _sensorTypeEnable, _sensorPortEnable, _sensorCustomNameEnable, _sensorDatagramEnable, _sensorTalkerEnable, _sensorOffsetEnable,
                _transducerModelEnable, _transducerSerialNumberEnable, _transducerCustomNameEnable, _transducerMountingEnable,
                _transducerOrientationEnable, _transducerOffsetEnable, _environmentSoundVelocityEnable, _environmentTemperatureEnable,
                _environmentSalinityEnable;
        #endregion

        #region Properties atriables to allow disabling checkboxes when HasFixedAuditSettings.

        /// <summary>
        /// Bool to allow disabling checkboxes when HasFixedAuditSettings
        /// </summary>
        public bool ChannelNameEnabled
        {
            // The bool Enabled properties govern only whether a checkbox can be edited, not what
            // it holds.
            get { return _channelNameEnabled; }
            // Raises the change notification but leaves HasChanges alone, so toggling editability
            // never marks the form as changed.
            set { _channelNameEnabled = value; OnPropertyChanged("ChannelNameEnabled"); }
        }
        /// <summary>
        /// Bool to allow disabling checkboxes when HasFixedAuditSettings
        /// </summary>
        public bool ChannelTransducerDepthEnabled
        {
            get { return _channelTransducerDepthEnabled; }
            set { _channelTransducerDepthEnabled = value; OnPropertyChanged("ChannelTransducerDepthEnabled"); }
        }
        /// <summary>
        /// Bool to allow disabling checkboxes when HasFixedAuditSettings
        /// </summary>
        public bool ChannelTransmitPowerEnabled
        {
            get { return _channelTransmitPowerEnabled; }
            set { _channelTransmitPowerEnabled = value; OnPropertyChanged("ChannelTransmitPowerEnabled"); }
        }
        /// <summary>
        /// Bool to allow disabling checkboxes when HasFixedAuditSettings
        /// </summary>
        public bool ChannelPulseLengthEnabled
        {
            get { return _channelPulseLengthEnabled; }
            set { _channelPulseLengthEnabled = value; OnPropertyChanged("ChannelPulseLengthEnabled"); }
        }
        /// <summary>
        /// Bool to allow disabling checkboxes when HasFixedAuditSettings
        /// </summary>
        public bool ChannelBottomDetectionUpperEnabled
        {
            get { return _channelBottomDetectionUpperEnabled; }
            set { _channelBottomDetectionUpperEnabled = value; OnPropertyChanged("ChannelBottomDetectionUpperEnabled"); }
        }
        /// <summary>
        /// Bool to allow disabling checkboxes when HasFixedAuditSettings
        /// </summary>
        public bool ChannelBottomDetectionLowerEnabled
        {
            get { return _channelBottomDetectionLowerEnabled; }
            set { _channelBottomDetectionLowerEnabled = value; OnPropertyChanged("ChannelBottomDetectionLowerEnabled"); }
        }
        /// <summary>
        /// Bool to allow disabling checkboxes when HasFixedAuditSettings
        /// </summary>
        public bool ChannelRangeEnabled
        {
            get { return _channelRangeEnabled; }
            set { _channelRangeEnabled = value; OnPropertyChanged("ChannelRangeEnabled"); }
        }
        /// <summary>
        /// Bool to allow disabling checkboxes when HasFixedAuditSettings
        /// </summary>
        public bool ChannelTvgEnabled
        {
            get { return _channelTvgEnabled; }
            set { _channelTvgEnabled = value; OnPropertyChanged("ChannelTvgEnabled"); }
        }
        /// <summary>
        /// Bool to allow disabling checkboxes when HasFixedAuditSettings
        /// </summary>
        public bool SensorTypeEnabled
        {
            // Sensor editability flag; OnAcquireServices later sets it, like every other flag, to
            // IsChangeAllowed.
            get { return _sensorTypeEnabled; }
            set { _sensorTypeEnabled = value; OnPropertyChanged("SensorTypeEnabled"); }
        }
        /// <summary>
        /// Bool to allow disabling checkboxes when HasFixedAuditSettings
        /// </summary>
        public bool SensorPortEnabled
        {
            get { return _sensorPortEnabled; }
            set { _sensorPortEnabled = value; OnPropertyChanged("SensorPortEnabled"); }
        }
        /// <summary>
        /// Bool to allow disabling checkboxes when HasFixedAuditSettings
        /// </summary>
        public bool SensorCustomNameEnabled
        {
            get { return _sensorCustomNameEnabled; }
            set { _sensorCustomNameEnabled = value; OnPropertyChanged("SensorCustomNameEnabled"); }
        }
        /// <summary>
        /// Bool to allow disabling checkboxes when HasFixedAuditSettings
        /// </summary>
        public bool SensorDatagramEnabled
        {
            get { return _sensorDatagramEnabled; }
            set { _sensorDatagramEnabled = value; OnPropertyChanged("SensorDatagramEnabled"); }
        }
        /// <summary>
        /// Bool to allow disabling checkboxes when HasFixedAuditSettings
        /// </summary>
        public bool SensorTalkerEnabled
        {
            get { return _sensorTalkerEnabled; }
            set { _sensorTalkerEnabled = value; OnPropertyChanged("SensorTalkerEnabled"); }
        }
        /// <summary>
        /// Bool to allow disabling checkboxes when HasFixedAuditSettings
        /// </summary>
        public bool SensorOffsetEnabled
        {
            get { return _sensorOffsetEnabled; }
            set { _sensorOffsetEnabled = value; OnPropertyChanged("SensorOffsetEnabled"); }
        }
        /// <summary>
        /// Bool to allow disabling checkboxes when HasFixedAuditSettings
        /// </summary>
        public bool TransducerModelEnabled
        {
            // Transducer editability flag; OnAcquireServices sets it together with the others.
            get { return _transducerModelEnabled; }
            set { _transducerModelEnabled = value; OnPropertyChanged("TransducerModelEnabled"); }
        }
        /// <summary>
        /// Bool to allow disabling checkboxes when HasFixedAuditSettings
        /// </summary>
        public bool TransducerSerialNumberEnabled
        {
            get { return _transducerSerialNumberEnabled; }
            set { _transducerSerialNumberEnabled = value; OnPropertyChanged("TransducerSerialNumberEnabled"); }
        }
        /// <summary>
        /// Bool to allow disabling checkboxes when HasFixedAuditSettings
        /// </summary>
        public bool TransducerCustomNameEnabled
        {
            get { return _transducerCustomNameEnabled; }
            set { _transducerCustomNameEnabled = value; OnPropertyChanged("TransducerCustomNameEnabled"); }
        }
        /// <summary>
        /// Bool to allow disabling checkboxes when HasFixedAuditSettings
        /// </summary>
        public bool TransducerMountingEnabled
        {
            get { return _transducerMountingEnabled; }
            set { _transducerMountingEnabled = value; OnPropertyChanged("TransducerMountingEnabled"); }
        }
        /// <summary>
        /// Bool to allow disabling checkboxes when HasFixedAuditSettings
        /// </summary>
        public bool TransducerOrientationEnabled
        {
            get { return _transducerOrientationEnabled; }
            set { _transducerOrientationEnabled = value; OnPropertyChanged("TransducerOrientationEnabled"); }
        }
        /// <summary>
        /// Bool to allow disabling checkboxes when HasFixedAuditSettings
        /// </summary>
        public bool TransducerOffsetEnabled
        {
            get { return _transducerOffsetEnabled; }
            set { _transducerOffsetEnabled = value; OnPropertyChanged("TransducerOffsetEnabled"); }
        }
        /// <summary>
        /// Bool to allow disabling checkboxes when HasFixedAuditSettings
        /// </summary>
        public bool EnvironmentSoundVelocityEnabled
        {
            // Environment editability flag; OnAcquireServices sets it to the same value as all the
            // others.
            get { return _environmentSoundVelocityEnabled; }
            set { _environmentSoundVelocityEnabled = value; OnPropertyChanged("EnvironmentSoundVelocityEnabled"); }
        }
        /// <summary>
        /// Bool to allow disabling checkboxes when HasFixedAuditSettings
        /// </summary>
        public bool EnvironmentTemperatureEnabled
        {
            get { return _environmentTemperatureEnabled; }
            set { _environmentTemperatureEnabled = value; OnPropertyChanged("EnvironmentTemperatureEnabled"); }
        }
        /// <summary>
        /// Bool to allow disabling checkboxes when HasFixedAuditSettings
        /// </summary>
        public bool EnvironmentSalinityEnabled
        {
            get { return _environmentSalinityEnabled; }
            set { _environmentSalinityEnabled = value; OnPropertyChanged("EnvironmentSalinityEnabled"); }
        }
        #endregion
        #region Properties atriables to allow passing the values to the onAcceptChanges
        /// <summary>
        /// Passed to the onAcceptChanges
        /// </summary>
        public Int32 ChannelNameEnable
        {
            // Mirrors ChannelParameters[0].Enable of TheAuditOutput. It is read in by
            // OnAcquireServices and written back by OnAcceptChanges.
            get { return _channelNameEnable; }
            set
            {
                _channelNameEnable = value;
                OnPropertyChanged("ChannelNameEnable");
                // Set on every assignment, even when the value is unchanged and even when
                // OnAcquireServices loads it. This is why that method resets HasChanges after
                // loading.
                HasChanges = true;
            }
        }
        /// <summary>
        /// Passed to the onAcceptChanges
        /// </summary>
        public Int32 ChannelNumberEnable
        {
            get { return _channelNumberEnable; }
            set
            {
                _channelNumberEnable = value;
                OnPropertyChanged("ChannelNumberEnable");
                // Like every other Enable setter, this marks HasChanges on each write.
                HasChanges = true;
            }
        }
        /// <summary>
        /// Passed to the onAcceptChanges
        /// </summary>
        public Int32 ChannelTransducerDepthEnable
        {
            // Mirrors ChannelParameters[1].Enable.
            get { return _channelTransducerDepthEnable; }
            set
            {
                _channelTransducerDepthEnable = value;
                OnPropertyChanged("ChannelTransducerDepthEnable");
                HasChanges = true;
            }
        }
        /// <summary>
        /// Passed to the onAcceptChanges
        /// </summary>
        public Int32 ChannelTransmitPowerEnable
        {
            // Mirrors ChannelParameters[2].Enable.
            get { return _channelTransmitPowerEnable; }
            set
            {
                _channelTransmitPowerEnable = value;
                OnPropertyChanged("ChannelTransmitPowerEnable");
                HasChanges = true;
            }
        }
        /// <summary>
        /// Passed to the onAcceptChanges
        /// </summary>
        public Int32 ChannelPulseLengthEnable
        {
            // Mirrors ChannelParameters[3].Enable.
            get { return _channelPulseLengthEnable; }
            set
            {
                _channelPulseLengthEnable = value;
                OnPropertyChanged("ChannelPulseLengthEnable");
                HasChanges = true;
            }
        }
        /// <summary>
        /// Passed to the onAcceptChanges
        /// </summary>
        public Int32 ChannelBottomDetectionUpperEnable
        {
            // Mirrors ChannelParameters[4].Enable.
            get { return _channelBottomDetectionUpperEnable; }
            set
            {
                _channelBottomDetectionUpperEnable = value;
                OnPropertyChanged("ChannelBottomDetectionUpperEnable");
                HasChanges = true;
            }
        }
        /// <summary>
        /// Passed to the onAcceptChanges
        /// </summary>
        public Int32 ChannelBottomDetectionLowerEnable
        {
            // Mirrors ChannelParameters[5].Enable.
            get { return _channelBottomDetectionLowerEnable; }
            set
            {
                _channelBottomDetectionLowerEnable = value;
                OnPropertyChanged("ChannelBottomDetectionLowerEnable");
                HasChanges = true;
            }
        }
        /// <summary>
        /// Passed to the onAcceptChanges
        /// </summary>
        public Int32 ChannelRangeEnable
        {
            // Mirrors ChannelParameters[6].Enable.
            get { return _channelRangeEnable; }
            set
            {
                _channelRangeEnable = value;
                OnPropertyChanged("ChannelRangeEnable");
                HasChanges = true;
            }
        }
        /// <summary>
        /// Passed to the onAcceptChanges
        /// </summary>
        public Int32 ChannelTvgEnable
        {
            // Mirrors ChannelParameters[7].Enable, the highest channel index used, so the channel
            // list needs at least eight entries.
            get { return _channelTvgEnable; }
            set
            {
                _channelTvgEnable = value;
                OnPropertyChanged("ChannelTvgEnable");
                HasChanges = true;
            }
        }
        /// <summary>
        /// Passed to the onAcceptChanges
        /// </summary>
        public Int32 SensorTypeEnable
        {
            // Mirrors SensorParameters[0].Enable.
            get { return _sensorTypeEnable; }
            set
            {
                _sensorTypeEnable = value;
                OnPropertyChanged("SensorTypeEnable");
                HasChanges = true;
            }
        }
        /// <summary>
        /// Passed to the onAcceptChanges
        /// </summary>
        public Int32 SensorPortEnable
        {
            // Mirrors SensorParameters[1].Enable.
            get { return _sensorPortEnable; }
            set
            {
                _sensorPortEnable = value;
                OnPropertyChanged("SensorPortEnable");
                HasChanges = true;
            }
        }
        /// <summary>
        /// Passed to the onAcceptChanges
        /// </summary>
        public Int32 SensorCustomNameEnable
        {
            // Mirrors SensorParameters[2].Enable.
            get { return _sensorCustomNameEnable; }
            set
            {
                _sensorCustomNameEnable = value;
                OnPropertyChanged("SensorCustomNameEnable");
                HasChanges = true;
            }
        }
        /// <summary>
        /// Passed to the onAcceptChanges
        /// </summary>
        public Int32 SensorDatagramEnable
        {
            // Mirrors SensorParameters[3].Enable.
            get { return _sensorDatagramEnable; }
            set
            {
                _sensorDatagramEnable = value;
                OnPropertyChanged("SensorDatagramEnable");
                HasChanges = true;
            }
        }
        /// <summary>
        /// Passed to the onAcceptChanges
        /// </summary>
        public Int32 SensorTalkerEnable
        {
            // Mirrors SensorParameters[4].Enable.
            get { return _sensorTalkerEnable; }
            set
            {
                _sensorTalkerEnable = value;
                OnPropertyChanged("SensorTalkerEnable");
                HasChanges = true;
            }
        }
        /// <summary>
        /// Passed to the onAcceptChanges
        /// </summary>
        public Int32 SensorOffsetEnable
        {
            // Mirrors SensorParameters[5].Enable, the highest sensor index used, so the sensor
            // list needs at least six entries.
            get { return _sensorOffsetEnable; }
            set
            {
                _sensorOffsetEnable = value;
                OnPropertyChanged("SensorOffsetEnable");
                HasChanges = true;
            }
        }
        /// <summary>
        /// Passed to the onAcceptChanges
        /// </summary>
        public Int32 TransducerModelEnable
        {
            // Mirrors TransducerParameters[0].Enable.
            get { return _transducerModelEnable; }
            set
            {
                _transducerModelEnable = value;
                OnPropertyChanged("TransducerModelEnable");
                HasChanges = true;
            }
        }
        /// <summary>
        /// Passed to the onAcceptChanges
        /// </summary>
        public Int32 TransducerSerialNumberEnable
        {
            // Mirrors TransducerParameters[1].Enable.
            get { return _transducerSerialNumberEnable; }
            set
            {
                _transducerSerialNumberEnable = value;
                OnPropertyChanged("TransducerSerialNumberEnable");
                HasChanges = true;
            }
        }
        /// <summary>
        /// Passed to the onAcceptChanges
        /// </summary>
        public Int32 TransducerCustomNameEnable
        {
            // Mirrors TransducerParameters[2].Enable.
            get { return _transducerCustomNameEnable; }
            set
            {
                _transducerCustomNameEnable = value;
                OnPropertyChanged("TransducerCustomNameEnable");
                HasChanges = true;
            }
        }
        /// <summary>
        /// Passed to the onAcceptChanges
        /// </summary>
        public Int32 TransducerMountingEnable
        {
            // Mirrors TransducerParameters[3].Enable.
            get { return _transducerMountingEnable; }
            set
            {
                _transducerMountingEnable = value;
                OnPropertyChanged("TransducerMountingEnable");
                HasChanges = true;
            }
        }
        /// <summary>
        /// Passed to the onAcceptChanges
        /// </summary>
        public Int32 TransducerOrientationEnable
        {
            // Mirrors TransducerParameters[4].Enable.
            get { return _transducerOrientationEnable; }
            set
            {
                _transducerOrientationEnable = value;
                OnPropertyChanged("TransducerOrientationEnable");
                HasChanges = true;
            }
        }
        /// <summary>
        /// Passed to the onAcceptChanges
        /// </summary>
        public Int32 TransducerOffsetEnable
        {
            // Mirrors TransducerParameters[5].Enable, the highest transducer index used, so the
            // transducer list needs at least six entries.
            get { return _transducerOffsetEnable; }
            set
            {
                _transducerOffsetEnable = value;
                OnPropertyChanged("TransducerOffsetEnable");
                HasChanges = true;
            }
        }
        /// <summary>
        /// Passed to the onAcceptChanges
        /// </summary>
        public Int32 EnvironmentSoundVelocityEnable
        {
            // Mirrors EnvironmentParameters[0].Enable.
            get { return _environmentSoundVelocityEnable; }
            set
            {
                _environmentSoundVelocityEnable = value;
                OnPropertyChanged("EnvironmentSoundVelocityEnable");
                HasChanges = true;
            }
        }
        /// <summary>
        /// Passed to the onAcceptChanges
        /// </summary>
        public Int32 EnvironmentTemperatureEnable
        {
            // Mirrors EnvironmentParameters[1].Enable.
            get { return _environmentTemperatureEnable; }
            set
            {
                _environmentTemperatureEnable = value;
                OnPropertyChanged("EnvironmentTemperatureEnable");
                HasChanges = true;
            }
        }
        /// <summary>
        /// Passed to the onAcceptChanges
        /// </summary>
        public Int32 EnvironmentSalinityEnable
        {
            // Mirrors EnvironmentParameters[2].Enable, the highest environment index used, so the
            // environment list needs at least three entries.
            get { return _environmentSalinityEnable; }
            set
            {
                _environmentSalinityEnable = value;
                OnPropertyChanged("EnvironmentSalinityEnable");
                HasChanges = true;
            }
        }
        #endregion
        #endregion

        public BaseAuditElementViewModel(IFormService formService)
            : base(formService)
        {
            HelpId = "parameter_logging.html";
            // Sets up the shared output form for a file destination: port settings hidden, file
            // settings and multi-channel selection shown, single-channel and depth parameters
            // hidden, and the audit section visible.
            PortConfigurationVisible = System.Windows.Visibility.Collapsed;
            ShowMultipleChannels = System.Windows.Visibility.Visible;
            ShowOneChannel = System.Windows.Visibility.Collapsed;
            DepthParametersOn = System.Windows.Visibility.Collapsed;
            FileConfigurationVisible = System.Windows.Visibility.Visible;
            OutputDestination = EnumOutputDestination.File;
            ChangePortAllowed = true;
            GroupVisible = System.Windows.Visibility.Visible;
            // Starts as false. OnAcquireServices copies this into every editability flag, so
            // unless something sets it to true in between, all audit checkboxes end up disabled.
            IsChangeAllowed = false;
            AuditConfigurationVisibility = System.Windows.Visibility.Visible;

            // These true values last only until OnAcquireServices replaces every flag with
            // IsChangeAllowed.
            ChannelNameEnabled = true;
            ChannelTransducerDepthEnabled = true;
            ChannelTransmitPowerEnabled = true;
            ChannelPulseLengthEnabled = true;
            ChannelBottomDetectionUpperEnabled = true;
            ChannelBottomDetectionLowerEnabled = true;
            ChannelRangeEnabled = true;
            ChannelTvgEnabled = true;
            TransducerModelEnabled = true;
            TransducerSerialNumberEnabled = true;
            TransducerCustomNameEnabled = true;
            TransducerMountingEnabled = true;
            TransducerOrientationEnabled = true;
            TransducerOffsetEnabled = true;
            SensorTypeEnabled = true;
            SensorPortEnabled = true;
            SensorCustomNameEnabled = true;
            SensorDatagramEnabled = true;
            SensorTalkerEnabled = true;
            SensorOffsetEnabled = true;
            EnvironmentSoundVelocityEnabled = true;
            EnvironmentTemperatureEnabled = true;
            EnvironmentSalinityEnabled = true;
        }

        /// <summary>
        /// Lets the viewmodel set up and initialize data, and reads the audit output configuration
        /// passed as parameter (if present) into the checkbox values.
        /// </summary>
        /// <param name="parameters"></param>
        public override void OnAcquireServices(object[] parameters)
        {
            // The base runs first, before TheBaseOutput is read in the else branch below.
            base.OnAcquireServices(parameters);
            // The configuration comes from the first parameter when parameters are supplied,
            // otherwise from TheBaseOutput.
            if (parameters != null)
            {
                // A non-null parameters array must have at least one element. If that element is
                // not a BaseOutputConfiguration, or its specific configuration is not an audit
                // one, the casts leave TheAuditOutput null.
                var baseOutput = parameters[0] as BaseOutputConfiguration;
                TheAuditOutput = baseOutput?.SpecificOutputConfiguration as AuditOutputConfiguration;
                if (TheAuditOutput != null)
                {
                    // Channel selection is cleared only on this path, and only when an audit
                    // configuration was found; the else branch leaves SelectedChannels as it is.
                    SelectedChannels.Clear();
                }
            }
            else
            {
                TheAuditOutput = TheBaseOutput.SpecificOutputConfiguration as AuditOutputConfiguration;
            }

            // When no audit configuration is found, the Enable properties keep their previous
            // values, which start at the Int32 default of 0.
            if (TheAuditOutput != null)
            {
                // The list indices here must match those in OnAcceptChanges exactly. Reordering
                // either side writes each checkbox back to a different parameter.
                ChannelNameEnable = TheAuditOutput.ChannelParameters[0].Enable;
                ChannelTransducerDepthEnable = TheAuditOutput.ChannelParameters[1].Enable;
                ChannelTransmitPowerEnable = TheAuditOutput.ChannelParameters[2].Enable;
                ChannelPulseLengthEnable = TheAuditOutput.ChannelParameters[3].Enable;
                ChannelBottomDetectionUpperEnable = TheAuditOutput.ChannelParameters[4].Enable;
                ChannelBottomDetectionLowerEnable = TheAuditOutput.ChannelParameters[5].Enable;
                ChannelRangeEnable = TheAuditOutput.ChannelParameters[6].Enable;
                ChannelTvgEnable = TheAuditOutput.ChannelParameters[7].Enable;

                TransducerModelEnable = TheAuditOutput.TransducerParameters[0].Enable;
                TransducerSerialNumberEnable = TheAuditOutput.TransducerParameters[1].Enable;
                TransducerCustomNameEnable = TheAuditOutput.TransducerParameters[2].Enable;
                TransducerMountingEnable = TheAuditOutput.TransducerParameters[3].Enable;
                TransducerOrientationEnable = TheAuditOutput.TransducerParameters[4].Enable;
                TransducerOffsetEnable = TheAuditOutput.TransducerParameters[5].Enable;

                SensorTypeEnable = TheAuditOutput.SensorParameters[0].Enable;
                SensorPortEnable = TheAuditOutput.SensorParameters[1].Enable;
                SensorCustomNameEnable = TheAuditOutput.SensorParameters[2].Enable;
                SensorDatagramEnable = TheAuditOutput.SensorParameters[3].Enable;
                SensorTalkerEnable = TheAuditOutput.SensorParameters[4].Enable;
                SensorOffsetEnable = TheAuditOutput.SensorParameters[5].Enable;

                EnvironmentSoundVelocityEnable = TheAuditOutput.EnvironmentParameters[0].Enable;
                EnvironmentTemperatureEnable = TheAuditOutput.EnvironmentParameters[1].Enable;
                EnvironmentSalinityEnable = TheAuditOutput.EnvironmentParameters[2].Enable;
            }
            // Must come after the loads above, because every Enable setter sets HasChanges to
            // true. With this line moved above them, a freshly opened form would already count as
            // changed.
            HasChanges = false;
            // Every editability flag follows IsChangeAllowed. With the constructor's false and no
            // change in between, all 23 checkboxes become read-only.
            ChannelNameEnabled = IsChangeAllowed;
            ChannelTransducerDepthEnabled = IsChangeAllowed;
            ChannelTransmitPowerEnabled = IsChangeAllowed;
            ChannelPulseLengthEnabled = IsChangeAllowed;
            ChannelBottomDetectionUpperEnabled = IsChangeAllowed;
            ChannelBottomDetectionLowerEnabled = IsChangeAllowed;
            ChannelRangeEnabled = IsChangeAllowed;
            ChannelTvgEnabled = IsChangeAllowed;
            TransducerModelEnabled = IsChangeAllowed;
            TransducerSerialNumberEnabled = IsChangeAllowed;
            TransducerCustomNameEnabled = IsChangeAllowed;
            TransducerMountingEnabled = IsChangeAllowed;
            TransducerOrientationEnabled = IsChangeAllowed;
            TransducerOffsetEnabled = IsChangeAllowed;
            SensorTypeEnabled = IsChangeAllowed;
            SensorPortEnabled = IsChangeAllowed;
            SensorCustomNameEnabled = IsChangeAllowed;
            SensorDatagramEnabled = IsChangeAllowed;
            SensorTalkerEnabled = IsChangeAllowed;
            SensorOffsetEnabled = IsChangeAllowed;
            EnvironmentSoundVelocityEnabled = IsChangeAllowed;
            EnvironmentTemperatureEnabled = IsChangeAllowed;
            EnvironmentSalinityEnabled = IsChangeAllowed;
        }

        /// <summary>
        /// Writes each checkbox value back into the same list position it was read from, then
        /// returns the base result.
        /// </summary>
        public override bool OnAcceptChanges()
        {
            // With no audit configuration nothing is written, but the base acceptance still runs
            // and decides the return value.
            if (TheAuditOutput != null)
            {
                // These writes change the AuditOutputConfiguration object that OnAcquireServices
                // obtained, not a copy made by this class.
                TheAuditOutput.ChannelParameters[0].Enable = ChannelNameEnable;
                TheAuditOutput.ChannelParameters[1].Enable = ChannelTransducerDepthEnable;
                TheAuditOutput.ChannelParameters[2].Enable = ChannelTransmitPowerEnable;
                TheAuditOutput.ChannelParameters[3].Enable = ChannelPulseLengthEnable;
                TheAuditOutput.ChannelParameters[4].Enable = ChannelBottomDetectionUpperEnable;
                TheAuditOutput.ChannelParameters[5].Enable = ChannelBottomDetectionLowerEnable;
                TheAuditOutput.ChannelParameters[6].Enable = ChannelRangeEnable;
                TheAuditOutput.ChannelParameters[7].Enable = ChannelTvgEnable;

                TheAuditOutput.TransducerParameters[0].Enable = TransducerModelEnable;
                TheAuditOutput.TransducerParameters[1].Enable = TransducerSerialNumberEnable;
                TheAuditOutput.TransducerParameters[2].Enable = TransducerCustomNameEnable;
                TheAuditOutput.TransducerParameters[3].Enable = TransducerMountingEnable;
                TheAuditOutput.TransducerParameters[4].Enable = TransducerOrientationEnable;
                TheAuditOutput.TransducerParameters[5].Enable = TransducerOffsetEnable;

                TheAuditOutput.SensorParameters[0].Enable = SensorTypeEnable;
                TheAuditOutput.SensorParameters[1].Enable = SensorPortEnable;
                TheAuditOutput.SensorParameters[2].Enable = SensorCustomNameEnable;
                TheAuditOutput.SensorParameters[3].Enable = SensorDatagramEnable;
                TheAuditOutput.SensorParameters[4].Enable = SensorTalkerEnable;
                TheAuditOutput.SensorParameters[5].Enable = SensorOffsetEnable;

                TheAuditOutput.EnvironmentParameters[0].Enable = EnvironmentSoundVelocityEnable;
                TheAuditOutput.EnvironmentParameters[1].Enable = EnvironmentTemperatureEnable;
                TheAuditOutput.EnvironmentParameters[2].Enable = EnvironmentSalinityEnable;
            }
            // Runs after the write-back, so the base sees the updated parameter values.
            return base.OnAcceptChanges();
        }
    }
}
