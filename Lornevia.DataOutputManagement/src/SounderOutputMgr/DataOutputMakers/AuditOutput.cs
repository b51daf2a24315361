/*
 * Turns settings changes for channels, sensors, transducers and environment into audit report
 * bytes, filtered by per-parameter enable flags held in an AuditOutputConfiguration. The extension
 * class copies and persists those flags by walking each parameter enum and indexing the matching
 * array by its integer value. The output class builds the default arrays in its constructor,
 * passes subscription open and close on to its four collectors, and loads or saves the flags ahead
 * of the base state. Each MakeOutPutData method checks the changed flags against the
 * configuration, then joins an update line with a group section from the virtual Generate methods,
 * which return empty text unless overridden. MakeInitData builds a full snapshot from all four
 * collectors, and MakeTerminationData writes the footer.
 */
using System.Collections.Generic;
using System.Text;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.DataOutputManagement.SounderOutputMgr.DataCollectors;
using Lornevia.DataOutputManagement.SounderOutputMgr.Output;
using Lornevia.DataOutputManagement.SounderOutputMgr.OutputBaseClasses;
using Lornevia.LanguageManagement.LanguageTexts.Properties;

namespace Lornevia.DataOutputManagement.SounderOutputMgr.DataOutputMakers
{
    /// <summary>
    /// Copies the enable flags between audit configurations and persists them, one pass per
    /// parameter group.
    /// </summary>
    public static class AuditOutputConfigurationExtensions
    {
        /// <summary>
        /// Only the configuration type id is taken from the base configuration; the parameter
        /// arrays are left as they are.
        /// </summary>
        public static void CopyBaseConfiguration(this AuditOutputConfiguration dstConfig, SpecificOutputConfigurationBase srcConfig)
        {
            // A null source leaves the destination's type id as it was. The destination itself
            // must be non-null, because the assignment below dereferences it.
            if (srcConfig == null) return;
            dstConfig.ConfigurationTypeId = srcConfig.ConfigurationTypeId;
        }

        /// <summary>
        /// Copies only the Enable flags, not Localisation, so the destination keeps its own texts.
        /// Both arrays must already hold one entry per enum value, or the indexing throws.
        /// </summary>
        public static void CopyConfiguration(this AuditOutputConfiguration dstConfig, AuditOutputConfiguration srcConfig)
        {
            // If either side is null, nothing is copied, so the destination is never left with
            // some groups copied and others not.
            if (srcConfig == null) return;
            if (dstConfig == null) return;

            // The type id is copied first. srcConfig is passed here as its base configuration
            // type.
            dstConfig.CopyBaseConfiguration(srcConfig);

            // Each loop indexes the arrays by the enum's integer value, so the enum values must
            // run 0..n-1 with no gaps.
            var enumType = typeof (TransducerParameterType);
            // System.Enum.GetValues returns the members sorted by value, so each loop walks the
            // array indices in ascending order.
            foreach (TransducerParameterType type in System.Enum.GetValues(enumType))
            {
                // If an array is shorter than its enum, this throws IndexOutOfRangeException
                // partway through. Groups that were already copied keep their new flags.
                dstConfig.TransducerParameters[(int) type].Enable = srcConfig.TransducerParameters[(int) type].Enable;
            }
            enumType = typeof (SensorParameterType);
            foreach (SensorParameterType type in System.Enum.GetValues(enumType))
            {
                // Sensor flags are copied the same way. The destination array keeps its own entry
                // objects; only the int Enable is assigned.
                dstConfig.SensorParameters[(int) type].Enable = srcConfig.SensorParameters[(int) type].Enable;
            }
            enumType = typeof (ChannelParameterType);
            foreach (ChannelParameterType type in System.Enum.GetValues(enumType))
            {
                // Channel flags are copied the same way.
                dstConfig.ChannelParameters[(int) type].Enable = srcConfig.ChannelParameters[(int) type].Enable;
            }
            enumType = typeof (EnvironmentParameterType);
            foreach (EnvironmentParameterType type in System.Enum.GetValues(enumType))
            {
                // Environment flags are copied the same way.
                dstConfig.EnvironmentParameters[(int) type].Enable = srcConfig.EnvironmentParameters[(int) type].Enable;
            }
        }

