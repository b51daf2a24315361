using System;
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using System.Linq;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;

namespace Lornevia.ShipAndEnvironmentData.OwnShipManager.DynamicSensorManager
{
    /// <summary>
    /// Extension method for available sensor
    /// </summary>
    /// <example>
    /// <InstallationInfo>
    ///  <Sensor>
    ///   <Name>DGPS - Colocated with BaseRover</Name>
    ///   <Type>simpleNavData</Type>
    ///   <Port>S1</Port>
    ///   <TalkerID>GP</TalkerID>
    ///   <X>0</X>
    ///   <Y>0</Y>
    ///   <Z>6</Z>
    ///   <AngleX>0</AngleX>
    ///   <AngleY>0</AngleY>
    ///   <AngleZ>0</AngleZ>
    ///   <Unique>0</Unique>
    ///   <Telegram>
    ///      <Type>simpleNavData</Type>
    ///      <Enabled>1</Enabled>
    ///      <Sensor>instSensor@simpleNavData</Sensor>
    ///      <SubscriptionPath>DGPS - Colocated with BaseRover@simpleNavData.simpleNavData</SubscriptionPath>
    ///      <Value>
    ///        <Name>bpra0406</Name>
    ///        <Priority>1</Priority>
    ///       </Value>
    ///   </Telegram>
    ///  </Sensor>
    /// </InstallationInfo>
    /// </example>
    public static class OwnshipConfigurationExtensions
    {
        /// <summary>
        /// Load sensor configuration
        /// </summary>
        /// <param name="availableSensor">sensor interface</param>
        /// <param name="stg">configuration interface</param>
        public static bool LoadConfiguration(this AvailableSensor availableSensor, IHierarchicalParameterStg2 stg)
        {
            if (stg == null)
            {
                return false;
            }

            availableSensor.HasOffset = stg.GetValue("HasOffset", 0);
            availableSensor.HasRotation = stg.GetValue("HasRotation", 0);
            availableSensor.Protocol = stg.GetValue("Protocol", "Nmea");
            availableSensor.Timeout = stg.GetValue("Timeout", 20);

            // Telegrams that fail to load are skipped. With no Telegram entries, Telegrams keeps
            // its previous value rather than becoming empty.
            List<IHierarchicalParameterStg2> telegrams = stg.GetSubStoragesByName("Telegram").ToList();
            if (telegrams.Count > 0)
            {
                List<AvailableTelegram> telegramList = new List<AvailableTelegram>();
                foreach (var telegram in telegrams)
                {
                    AvailableTelegram availableTelegram = new AvailableTelegram();
                    if (availableTelegram.LoadConfiguration(telegram))
                    {
                        telegramList.Add(availableTelegram);
                    }
                }
                availableSensor.Telegrams = telegramList.ToArray();
            }
            return true;
        }

        /// <summary>
        /// Load telegram configuration
        /// </summary>
        /// <param name="availableTelegram">telegram interface</param>
        /// <param name="stg">configuration interface</param>
        public static bool LoadConfiguration(this AvailableTelegram availableTelegram, IHierarchicalParameterStg2 stg)
        {
            if (stg == null)
            {
                return false;
            }
            
            availableTelegram.TelegramType = stg.GetValue("Type", "");
            availableTelegram.SubscriptionPath = stg.GetValue("SubscriptionPath", "");
            availableTelegram.Groups = stg.GetValue("Groups", "");

            // Values that fail to load are skipped. With no Value entries, Values keeps its
            // previous value.
            List<IHierarchicalParameterStg2> values = stg.GetSubStoragesByName("Value").ToList();
            if (values.Count > 0)
            {
                List<AvailableTelegramValue> valueList = new List<AvailableTelegramValue>();
                foreach (var value in values)
                {
                    AvailableTelegramValue availableValue = new AvailableTelegramValue();
                    if (availableValue.LoadConfiguration(value))
                    {
                        valueList.Add(availableValue);
                    }
                }
                availableTelegram.Values = valueList.ToArray();
            }
            return true;
        }

        /// <summary>
        /// Load telegram values configuration
        /// </summary>
        /// <param name="availableTelegramValue">telegram value interface</param>
        /// <param name="stg">configuration interface</param>
        public static bool LoadConfiguration(this AvailableTelegramValue availableTelegramValue, IHierarchicalParameterStg2 stg)
        {
            if (stg == null)
            {
                return false;
            }
            
            availableTelegramValue.ValueType = stg.GetValue("Type", "");
            availableTelegramValue.Name = stg.GetValue("Name", "");
            availableTelegramValue.Convertion = stg.GetValue("Convertion", "");
            // UseHistory defaults to 1 and the history length to 100 when not stored.
            availableTelegramValue.UseHistory = stg.GetValue("UseHistory", 1);
            availableTelegramValue.NoOfHistoryValues = stg.GetValue("NoOfHistoryValues", 100);
            return true;
        }

        /// <summary>
        /// Load configured sensor
        /// </summary>
        /// <param name="configuredSensor">sensor interface</param>
        /// <param name="stg">configuration interface</param>
        /// <param name="availableSensors">available sensors</param>
        public static bool LoadConfiguration(this ConfiguredSensor configuredSensor, IHierarchicalParameterStg2 stg, AvailableSensor[] availableSensors)
        {
            if (stg == null)
            {
                return false;
            }

            // An empty catalogue rejects every sensor, since no type can be matched.
            if (availableSensors == null || availableSensors.Length == 0)
            {
                return false;
            }

            bool hasSensorBase = false;

            // Load configured values
            configuredSensor.CustomName = stg.GetValue("Name", "");
            configuredSensor.SensorType = stg.GetValue("Type", "");
            configuredSensor.Port = stg.GetValue("Port", "");
            configuredSensor.TalkerID = stg.GetValue("TalkerID", "");
            configuredSensor.XOffset = stg.GetValue("X", 0.0);
            configuredSensor.YOffset = stg.GetValue("Y", 0.0);
            configuredSensor.ZOffset = stg.GetValue("Z", 0.0);
            configuredSensor.XRotation = stg.GetValue("AngleX", 0.0);
            configuredSensor.YRotation = stg.GetValue("AngleY", 0.0);
            configuredSensor.ZRotation = stg.GetValue("AngleZ", 0.0);
            configuredSensor.Unique = stg.GetValue("Unique", false);
            configuredSensor.Timeout = stg.GetValue("Timeout", 20);

            // Find configured sensor base and set to configured object
            foreach (AvailableSensor availableSensor in availableSensors)
            {
                // No break here, so when several available sensors share the type, the last match
                // in the array becomes the base and supplies the protocol.
                if (configuredSensor.SensorType == availableSensor.SensorType)
                {
                    configuredSensor.SensorBase = availableSensor;
                    configuredSensor.Protocol = availableSensor.Protocol;
                    hasSensorBase = true;
                }
            }

            // A sensor whose type matches no available sensor is rejected and none of its
            // telegrams are read, because telegram loading needs SensorBase.Telegrams.
            if (!hasSensorBase)
            {
                return false;
            }

            List<IHierarchicalParameterStg2> telegrams = stg.GetSubStoragesByName("Telegram").ToList();
            if (telegrams.Count > 0)
            {
                List<ConfiguredTelegram> telegramList = new List<ConfiguredTelegram>();
                foreach (var telegram in telegrams)
                {
                    ConfiguredTelegram configuredTelegram = new ConfiguredTelegram();
                    // The sensor's own type is passed as the default, so a stored telegram without
                    // a SensorType entry inherits it.
                    if (configuredTelegram.LoadConfiguration(telegram, configuredSensor.SensorBase.Telegrams, configuredSensor.SensorType))
                    {
                        telegramList.Add(configuredTelegram);
                    }
                }
                // Telegrams that fail to load are dropped, so this array can be shorter than the
                // stored list or empty. With no Telegram entries at all, ConfiguredTelegrams keeps
                // its previous value.
                configuredSensor.ConfiguredTelegrams = telegramList.ToArray();
            }
            return true;
        }