        /// <summary>
        /// Each flag is read under its enum name and defaults to 0 (disabled) when the key is
        /// absent.
        /// </summary>
        public static void LoadState(this AuditOutputConfiguration config, IHierarchicalParameterStg2 stateStorage)
        {
            // Null storage leaves the current flags in place, such as the all-enabled defaults set
            // by the AuditOutput constructor.
            if (stateStorage == null) return;

            // Keys are the bare enum names and are not prefixed by group; each group's names
            // carry its own prefix (TransducerCustomName, SensorCustomName), so no two share a key.
            var enumType = typeof(TransducerParameterType);
            foreach (TransducerParameterType type in System.Enum.GetValues(enumType))
            {
                // For example, if the key TransducerModel is absent, GetValue returns 0 and the
                // flag becomes disabled. A stored state that lacks a newly added enum member
                // therefore turns that parameter off instead of keeping the constructor default of
                // 1.
                config.TransducerParameters[(int)type].Enable = stateStorage.GetValue(type.ToString(), 0);
            }
            enumType = typeof(SensorParameterType);
            foreach (SensorParameterType type in System.Enum.GetValues(enumType))
            {
                // Sensor flags use the same key scheme and the same default of 0.
                config.SensorParameters[(int)type].Enable = stateStorage.GetValue(type.ToString(), 0);
            }
            enumType = typeof(ChannelParameterType);
            foreach (ChannelParameterType type in System.Enum.GetValues(enumType))
            {
                // Channel flags use the same key scheme and the same default of 0.
                config.ChannelParameters[(int)type].Enable = stateStorage.GetValue(type.ToString(), 0);
            }
            enumType = typeof(EnvironmentParameterType);
            foreach (EnvironmentParameterType type in System.Enum.GetValues(enumType))
            {
                // Environment flags use the same key scheme and the same default of 0.
                config.EnvironmentParameters[(int)type].Enable = stateStorage.GetValue(type.ToString(), 0);
            }
        }

        /// <summary>
        /// Writes under the same bare enum-name keys that LoadState reads, so renaming an enum
        /// member orphans its stored value.
        /// </summary>
        public static void SaveState(this AuditOutputConfiguration config, IHierarchicalParameterStg2 stateStorage)
        {
            // Null storage writes nothing.
            if (stateStorage == null) return;

            var enumType = typeof(TransducerParameterType);
            foreach (TransducerParameterType type in System.Enum.GetValues(enumType))
            {
                // The raw int is stored, so any value other than 0 or 1 is saved and loaded back
                // unchanged. Updatable still treats such a value as disabled.
                stateStorage.SetValue(type.ToString(), config.TransducerParameters[(int)type].Enable);
            }
            enumType = typeof(SensorParameterType);
            foreach (SensorParameterType type in System.Enum.GetValues(enumType))
            {
                stateStorage.SetValue(type.ToString(), config.SensorParameters[(int)type].Enable);
            }
            enumType = typeof(ChannelParameterType);
            foreach (ChannelParameterType type in System.Enum.GetValues(enumType))
            {
                stateStorage.SetValue(type.ToString(), config.ChannelParameters[(int)type].Enable);
            }
            enumType = typeof(EnvironmentParameterType);
            foreach (EnvironmentParameterType type in System.Enum.GetValues(enumType))
            {
                stateStorage.SetValue(type.ToString(), config.EnvironmentParameters[(int)type].Enable);
            }
        }
    }

    /// <summary>
    /// Audit report output: a report is emitted only when a changed setting is also enabled in the
    /// configuration. Per-ping depth output is not produced here.
    /// </summary>
    public class AuditOutput : BaseOutput, IAuditDataOutputMaker, IAuditOutputCollectors, IAuditOutputSubscription
    {
        /// <summary>
        /// The cast runs on every access and throws InvalidCastException if
        /// SpecificOutputConfiguration holds another type. The constructor installs an
        /// AuditOutputConfiguration, so the cast holds unless something else replaces it later.
        /// </summary>
        protected AuditOutputConfiguration AuditOutputConfiguration => (AuditOutputConfiguration)SpecificOutputConfiguration;