        /// <summary>
        /// Save configured sensor
        /// </summary>
        /// <param name="configuredSensor">sensor interface</param>
        /// <param name="stg">configuration interface</param>
        public static void SaveConfiguration(this ConfiguredSensor configuredSensor, IHierarchicalParameterStg3 stg)
        {
            if (configuredSensor == null)
            {
                return;
            }

            // Replay sensors are never written to storage, so they do not come back on the next
            // load.
            if (configuredSensor.IsReplaySensor)
            {
                return;
            }

            // Save sensor
            if (stg.AppendStorageAndNavigateInto("Sensor"))
            {
                stg.SetValue("Name", configuredSensor.CustomName);
                stg.SetValue("Type", configuredSensor.SensorType);
                stg.SetValue("Port", configuredSensor.Port);
                stg.SetValue("TalkerID", configuredSensor.TalkerID);
                stg.SetValue("X", configuredSensor.XOffset);
                stg.SetValue("Y", configuredSensor.YOffset);
                stg.SetValue("Z", configuredSensor.ZOffset);
                stg.SetValue("AngleX", configuredSensor.XRotation);
                stg.SetValue("AngleY", configuredSensor.YRotation);
                stg.SetValue("AngleZ", configuredSensor.ZRotation);
                stg.SetValue("Unique", configuredSensor.Unique);
                stg.SetValue("Timeout", configuredSensor.Timeout);
                // Save telegram
                if (configuredSensor.ConfiguredTelegrams != null)
                {
                    foreach (var telegram in configuredSensor.ConfiguredTelegrams)
                    {
                        telegram.SaveConfiguration(stg);
                    }
                }
            }
            // NavigateUp runs even when the append fails. Callers rely on the storage cursor being
            // back at the parent level after each sensor.
            stg.NavigateUp();
        }

        /// <summary>
        /// Create sensor and sensor telegram configuration
        /// </summary>
        /// <param name="configuredSensor">sensor interface</param>
        /// <param name="availableSensors">available sensors</param>
        /// <param name="configuredSensors">configured sensors</param>
        ///  <param name="telegramConfiguration">telegramConfiguration</param>
        public static void CreateSensor(this ConfiguredSensor configuredSensor, AvailableSensor[] availableSensors, ref ConfiguredSensor[] configuredSensors, List<string> telegramConfiguration)
        {
            if (availableSensors == null || availableSensors.Length == 0)
            {
                return;
            }

            if (configuredSensors == null)
            {
                configuredSensors = new ConfiguredSensor[0];
            }

            bool hasSensorBase = false;

            // Find configured sensor base and set to configured object
            foreach (AvailableSensor availableSensor in availableSensors)
            {
                // Unlike loading, this takes the first match and stops.
                if (configuredSensor.SensorType == availableSensor.SensorType)
                {
                    configuredSensor.SensorBase = availableSensor;
                    // A replay sensor keeps the protocol it already carries. Only live sensors
                    // take the protocol of their base.
                    if (!configuredSensor.IsReplaySensor)
                    {
                        configuredSensor.Protocol = availableSensor.Protocol;
                    }                    
                    hasSensorBase = true;
                    break;
                }
            }

            if (!hasSensorBase)
            {
                // An unknown sensor type leaves the configured sensor array unchanged apart from
                // the null-to-empty replacement above.
                return;
            }

            // The new sensor is appended before its telegrams are created.
            // SetTelegramValuePriority walks configuredSensors, so its priority counts include
            // this sensor's own telegrams as they are added.
            List<ConfiguredSensor> configuredSensorList = new List<ConfiguredSensor>(configuredSensors) { configuredSensor };
            configuredSensors = configuredSensorList.ToArray();

            // Create telegrams that are not already created
            if (configuredSensor.ConfiguredTelegrams == null)
            {
                foreach (AvailableTelegram availableTelegram in configuredSensor.SensorBase.Telegrams)
                {
                    // A null filter means every available telegram type is created. A non-null
                    // list, even an empty one, restricts creation to the listed types.
                    if (telegramConfiguration == null)
                    {
                        new ConfiguredTelegram().CreateTelegram(configuredSensor, availableTelegram, configuredSensors);
                    }
                    else
                    {
                        if (telegramConfiguration.Contains(availableTelegram.TelegramType))
                        {
                            new ConfiguredTelegram().CreateTelegram(configuredSensor, availableTelegram, configuredSensors);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Add configured sensor and belonging telegram to telegram usage map
        /// </summary>
        /// <param name="configuredSensor">sensor interface</param>
        /// <param name="telegramUsageMap">telegram usage map interface</param>
        public static void AddSensorToMap(this ConfiguredSensor configuredSensor, ITelegramUsageMap2 telegramUsageMap)
        {
            if (configuredSensor.ConfiguredTelegrams != null)
            {
                foreach (ConfiguredTelegram configuredTelegram in configuredSensor.ConfiguredTelegrams)
                {
                    // The sensor's CustomName is passed as the installation point and ends up at
                    // the front of each value's InstrumentPosition.
                    configuredTelegram.AddTelegramToMap(telegramUsageMap, configuredSensor.CustomName);
                }
            }
        }

        /// <summary>
        /// Remove sensor and belonging telegram to telegram usage map
        /// </summary>
        /// <param name="configuredSensor">sensor interface</param>
        /// <param name="telegramUsageMap">telegram usage map interface</param>
        public static void RemoveSensorFromMap(this ConfiguredSensor configuredSensor, ITelegramUsageMap2 telegramUsageMap)
        {
            if (telegramUsageMap == null)
            {
                return;
            }

            // Entries are removed while iterating whatever GetTelegrams returned, so that result
            // must not be the live collection the map modifies.
            foreach (ITelegram telegram in telegramUsageMap.GetTelegrams())
            {
                // The map is keyed by the CustomName of each configured telegram (as
                // AddSensorToMap adds them), so only this sensor's own telegrams match.
                if (configuredSensor.ConfiguredTelegrams != null && configuredSensor.ConfiguredTelegrams.Any(configuredTelegram => configuredTelegram.CustomName == telegram.Name))
                {
                    telegramUsageMap.RemoveTelegram(telegram);
                }
            }
        }

        /// <summary>
        /// Add sensor via points to ownship
        /// </summary>
        /// <param name="configuredSensor">sensor interface</param>
        /// <param name="viaPoints">via points in ownship</param>
        public static void AddViaPoint(this ConfiguredSensor configuredSensor, Dictionary<string, Point> viaPoints)
        {
            if (viaPoints == null)
            {
                return;
            }

            // The key is "name@type", e.g. "Gyro1@gyro". RemoveViaPoint must build the same
            // string.
            string sensorName = configuredSensor.CustomName + '@' + configuredSensor.SensorType;

            // An existing point for the key is left untouched, so changed offsets or angles of a
            // sensor already present are not applied here.
            if (viaPoints.ContainsKey(sensorName))
            {
                return;
            }

            Point point = new Point();
            Vector1 offset = new Vector1 { X = configuredSensor.XOffset, Y = configuredSensor.YOffset, Z = configuredSensor.ZOffset };
            Vector1 rotation = new Vector1 { X = configuredSensor.XRotation, Y = configuredSensor.YRotation, Z = configuredSensor.ZRotation };
            // Offset is taken in metres-style X/Y/Z as stored under "X","Y","Z", and rotation from
            // "AngleX","AngleY","AngleZ", with no unit conversion.
            point.SetInstallationOffset(offset);
            point.SetInstallationAlpha(rotation);
            viaPoints.Add(sensorName, point);
        }

        /// <summary>
        /// Remove sensor via points to ownship
        /// </summary>
        /// <param name="configuredSensor">sensor interface</param>
        /// <param name="viaPoints">via points in ownship</param>
        public static void RemoveViaPoint(this ConfiguredSensor configuredSensor, Dictionary<string, Point> viaPoints)
        {
            if (viaPoints == null)
            {
                return;
            }

            string sensorName = configuredSensor.CustomName + '@' + configuredSensor.SensorType;
            // The loop walks a copy, so Remove on the original dictionary does not invalidate the
            // enumerator.
            foreach (var viaPoint in new Dictionary<string, Point>(viaPoints))
            {
                if (viaPoint.Key == sensorName)
                {
                    viaPoints.Remove(sensorName);
                }
            }
        }

        /// <summary>
        /// Add configured sensor to sensor control
        /// </summary>
        /// <param name="configuredSensor">sensor interface</param>
        /// <param name="sensorControl">topside interface</param>
        public static void AddSensorToSensorControl(this ConfiguredSensor configuredSensor, ISensorControl2 sensorControl)
        {
            if (sensorControl == null)
            {
                return;
            }

            SensorInfo sensorInfo = new SensorInfo
            {
                PortName = configuredSensor.Port,
                TalkerId = configuredSensor.TalkerID,
                SensorName = configuredSensor.CustomName,
                Protocol = configuredSensor.Protocol,
                Timeout = configuredSensor.Timeout,
                SensorType = configuredSensor.SensorType
            };

            // The port protocol is set before the sensor is added, matching the summary of
            // SetProtocolToPort.
            configuredSensor.SetProtocolToPort(sensorControl);
            sensorControl.AddSensor(configuredSensor.SensorType, sensorInfo);
        }

        /// <summary>
        /// Remove configured sensor to sensor control
        /// </summary>
        /// <param name="configuredSensor">sensor interface</param>
        /// <param name="sensorControl">topside interface</param>
        public static void RemoveSensorFromSensorControl(this ConfiguredSensor configuredSensor, ISensorControl2 sensorControl, ConfiguredSensor[] configuredSensors)
        {
            if (sensorControl == null)
            {
                return;
            }

            // The protocol on the port is cleared before the sensor list is searched, even if no
            // matching sensor is found.
            configuredSensor.ResetProtocolToPort(sensorControl);

            SensorInfoList sensorInfoList = sensorControl.EnumSensors();
            for (int i = 0; i < sensorInfoList.ValidSensors; i++)
            {
                SensorInfo sensorInfo = sensorInfoList.Sensors[i];
                // Names without '@' are skipped because the part before the last '@' is compared
                // with the sensor name.
                if (sensorInfo.SensorName.Contains('@'))
                {
                    // Names are stored as "name@type". Taking text up to the last '@' gives e.g.
                    // "Gyro1" from "Gyro1@gyro", so a custom name that itself contains '@' still
                    // compares whole.
                    if ((sensorInfo.SensorName.Substring(0, sensorInfo.SensorName.LastIndexOf('@')) == configuredSensor.CustomName))
                    {
                        sensorControl.RemoveSensor(sensorInfo);
                        // Only the first matching sensor is removed.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Reset protocol on port after removing sensor from SensorControl
        /// </summary>
        /// <param name="sensorControl"></param>
        public static void ResetProtocolToPort(this ConfiguredSensor configuredSensor, ISensorControl2 sensorControl)
        {
            // An empty protocol string is what marks the port as having no protocol.
            DynamicSensorManager.SetProtocolToPort(configuredSensor.Port, "", sensorControl);
        }

        /// <summary>
        /// Set protocol on port before adding sensor to SensorControl
        /// </summary>
        /// <param name="sensorControl"></param>
        public static void SetProtocolToPort(this ConfiguredSensor configuredSensor, ISensorControl2 sensorControl)
        {
            DynamicSensorManager.SetProtocolToPort(configuredSensor.Port, configuredSensor.Protocol, sensorControl);
        }

        /// <summary>
        /// Load configured telegram
        /// </summary>
        /// <param name="configuredTelegram">telegram interface</param>
        /// <param name="stg">configuration interface</param>
        /// <param name="availableTelegrams">available telegrams</param>
        public static bool LoadConfiguration(this ConfiguredTelegram configuredTelegram, IHierarchicalParameterStg2 stg, AvailableTelegram[] availableTelegrams, string sensorType)
        {
            if (stg == null)
            {
                return false;
            }

            bool hasTelegramBase = false;

            // Load configured values
            configuredTelegram.CustomName = stg.GetValue("Name", "");
            configuredTelegram.TelegramType = stg.GetValue("Type", "");
            // Older entries without SensorType fall back to the owning sensor's type.
            configuredTelegram.SensorType = stg.GetValue("SensorType", sensorType);
            configuredTelegram.SubscriptionPath = stg.GetValue("SubscriptionPath", "");
            configuredTelegram.Enabled = stg.GetValue("Enabled", 0);

            // Find configured telegram base and set to configured object
            foreach (AvailableTelegram availableTelegram in availableTelegrams)
            {
                if (configuredTelegram.TelegramType == availableTelegram.TelegramType)
                {
                    configuredTelegram.TelegramBase = availableTelegram;
                    hasTelegramBase = true;
                    break;
                }
            }

            // A telegram type unknown to the sensor base rejects the telegram, and its values are
            // not read because they need TelegramBase.Values.
            if (!hasTelegramBase)
            {
                return false;
            }

            List<IHierarchicalParameterStg2> values = stg.GetSubStoragesByName("Value").ToList();
            if (values.Count > 0)
            {
                List<ConfiguredTelegramValue> valueList = new List<ConfiguredTelegramValue>();
                foreach (var telegramValue in values)
                {
                    ConfiguredTelegramValue configuredTelegramValue = new ConfiguredTelegramValue();
                    if (configuredTelegramValue.LoadConfiguration(telegramValue, configuredTelegram.TelegramBase.Values))
                    {
                        valueList.Add(configuredTelegramValue);
                    }
                }
                // Values whose name matches no available value are dropped here.
                configuredTelegram.ConfiguredValues = valueList.ToArray();
            }
            return true;
        }

        /// <summary>
        /// Save configured telegram
        /// </summary>
        /// <param name="configuredTelegram">telegram interface</param>
        /// <param name="stg">configuration interface</param>
        public static void SaveConfiguration(this ConfiguredTelegram configuredTelegram, IHierarchicalParameterStg3 stg)
        {
            // Save telegram
            if (stg.AppendStorageAndNavigateInto("Telegram"))
            {
                stg.SetValue("Name", configuredTelegram.CustomName);
                stg.SetValue("SensorType", configuredTelegram.SensorType);
                stg.SetValue("Type", configuredTelegram.TelegramType);
                stg.SetValue("SubscriptionPath", configuredTelegram.SubscriptionPath);
                stg.SetValue("Enabled", configuredTelegram.Enabled);
                // Both operands test the same property, so this is only a null check on
                // ConfiguredValues.
                if (configuredTelegram.ConfiguredValues != null && configuredTelegram.ConfiguredValues != null)
                {
                    foreach (ConfiguredTelegramValue value in configuredTelegram.ConfiguredValues)
                    {
                        value.SaveConfiguration(stg);
                    }
                }
            }
            // As with sensors, NavigateUp always runs so the cursor returns to the Sensor level
            // for the next telegram.
            stg.NavigateUp();
        }

        /// <summary>
        /// Add configured telegram to map.
        ///Note, telegram configurationname must s contain the sensor configuration name. This is ensured in the OwnshipConfigurationPlugin.
        ///AddTelegram to fail (do nothing) if telegram already exist. Therefore, no need to check if telegram already exist in the map first.
        /// </summary>
        /// <param name="configuredTelegram">telegram interface</param>
        /// <param name="telegramUsageMap">telegram usage map interface</param>
        /// <param name="installationPoint">Unique name of sensor</param>
        public static void AddTelegramToMap(this ConfiguredTelegram configuredTelegram, ITelegramUsageMap2 telegramUsageMap, string installationPoint)
        {
            if (telegramUsageMap == null)
            {
                return;
            }

            // MakeGroups receives the base Groups string together with the telegram name.
            // ConfiguredTelegram.TelegramBase must be set, which LoadConfiguration and
            // CreateTelegram both ensure.
            Telegram telegram = new Telegram(configuredTelegram.CustomName, configuredTelegram.SensorType, configuredTelegram.SubscriptionPath, telegramUsageMap.MakeGroups(configuredTelegram.TelegramBase.Groups, configuredTelegram.CustomName), installationPoint);
            // The values below are added to this same telegram object, so they reach the map
            // through it after AddTelegram.
            telegramUsageMap.AddTelegram(telegram);

            if (configuredTelegram.ConfiguredValues != null)
            {
                foreach (var value in configuredTelegram.ConfiguredValues)
                {
                    value.AddTelegramValueToMap(telegram, installationPoint);
                }
            }
        }

        /// <summary>
        /// Check if telegram value already exist in list
        /// </summary>
        /// <param name="telegram">telegram</param>
        /// <param name="configuredTelegrams">telegrams configured for sensor</param>
        /// <returns> true if telegram value already exist in telegram value list</returns>
        public static bool IsExisitingTelegram(ConfiguredTelegram telegram, ConfiguredTelegram[] configuredTelegrams)
        {
            bool exist = false;
            // Telegrams are matched by CustomName only, not by type or subscription path.
            foreach (ConfiguredTelegram configuredTelegram in configuredTelegrams)
            {
                if (configuredTelegram.CustomName == telegram.CustomName)
                {
                    exist = true;
                    break;
                }
            }
            return exist;
        }

        /// <summary>
        /// Create sensor telegram
        /// </summary>
        /// <param name="configuredTelegram">telegram interface</param>
        /// <param name="configuredSensor">sensor holding telegram</param>
        /// <param name="availableTelegram">available sensor telegram</param>
        /// <param name="configuredSensors">configured sensors</param>
        public static void CreateTelegram(this ConfiguredTelegram configuredTelegram, ConfiguredSensor configuredSensor, AvailableTelegram availableTelegram, ConfiguredSensor[] configuredSensors)
        {
            string sensorName = configuredSensor.CustomName;
            configuredTelegram.TelegramBase = availableTelegram;
            configuredTelegram.TelegramType = availableTelegram.TelegramType;
            // The name embeds the sensor name, e.g. "hdt from Gyro1", so it is unique among the
            // sensors. It is the telegram's key in the usage map, which RemoveSensorFromMap matches.
            configuredTelegram.CustomName = availableTelegram.TelegramType + " from " + sensorName;
            configuredTelegram.Enabled = 1;
            configuredTelegram.SubscriptionPath = sensorName + '@' + configuredSensor.SensorType + '.' + availableTelegram.SubscriptionPath;
            configuredTelegram.SensorType = configuredSensor.SensorType;

            // Do not add telegram in case there is already a telegram with the same name
            List<ConfiguredTelegram> configuredTelegramList = configuredSensor.ConfiguredTelegrams == null ? new List<ConfiguredTelegram> { configuredTelegram } : !IsExisitingTelegram(configuredTelegram, configuredSensor.ConfiguredTelegrams) ? new List<ConfiguredTelegram>(configuredSensor.ConfiguredTelegrams) { configuredTelegram } : new List<ConfiguredTelegram>(configuredSensor.ConfiguredTelegrams);
            // The telegram is attached before its values are created, so the priority count for
            // those values already sees this telegram.
            configuredSensor.ConfiguredTelegrams = configuredTelegramList.ToArray();

            // Create telegram values
            if (availableTelegram.Values != null)
            {
                foreach (AvailableTelegramValue availableValue in availableTelegram.Values)
                {
                    ConfiguredTelegramValue configurTelegramValue = new ConfiguredTelegramValue();
                    // Each value appends itself to configuredTelegram.ConfiguredValues, so later
                    // values in the loop see the earlier ones when priorities are counted.
                    configurTelegramValue.CreateTelegramValue(availableValue, configuredTelegram, configuredSensors);
                }
            }
        }

        /// <summary>
        /// Load configured telegram value
        /// </summary>
        /// <param name="configuredTelegramValue">telegram value interface</param>
        /// <param name="stg">configuration interface</param>
        /// <param name="availableTelegramValues">available telegram values for sensor telegram</param>
        public static bool LoadConfiguration(this ConfiguredTelegramValue configuredTelegramValue, IHierarchicalParameterStg2 stg, AvailableTelegramValue[] availableTelegramValues)
        {
            if (stg == null)
            {
                return false;
            }

            // Without available values no stored value can be matched, so every value is rejected.
            if (availableTelegramValues == null || availableTelegramValues.Length == 0)
            {
                return false;
            }
            configuredTelegramValue.Name = stg.GetValue("Name", "");
            // A stored value without Priority defaults to 1.
            configuredTelegramValue.Priority = stg.GetValue("Priority", 1);

            foreach (AvailableTelegramValue availableTelegramValue in availableTelegramValues)
            {
                // The first available value with an equal name becomes the base. No match means
                // the value is rejected even though Name and Priority were already written.
                if (configuredTelegramValue.Name == availableTelegramValue.Name)
                {
                    configuredTelegramValue.ValueBase = availableTelegramValue;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Save configured telegram value
        /// </summary>
        /// <param name="configuredTelegramValue">telegram value interface</param>
        /// <param name="stg">configuration interface</param>
        public static void SaveConfiguration(this ConfiguredTelegramValue configuredTelegramValue, IHierarchicalParameterStg3 stg)
        {
            // Save telegram
            if (stg.AppendStorageAndNavigateInto("Value"))
            {
                stg.SetValue("Name", configuredTelegramValue.Name);
                stg.SetValue("Priority", configuredTelegramValue.Priority);
            }
            // NavigateUp always runs, returning to the Telegram level.
            stg.NavigateUp();
        }

        /// <summary>
        /// Add configured telegram value to map
        /// </summary>
        /// <param name="configuredTelegramValue">telegram value interface</param>
        /// <param name="telegram">telegram interface</param>
        /// <param name="installationPoint">Unique name of sensor</param>
        public static void AddTelegramValueToMap(this ConfiguredTelegramValue configuredTelegramValue, ITelegram telegram, string installationPoint)
        {
            ITelegramValue telegramValue = null;
            // Types other than these four strings, including differing case, create no value, and
            // the value is silently left out of the telegram.
            switch (configuredTelegramValue.ValueBase.ValueType)
            {
                case "double":
                    telegramValue = new DoubleTelegramValue(configuredTelegramValue.Name, configuredTelegramValue.Priority, telegram.Name);
                    break;
                case "double array":
                    telegramValue = new DoubleArrayTelegramValue(configuredTelegramValue.Name, configuredTelegramValue.Priority, telegram.Name);
                    break;
                case "int":
                    telegramValue = new TelegramValue<int>(configuredTelegramValue.Name, configuredTelegramValue.Priority, telegram.Name);
                    break;
                case "string":
                    telegramValue = new TelegramValue<string>(configuredTelegramValue.Name, configuredTelegramValue.Priority, telegram.Name);
                    break;
            }

            if (telegramValue != null)
            {
                telegramValue.Convertion(configuredTelegramValue.ValueBase.Convertion);
                // Gives e.g. "Gyro1@gyro" for installation point Gyro1 and telegram sensor type
                // gyro, the same form as the via point key.
                telegramValue.InstrumentPosition = installationPoint + '@' + telegram.Sensor;
                telegram.Add(telegramValue);
            }
        }

        /// <summary>
        /// Check if telegram value already exist in list
        /// </summary>
        /// <param name="telegramValue">telegram value</param>
        /// <param name="configuredTelegramValues">telegram values configured for sensor telegram</param>
        /// <returns> true if telegram value already exist in telegram value list</returns>
        public static bool IsExisitingTelegramValue(ConfiguredTelegramValue telegramValue, ConfiguredTelegramValue[] configuredTelegramValues)
        {
            bool exist = false;
            // Values are matched by Name only.
            foreach (ConfiguredTelegramValue configuredTelegramValue in configuredTelegramValues)
            {
                if (configuredTelegramValue.Name == telegramValue.Name)
                {
                    exist = true;
                    break;
                }
            }
            return exist;
        }

        /// <summary>
        /// Crate outline of configured telegram value for usage by visual interface
        /// </summary>
        /// <param name="configuredTelegramValue">telegram value interface</param>
        /// <param name="availableTelegramValue">available telegram value interface</param>
        /// <param name="configuredTelegram">configured telegram interface</param>
        /// <param name="configuredSensors">configured sensors</param>
        public static void CreateTelegramValue(this ConfiguredTelegramValue configuredTelegramValue, AvailableTelegramValue availableTelegramValue, ConfiguredTelegram configuredTelegram, ConfiguredSensor[] configuredSensors)
        {
            configuredTelegramValue.Name = availableTelegramValue.Name;
            configuredTelegramValue.ValueBase = availableTelegramValue;
            // The priority is computed before this value is added to the telegram, so the value
            // does not count itself.
            configuredTelegramValue.SetTelegramValuePriority(configuredSensors);
            // A value whose name already exists on the telegram is not added, though its priority
            // was still computed.
            List<ConfiguredTelegramValue> configuredTelegramValueList = configuredTelegram.ConfiguredValues == null ? new List<ConfiguredTelegramValue> { configuredTelegramValue } : !IsExisitingTelegramValue(configuredTelegramValue, configuredTelegram.ConfiguredValues) ? new List<ConfiguredTelegramValue>(configuredTelegram.ConfiguredValues) { configuredTelegramValue } : new List<ConfiguredTelegramValue>(configuredTelegram.ConfiguredValues);
            configuredTelegram.ConfiguredValues = configuredTelegramValueList.ToArray();
        }

        /// <summary>
        /// If telegram value is not part of a group i.e in telegram TelegramBase.Groups then telegram is part of all groups The priority must be set to higher than configured so far
        /// if telegram value is part of group(s) in telegram TelegramBase.Groups then all telegram values in the group(s) must be set to configurd value
        /// </summary>
        public static void SetTelegramValuePriority(this ConfiguredTelegramValue configuredTelegramValue, ConfiguredSensor[] configuredSensors)
        {
            if (configuredSensors == null)
            {
                return;
            }
            // The count covers every configured sensor, including the one being created, since
            // CreateSensor appends it first.
            int priority = 0;
            foreach (var sensor in configuredSensors)
            {
                if (sensor.ConfiguredTelegrams == null)
                {
                    continue;
                }
                foreach (var telegram in sensor.ConfiguredTelegrams)
                {
                    // Groups is a plain string, so this is a substring test. A telegram whose
                    // group text mentions the value name counts once, whatever values it holds.
                    if (telegram.TelegramBase.Groups.Contains(configuredTelegramValue.Name))
                    {
                        priority++;
                    }
                    else
                    {
                        if (telegram.ConfiguredValues != null)
                        {
                            // Otherwise every configured value whose name contains this name
                            // counts. With name "lat", values "lat" and "latDir" both count.
                            priority += telegram.ConfiguredValues.Count(confValue => confValue.Name.Contains(configuredTelegramValue.Name));
                        }
                    }
                }
            }
            // The result is one above the count. If two earlier telegrams qualify, the count is 2
            // and the priority is 3. With nothing configured the priority is 1, the same as the
            // load default.
            configuredTelegramValue.Priority = priority + 1;
        }
    }
}