        /// <summary>
        /// Set to true by OpenSubscriptions and back to false by CloseSubscriptions.
        /// </summary>
        protected bool _subscriptionStarted;
        protected bool _channelSubscriptionStarted;

        /// <summary>
        /// Each collector can be null. The subscription methods skip a null collector, but
        /// MakeInitData calls all four without checking.
        /// </summary>
        public AuditChannelCollector ChannelCollector { get; set; }
        public AuditSensorCollector SensorCollector { get; set; }
        public AuditTransducerCollector TransducerCollector { get; set; }
        public AuditEnvironmentCollector EnvironmentCollector { get; set; }

        /// <summary>
        /// Builds the default configuration with every parameter enabled.
        /// </summary>
        public AuditOutput()
        {
            // A fresh configuration replaces whatever was there; only the base type id is carried
            // over.
            var updatedConfiguration = new AuditOutputConfiguration();
            // The base type id is kept if the base class has already set a configuration.
            if (SpecificOutputConfiguration != null)
                updatedConfiguration.CopyBaseConfiguration(SpecificOutputConfiguration);
            // This must happen before the arrays are filled. The AuditOutputConfiguration property
            // reads SpecificOutputConfiguration, so the assignments below land on this new object.
            SpecificOutputConfiguration = updatedConfiguration;

            // List.Insert at each enum index only works while the calls run in ascending enum
            // order from 0; out of order, it throws or shifts entries.
            var channelParameters = new List<AuditParameter>();
            // Eight channel entries are created. The array length must equal the
            // ChannelParameterType member count, or the extension loops and IsUpdatable index past
            // its end.
            channelParameters.Insert((int)ChannelParameterType.ChannelName, new AuditParameter { Enable = 1, Localisation = Resources.ChannelName_Generic });
            channelParameters.Insert((int)ChannelParameterType.ChannelTransducerDepth, new AuditParameter { Enable = 1, Localisation = Resources.TransducerDepth_Generic });
            channelParameters.Insert((int)ChannelParameterType.ChannelTransmitPower, new AuditParameter { Enable = 1, Localisation = Resources.Transmitpower });
            channelParameters.Insert((int)ChannelParameterType.ChannelPulseLength, new AuditParameter { Enable = 1, Localisation = Resources.PulseLength_Generic });
            channelParameters.Insert((int)ChannelParameterType.ChannelBottomDetectionUpper, new AuditParameter { Enable = 1, Localisation = Resources.BottomDetectionUpper_Generic });
            channelParameters.Insert((int)ChannelParameterType.ChannelBottomDetectionLower, new AuditParameter { Enable = 1, Localisation = Resources.BottomDetectionLower_Generic });
            channelParameters.Insert((int)ChannelParameterType.ChannelRange, new AuditParameter { Enable = 1, Localisation = Resources.Range_Generic });
            channelParameters.Insert((int)ChannelParameterType.ChannelTvg, new AuditParameter { Enable = 1, Localisation = Resources.TvgType_Generic });
            // ToArray takes a snapshot, so later changes to the local list would not reach the
            // configuration.
            AuditOutputConfiguration.ChannelParameters = channelParameters.ToArray();

            var transducerParameters = new List<AuditParameter>();
            // Six transducer entries are created. Their count and order must match
            // TransducerParameterType.
            transducerParameters.Insert((int)TransducerParameterType.TransducerModel, new AuditParameter { Enable = 1, Localisation = Resources.Model_Generic });
            transducerParameters.Insert((int)TransducerParameterType.TransducerSerialNumber, new AuditParameter { Enable = 1, Localisation = Resources.SerialNumber_Generic });
            transducerParameters.Insert((int)TransducerParameterType.TransducerCustomName, new AuditParameter { Enable = 1, Localisation = Resources.CustomName_Generic });
            transducerParameters.Insert((int)TransducerParameterType.TransducerMounting, new AuditParameter { Enable = 1, Localisation = Resources.Mounting_Generic });
            transducerParameters.Insert((int)TransducerParameterType.TransducerOrientation, new AuditParameter { Enable = 1, Localisation = Resources.Orientation_Generic });
            transducerParameters.Insert((int)TransducerParameterType.TransducerOffset, new AuditParameter { Enable = 1, Localisation = Resources.OffsetXYZ_Generic });
            AuditOutputConfiguration.TransducerParameters = transducerParameters.ToArray();

            var sensorParameters = new List<AuditParameter>();
            // Six sensor entries are created. The sensor custom name shares its localised text
            // with the transducer custom name.
            sensorParameters.Insert((int)SensorParameterType.SensorType, new AuditParameter { Enable = 1, Localisation = Resources.Type_Generic });
            sensorParameters.Insert((int)SensorParameterType.SensorPort, new AuditParameter { Enable = 1, Localisation = Resources.Port_Generic_AsInInputPort });
            sensorParameters.Insert((int)SensorParameterType.SensorCustomName, new AuditParameter { Enable = 1, Localisation = Resources.CustomName_Generic });
            sensorParameters.Insert((int)SensorParameterType.SensorDatagram, new AuditParameter { Enable = 1, Localisation = Resources.Datagram_Generic });
            sensorParameters.Insert((int)SensorParameterType.SensorTalker, new AuditParameter { Enable = 1, Localisation = Resources.TalkerID_InNMEAprotocol });
            sensorParameters.Insert((int)SensorParameterType.SensorOffset, new AuditParameter { Enable = 1, Localisation = Resources.OffsetXYZ_Generic });
            AuditOutputConfiguration.SensorParameters = sensorParameters.ToArray();

            var environmentParameters = new List<AuditParameter>();
            // Three environment entries are created, in EnvironmentParameterType order.
            environmentParameters.Insert((int)EnvironmentParameterType.EnvironmentSoundVelocity, new AuditParameter { Enable = 1, Localisation = Resources.SoundVelocity_Generic });
            environmentParameters.Insert((int)EnvironmentParameterType.EnvironmentTemperature, new AuditParameter { Enable = 1, Localisation = Resources.Temperature_Generic });
            environmentParameters.Insert((int)EnvironmentParameterType.EnvironmentSalinity, new AuditParameter { Enable = 1, Localisation = Resources.Salinity_Generic });
            AuditOutputConfiguration.EnvironmentParameters = environmentParameters.ToArray();

            // No ping collector is used, and the output need not wait for position or heading.
            PingCollector = null;
            // These setters are private, so the values set here in the constructor stay fixed for
            // the object's lifetime.
            MustWaitForPosition = false;
            MustWaitForHeading = false;
            UseChannelInName = false;
        }

        /// <summary>
        /// Collectors open first, in the order channel, sensor, transducer, environment. A null
        /// collector is skipped.
        /// </summary>
        public override void OpenSubscriptions()
        {
            if (ChannelCollector != null) ChannelCollector.OpenSubscriptions();
            if (SensorCollector != null) SensorCollector.OpenSubscriptions();
            if (TransducerCollector != null) TransducerCollector.OpenSubscriptions();
            if (EnvironmentCollector != null) EnvironmentCollector.OpenSubscriptions();

            // The flag is set before the base call, so base code sees the subscription as started.
            _subscriptionStarted = true;
            base.OpenSubscriptions();
        }

        /// <summary>
        /// Collectors close before the flag is cleared and the base is called, so the base sees the
        /// subscription as stopped.
        /// </summary>
        public override void CloseSubscriptions()
        {
            if (ChannelCollector != null) ChannelCollector.CloseSubscriptions();
            if (SensorCollector != null) SensorCollector.CloseSubscriptions();
            if (TransducerCollector != null) TransducerCollector.CloseSubscriptions();
            if (EnvironmentCollector != null) EnvironmentCollector.CloseSubscriptions();

            _subscriptionStarted = false;
            base.CloseSubscriptions();
        }

        /// <summary>
        /// The audit flags are copied before the base copy. If srcBase is null, the member access
        /// throws before anything is copied.
        /// </summary>
        public override void CopyConfiguration(BaseOutputConfiguration srcBase)
        {
            // Requires the source's specific configuration to be an AuditOutputConfiguration;
            // otherwise the cast throws before the base copy runs.
            AuditOutputConfiguration.CopyConfiguration((AuditOutputConfiguration)srcBase.SpecificOutputConfiguration);
            base.CopyConfiguration(srcBase);
        }

        /// <summary>
        /// The audit flags are read from the same context object that is then passed on to the base
        /// load.
        /// </summary>
        public override void LoadState(object pUnkStateContext, bool bPartialLoad, object pIUnkClientsEnum)
        {
            // A failure here is reported but does not stop the base state from loading.
            try
            {
                // A context that is not IHierarchicalParameterStg2 becomes null, and the extension
                // then leaves the flags unchanged.
                var stateStorage = pUnkStateContext as IHierarchicalParameterStg2;
                AuditOutputConfiguration.LoadState(stateStorage);
            }
            catch (System.Exception ex)
            {
                // The report names the runtime type, so a derived output shows its own class name.
                BaseCollector.ShowExceptionMessage(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
            // This runs whether or not the audit flags loaded.
            base.LoadState(pUnkStateContext, bPartialLoad, pIUnkClientsEnum);
        }

        public override void SaveState(object pUnkStateContext, bool bPartialSave, object pIUnkClientsEnum)
        {
            // A failure here is reported but does not stop the base state from saving.
            try
            {
                // A context that is not IHierarchicalParameterStg2 becomes null, and the extension
                // then saves nothing.
                var stateStorage = pUnkStateContext as IHierarchicalParameterStg2;
                AuditOutputConfiguration.SaveState(stateStorage);
            }
            catch (System.Exception ex)
            {
                BaseCollector.ShowExceptionMessage(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex);
            }
            // This runs whether or not the audit flags were saved.
            base.SaveState(pUnkStateContext, bPartialSave, pIUnkClientsEnum);
        }

        /// <summary>
        /// These Generate methods return an empty string here; derived outputs supply the report
        /// text.
        /// </summary>
        public virtual string GenerateOutputReportHeader()
        {
            // MakeInitData places the header first in the snapshot.
            return string.Empty;
        }

        public virtual string GenerateOutputReportFooter()
        {
            // MakeTerminationData uses only this footer.
            return string.Empty;
        }

        public virtual string GenerateOutputReportChannel(System.EventArgs parameters)
        {
            // Receives either live change arguments from MakeOutPutDataChannel or the collector
            // snapshot from MakeInitData, both typed as EventArgs.
            return string.Empty;
        }

        public virtual string GenerateOutputReportSensor(System.EventArgs parameters)
        {
            return string.Empty;
        }

        public virtual string GenerateOutputReportTransducer(System.EventArgs parameters)
        {
            return string.Empty;
        }

        public virtual string GenerateOutputReportInstallation()
        {
            // Takes no argument; only MakeInitData uses it.
            return string.Empty;
        }

        public virtual string GenerateOutputReportEnvironment(System.EventArgs parameters)
        {
            return string.Empty;
        }

        public virtual string GenerateOutputReportUpdate(string group)
        {
            // group receives a localised group name, such as Resources.Channel_Generic from
            // MakeOutPutDataChannel.
            return string.Empty;
        }

        /// <summary>
        /// Returns an empty byte array, not null, when no enabled channel setting changed.
        /// </summary>
        public byte[] MakeOutPutDataChannel(System.EventArgs eventArgs)
        {
            // Starts empty, so an update that fails the check gives a zero-length array.
            var telegram = string.Empty;
            // Uses "as", so event args of another type count as not updatable.
            if (IsUpdatable(eventArgs as ChannelParameterEventArgs))
            {
                var reportUpdate = GenerateOutputReportUpdate(Resources.Channel_Generic);
                var reportChannel = GenerateOutputReportChannel(eventArgs);
                // The update line comes before the channel section. With the base Generate
                // methods, both parts are empty even when the check passes.
                telegram = reportUpdate + reportChannel;
            }
            // ASCII encoding turns each non-ASCII character in localised text into '?'.
            return Encoding.ASCII.GetBytes(telegram);
        }

        public byte[] MakeOutPutDataSensor(System.EventArgs eventArgs)
        {
            var telegram = string.Empty;
            // Same flow as the channel method. Null arguments, arguments of another type, or no
            // enabled change give an empty array.
            if (IsUpdateble(eventArgs as SensorParameterEventArgs))
            {
                var reportUpdate = GenerateOutputReportUpdate(Resources.Sensor_Generic);
                var reportSensor = GenerateOutputReportSensor(eventArgs);
                telegram = reportUpdate + reportSensor;
            }
            return Encoding.ASCII.GetBytes(telegram);
        }

        public byte[] MakeOutPutDataTransducer(System.EventArgs eventArgs)
        {
            var telegram = string.Empty;
            // Same flow for transducers, using the transducer group name and section.
            if (IsUpdateble(eventArgs as TransducerParameterEventArgs))
            {
                var reportUpdate = GenerateOutputReportUpdate(Resources.Transducer_Generic);
                var reportTransducer = GenerateOutputReportTransducer(eventArgs);
                telegram = reportUpdate + reportTransducer;
            }
            return Encoding.ASCII.GetBytes(telegram);
        }

        public byte[] MakeOutPutDataEnvironment(System.EventArgs eventArgs)
        {
            var telegram = string.Empty;
            // Same flow for environment, using the environment group name and section.
            if (IsUpdateble(eventArgs as EnvironmentParameterEventArgs))
            {
                var reportUpdate = GenerateOutputReportUpdate(Resources.Environment_Generic);
                var reportEnvironment = GenerateOutputReportEnvironment(eventArgs);
                telegram = reportUpdate + reportEnvironment;
            }
            return Encoding.ASCII.GetBytes(telegram);
        }
        
        /// <summary>
        /// Passes a single channel on to the channel collector. The _subscriptionStarted flag is
        /// not touched.
        /// </summary>
        public void OpenSubscriptionChannel(string channelID)
        {
            if (ChannelCollector != null) ChannelCollector.OpenSubscriptionChannel(channelID);
        }

        public void CloseSubscriptionChannel(string channelID)
        {
            if (ChannelCollector != null) ChannelCollector.CloseSubscriptionChannel(channelID);
        }

        /// <summary>
        /// Audit output writes nothing per ping.
        /// </summary>
        public byte[] MakeOutPutData(PingInfo pingInfo)
        {
            // Returns null, unlike the empty arrays the group methods return when nothing changed.
            return null;
        }

        /// <summary>
        /// Full snapshot written when a file opens. It requires all four collectors to be set, or
        /// it throws a NullReferenceException.
        /// </summary>
        public byte[] MakeInitData(string filename)
        {
            // The header is generated before any collector is queried.
            var header = GenerateOutputReportHeader();
            // All collector snapshots are gathered first, then each section is generated from
            // them.
            var transducerparameter = TransducerCollector.GetTransducers(false);
            var sensorparameter = SensorCollector.GetSensors(false);
            var environmentParameter = EnvironmentCollector.GetEnvironments();
            var channelParameter = ChannelCollector.GetChannels(false);
            var installation = GenerateOutputReportInstallation();
            // No enable-flag check runs on this path. Any filtering by Enable is left to the
            // Generate overrides.
            var environment = GenerateOutputReportEnvironment(environmentParameter);
            var transducer = GenerateOutputReportTransducer(transducerparameter);
            var sensor = GenerateOutputReportSensor(sensorparameter);
            var channel = GenerateOutputReportChannel(channelParameter);
            // Sections are written in this order: header, installation, environment, transducer,
            // sensor, channel.
            var telegram = header + installation + environment + transducer + sensor + channel;
            // ASCII encoding also applies here, so non-ASCII text in any section becomes '?'.
            return Encoding.ASCII.GetBytes(telegram);
        }

        public byte[] MakeTerminationData(EnumTerminationMode closingMode)
        {
            // closingMode does not affect the result; only the footer is encoded.
            var footer = GenerateOutputReportFooter();
            return Encoding.ASCII.GetBytes(footer);
        }

        public byte[] MakeAnnotation(string filename, ulong pingTime)
        {
            // Returns null, so no annotation is written.
            return null;
        }

        public byte[] MakeNMEA(byte[] NMEAdata, ulong pingTime)
        {
            // Returns null, so incoming NMEA data is not passed through.
            return null;
        }

        /// <summary>
        /// The constructor sets this to null.
        /// </summary>
        public PingCollector PingCollector { get; set; }
        public bool MustWaitForPosition { get; private set; }
        public bool MustWaitForHeading { get; private set; }

        private string MakeDepthTelegram(ChannelInfo channel)
        {
            return string.Empty;
        }

        /// <summary>
        /// True once any channel has a change in an enabled parameter. Null args or no channels
        /// give false.
        /// </summary>
        private bool IsUpdatable(ChannelParameterEventArgs eventArgs)
        {
            // Stops at the first enabled change of the first matching channel. Example: channel A
            // has only RangeValueChanged set while Range Enable is 0, so all of its checks fail.
            // Channel B has ChannelNameChanged set while ChannelName Enable is 1, so the result is
            // true. An empty Channels list gives false, and a null list throws in the foreach.
            var retVal = false;
            if (eventArgs != null)
            {
                foreach (var channel in eventArgs.Channels)
                {
                    //Do not Update audit report, when parameter is not set in configuration
                    if (Updatable(channel.ChannelNameChanged, AuditOutputConfiguration.ChannelParameters[(int)ChannelParameterType.ChannelName].Enable))
                    {
                        retVal = true;
                        break;
                    }
                    if (Updatable(channel.TransducerDepthValueChanged, AuditOutputConfiguration.ChannelParameters[(int)ChannelParameterType.ChannelTransducerDepth].Enable))
                    {
                        retVal = true;
                        break;
                    }
                    if (Updatable(channel.TransmitPowerValueChanged, AuditOutputConfiguration.ChannelParameters[(int)ChannelParameterType.ChannelTransmitPower].Enable))
                    {
                        retVal = true;
                        break;
                    }
                    if (Updatable(channel.PulseLengthValueChanged, AuditOutputConfiguration.ChannelParameters[(int)ChannelParameterType.ChannelPulseLength].Enable))
                    {
                        retVal = true;
                        break;
                    }
                    if (Updatable(channel.BottomDetectorUpperValueChanged, AuditOutputConfiguration.ChannelParameters[(int)ChannelParameterType.ChannelBottomDetectionUpper].Enable))
                    {
                        retVal = true;
                        break;
                    }
                    if (Updatable(channel.BottomDetectorLowerValueChanged, AuditOutputConfiguration.ChannelParameters[(int)ChannelParameterType.ChannelBottomDetectionLower].Enable))
                    {
                        retVal = true;
                        break;
                    }
                    if (Updatable(channel.RangeValueChanged, AuditOutputConfiguration.ChannelParameters[(int)ChannelParameterType.ChannelRange].Enable))
                    {
                        retVal = true;
                        break;
                    }
                    if (Updatable(channel.TvgValueChanged, AuditOutputConfiguration.ChannelParameters[(int)ChannelParameterType.ChannelTvg].Enable))
                    {
                        retVal = true;
                        break;
                    }
                }
            }
            return retVal;
        }

        private bool IsUpdateble(SensorParameterEventArgs eventArgs)
        {
            // Same pattern for sensors. Example: a sensor with only PortChanged set while
            // SensorPort Enable is 0 yields false. Any other sensor in the list can still make it
            // true.
            var retVal = false;
            if (eventArgs != null)
            {
                foreach (var sensor in eventArgs.Sensors)
                {
                    if (Updatable(sensor.TypeChanged, AuditOutputConfiguration.SensorParameters[(int)SensorParameterType.SensorType].Enable))
                    {
                        retVal = true;
                        break;
                    }
                    if (Updatable(sensor.PortChanged, AuditOutputConfiguration.SensorParameters[(int)SensorParameterType.SensorPort].Enable))
                    {
                        retVal = true;
                        break;
                    }
                    if (Updatable(sensor.CustomNameChanged, AuditOutputConfiguration.SensorParameters[(int)SensorParameterType.SensorCustomName].Enable))
                    {
                        retVal = true;
                        break;
                    }
                    if (Updatable(sensor.DatagramChanged, AuditOutputConfiguration.SensorParameters[(int)SensorParameterType.SensorDatagram].Enable))
                    {
                        retVal = true;
                        break;
                    }
                    if (Updatable(sensor.TalkerChanged, AuditOutputConfiguration.SensorParameters[(int)SensorParameterType.SensorTalker].Enable))
                    {
                        retVal = true;
                        break;
                    }
                    if (Updatable(sensor.OffsetChanged, AuditOutputConfiguration.SensorParameters[(int)SensorParameterType.SensorOffset].Enable))
                    {
                        retVal = true;
                        break;
                    }
                }
            }
            return retVal;
        }

        private bool IsUpdateble(TransducerParameterEventArgs eventArgs)
        {
            // Same pattern for transducers, checking model, serial number, custom name, mounting,
            // orientation and offset in that order.
            var retVal = false;
            if (eventArgs != null)
            {
                foreach (var transducer in eventArgs.Transducers)
                {
                    if (Updatable(transducer.ModelChanged, AuditOutputConfiguration.TransducerParameters[(int)TransducerParameterType.TransducerModel].Enable))
                    {
                        retVal = true;
                        break;
                    }
                    if (Updatable(transducer.SerialNumberChanged, AuditOutputConfiguration.TransducerParameters[(int)TransducerParameterType.TransducerSerialNumber].Enable))
                    {
                        retVal = true;
                        break;
                    }
                    if (Updatable(transducer.CustomNameChanged, AuditOutputConfiguration.TransducerParameters[(int)TransducerParameterType.TransducerCustomName].Enable))
                    {
                        retVal = true;
                        break;
                    }
                    if (Updatable(transducer.MountingChanged, AuditOutputConfiguration.TransducerParameters[(int)TransducerParameterType.TransducerMounting].Enable))
                    {
                        retVal = true;
                        break;
                    }
                    if (Updatable(transducer.OrientationChanged, AuditOutputConfiguration.TransducerParameters[(int)TransducerParameterType.TransducerOrientation].Enable))
                    {
                        retVal = true;
                        break;
                    }
                    if (Updatable(transducer.OffsetChanged, AuditOutputConfiguration.TransducerParameters[(int)TransducerParameterType.TransducerOffset].Enable))
                    {
                        retVal = true;
                        break;
                    }
                }
            }
            return retVal;
        }

        private bool IsUpdateble(EnvironmentParameterEventArgs eventArgs)
        {
            // Same pattern for environments, checking sound velocity, temperature and salinity.
            var retVal = false;
            if (eventArgs != null)
            {
                foreach (var environment in eventArgs.Environments)
                {
                    if (Updatable(environment.SoundVelocityChanged, AuditOutputConfiguration.EnvironmentParameters[(int)EnvironmentParameterType.EnvironmentSoundVelocity].Enable))
                    {
                        retVal = true;
                        break;
                    }
                    if (Updatable(environment.TemperatureChanged, AuditOutputConfiguration.EnvironmentParameters[(int)EnvironmentParameterType.EnvironmentTemperature].Enable))
                    {
                        retVal = true;
                        break;
                    }
                    if (Updatable(environment.SalinityChanged, AuditOutputConfiguration.EnvironmentParameters[(int)EnvironmentParameterType.EnvironmentSalinity].Enable))
                    {
                        retVal = true;
                        break;
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Only exactly 1 counts as enabled; any other stored value counts as disabled.
        /// </summary>
        private bool Updatable(bool changed, int enabled)
        {
            // Examples: changed true with enabled 2 gives false; changed false with enabled 1
            // gives false; changed true with enabled 1 gives true.
            return (changed && enabled == 1);
        }
    }
}
