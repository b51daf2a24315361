/*
 * Loads the available sensor types from parameter storage, keeps the configured sensor array, and
 * registers or unregisters configured sensors with the sensor control service, the telegram usage
 * map and the via-point dictionary. LoadConfiguration clones the component's storage node and
 * reads the available sensors. AcquireServices then obtains ISensorControl2, which
 * LoadConfiguredSensors needs before it reads anything. Configured sensors are loaded from that
 * clone or from a replay storage, and SaveConfiguration rewrites the whole "ConfiguredSensors"
 * node from an array. Telegram priorities per source type are read by GetSourceTelegrams and
 * renumbered from 1 by the move methods, on both the configured telegram values and the mapped
 * telegram values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.ShipAndEnvironmentData.OwnShipManager.Telegrams;

namespace Lornevia.ShipAndEnvironmentData.OwnShipManager.DynamicSensorManager
{
    public partial class DynamicSensorManager : IComponentRunControl, IDynamicSensorManager,
        IDynamicSensorManagerConfiguration
    {
        #region DynamicSensorManager
        /// <summary>
        /// Clone of the component's own configuration node, made by LoadConfiguration; adds,
        /// removes and config saves write to it, and it stays null until LoadConfiguration gets
        /// past the clone step.
        /// </summary>
        private IHierarchicalParameterStg2 _configStg;
        /// <summary>
        /// Null before LoadConfiguration and also when the "AvailableSensors" node is missing; an
        /// empty array when the node exists but no sensor under it loads.
        /// </summary>
        private AvailableSensor[] _availableSensorsList;
        /// <summary>
        /// Replaced, not edited in place: CreateSensor gets it by ref, and RemoveConfiguredSensor
        /// assigns a filtered copy.
        /// </summary>
        private ConfiguredSensor[] _configuredSensorList;
        /// <summary>
        /// Set by AcquireServices; LoadConfiguredSensors yields no sensors while it is null.
        /// </summary>
        private ISensorControl2 _sensorControl;
        #endregion

        #region IComponentRunControl
        public bool LoadConfiguration(IHierarchicalParameterStg stg)
        {
            if (stg == null)
            {
                return false;
            }

            // Clone takes a child name, so the cursor moves to the parent, clones the current node
            // by name and moves back, leaving the caller's cursor where it was.
            var currentStorageName = stg.CurrentNode.Name;

            stg.NavigateUp();
            _configStg = stg.Clone(currentStorageName) as IHierarchicalParameterStg2;
            stg.NavigateDown(currentStorageName);

            // A clone that does not implement IHierarchicalParameterStg2 also ends here, because
            // the as-cast yields null.
            if (_configStg == null)
            {
                return false;
            }

            // Only available sensors are read here; configured sensors are read later through
            // LoadSensorConfigurationFromConfig, once _sensorControl is set.
            if (!LoadAvailableSensors(_configStg, out _availableSensorsList))
            {
                return false;
            }

            return true; //Configured sensors may be empty
        }

        public bool AcquireServices(IServiceProvider integrator)
        {
            // The as-cast also gives null when the provider returns an object of another type, so
            // both cases report failure.
            _sensorControl = integrator.GetService(typeof(ISensorControl2)) as ISensorControl2;
            if (_sensorControl == null)
            {
                return false;
            }

            return true;
        }
        #endregion

        #region IDynamicSensorManager
        public AvailableSensor[] AvailableSensorList
        {
            get { return _availableSensorsList; }
        }

        public ConfiguredSensor[] ConfiguredSensorList
        {
            get { return _configuredSensorList; }
        }

        /// <summary>
        /// Registration runs even without available sensors; only CreateSensor needs them.
        /// CreateSensor gets the list by ref, so it can replace the array this class holds.
        /// </summary>
        public ConfiguredSensor AddConfiguredSensor(ConfiguredSensor configuredSensor, ITelegramUsageMap2 telegramUsageMap, Dictionary<string, Point> viaPoints, List<string> telegramConfiguration = null, bool save = true)
        {
            if (_availableSensorsList != null)
            {
                configuredSensor.CreateSensor(_availableSensorsList, ref _configuredSensorList, telegramConfiguration);
            }

            configuredSensor.AddSensorToSensorControl(_sensorControl);
            configuredSensor.AddSensorToMap(telegramUsageMap);
            configuredSensor.AddViaPoint(viaPoints);
            // With save false the change stays in memory until a later SaveConfiguration or
            // SaveSensorConfigurationToConfig call.
            if (save)
            {
                SaveConfiguration(_configStg, _configuredSensorList);
            }

            return configuredSensor;
        }

        /// <summary>
        /// Unregisters in the reverse order of AddConfiguredSensor, and passes the list to the
        /// sensor control step before the sensor is filtered out of it.
        /// </summary>
        public void RemoveConfiguredSensor(ConfiguredSensor configuredSensor, ITelegramUsageMap2 telegramUsageMap, Dictionary<string, Point> viaPoints, bool save = true)
        {
            configuredSensor.RemoveViaPoint(viaPoints);
            configuredSensor.RemoveSensorFromMap(telegramUsageMap);
            configuredSensor.RemoveSensorFromSensorControl(_sensorControl, _configuredSensorList);

            // Matches by CustomName, so every entry with that name is dropped, not only the given
            // instance; the list must be non-null here, since Where throws on a null source.
            _configuredSensorList =
                _configuredSensorList.Where(sensor => sensor.CustomName != configuredSensor.CustomName).ToArray();

            if (save)
            {
                SaveConfiguration(_configStg, _configuredSensorList);
            }
        }

        /// <summary>
        /// Returns the names of enabled telegrams that supply sourceType, lowest priority number
        /// first, each name once. Returns null when no configured list exists, and an empty list
        /// when nothing matches.
        /// </summary>
        public List<string> GetSourceTelegrams(string sourceType, ITelegramUsageMap2 telegramUsageMap)
        {
            if (_configuredSensorList == null)
            {
                return null;
            }

            List<PrioritizedTelegram> prioritizedTelegramList = new List<PrioritizedTelegram>();
            foreach (var configuredSensor in _configuredSensorList)
            {
                if (configuredSensor.ConfiguredTelegrams == null)
                {
                    continue;
                }

                foreach (var configuredTelegram in configuredSensor.ConfiguredTelegrams)
                {
                    var telegramName = configuredTelegram.CustomName;

                    // Only the value 1 counts as enabled; any other value skips the telegram.
                    if (configuredTelegram.Enabled == 1)
                    {
                        ConfiguredTelegramValue configuredTelegramValue = null;
                        ITelegramValue telegramValue = null;

                        // Two ways to find value names: if the telegram declares sourceType as one
                        // of its groups, the names come from the first group the usage map holds
                        // for it; otherwise sourceType itself is read as a ';'-separated list of
                        // value names.
                        if (configuredTelegram.TelegramBase.Groups.Contains(sourceType))
                        {
                            var valueGroups = telegramUsageMap.GetGroups(sourceType);

                            if (valueGroups != null && valueGroups.Count > 0)
                            {
                                var group = valueGroups[0];

                                // A group with ValueNames "X;Y" checks two values, and each one
                                // found both configured and mapped adds an entry, so one telegram
                                // can appear several times with different priorities.
                                foreach (var valueName in group.ValueNames.Split(';'))
                                {
                                    configuredTelegramValue = GetConfiguredTelegramValue(telegramName, valueName);
                                    telegramValue = GetMappedTelegramValue(telegramUsageMap, telegramName, valueName);
                                    if (configuredTelegramValue != null && telegramValue != null)
                                    {
                                        var telegram = new PrioritizedTelegram
                                        {
                                            Priority = configuredTelegramValue.Priority,
                                            Name = configuredTelegram.CustomName
                                        };

                                        prioritizedTelegramList.Add(telegram);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A plain source type such as "Heading" gives a single value name;
                            // "X;Y" gives two.
                            foreach (var valueName in sourceType.Split(';'))
                            {
                                configuredTelegramValue = GetConfiguredTelegramValue(telegramName, valueName);
                                telegramValue = GetMappedTelegramValue(telegramUsageMap, telegramName, valueName);
                                if (configuredTelegramValue != null && telegramValue != null)
                                {
                                    var telegram = new PrioritizedTelegram
                                    {
                                        Priority = configuredTelegramValue.Priority,
                                        Name = configuredTelegram.CustomName
                                    };

                                    prioritizedTelegramList.Add(telegram);
                                }
                            }
                        }
                    }
                }
            }

            // OrderBy is a stable sort, so entries with equal priority keep their sensor and
            // telegram order.
            var ordered = prioritizedTelegramList.OrderBy(tel => tel.Priority);
            var sortedList = new List<string>();

            // Keeps only the first, lowest-numbered entry per name: entries (B,1), (A,2), (B,3)
            // give [B, A].
            foreach (var telegram in ordered)
            {
                if (!sortedList.Contains(telegram.Name))
                {
                    sortedList.Add(telegram.Name);
                }
            }

            return sortedList;
        }

        /// <summary>
        /// Edits telegramList in place. The index is the count of names before the first match, so
        /// a missing name gives index == Count. A top entry (index 0) and a missing name both
        /// return without renumbering. A null telegramToMove skips the swap but still renumbers.
        /// Example: [A,B,C] moving C gives index 2, and the list becomes [A,C,B].
        /// </summary>
        public void MoveSourceTelegramsUp(string sourceType, ITelegramUsageMap2 telegramUsageMap,
            List<string> telegramList, string telegramToMove)
        {
            if (telegramToMove != null)
            {
                var index = telegramList.TakeWhile(telegramName => telegramName != telegramToMove).Count();

                //Move up
                if (index <= 0 || index >= telegramList.Count)
                {
                    return;
                }

                var oldTelegramValue = telegramList[index - 1];
                telegramList[index] = oldTelegramValue;
                telegramList[index - 1] = telegramToMove;
            }
            RecalculatePriorities(sourceType, telegramUsageMap, telegramList);
        }

        /// <summary>
        /// Mirror of MoveSourceTelegramsUp: the last entry (index Count-1) and a missing name
        /// (index Count) return without renumbering. Example: [A,B,C] moving A gives index 0, and
        /// the list becomes [B,A,C].
        /// </summary>
        public void MoveSourceTelegramsDown(string sourceType, ITelegramUsageMap2 telegramUsageMap,
            List<string> telegramList, string telegramToMove)
        {
            if (telegramToMove != null)
            {
                var index = telegramList.TakeWhile(telegramName => telegramName != telegramToMove).Count();

                //Move Down
                if (index < 0 || index >= telegramList.Count - 1)
                {
                    return;
                }

                var oldTelegramValue = telegramList[index + 1];
                telegramList[index] = oldTelegramValue;
                telegramList[index + 1] = telegramToMove;
            }
            RecalculatePriorities(sourceType, telegramUsageMap, telegramList);
        }

        /// <summary>
        /// Returns the first sensor, in list order, that has a telegram with this CustomName.
        /// </summary>
        public ConfiguredSensor GetConfiguredSensor(string telegramName)
        {
            if (_configuredSensorList == null)
            {
                return null;
            }

            foreach (var configuredSensor in _configuredSensorList)
            {
                if (configuredSensor.ConfiguredTelegrams == null)
                {
                    continue;
                }

                if (configuredSensor.ConfiguredTelegrams.Any(telegram => telegramName == telegram.CustomName))
                {
                    return configuredSensor;
                }
            }

            return null;
        }

        /// <summary>
        /// True only when at least one available sensor was loaded.
        /// </summary>
        public bool IsDynamicSensorUsed()
        {
            if (_availableSensorsList == null || _availableSensorsList.Length == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Load available sensors from IParameterStorage
        /// </summary>
        /// <param name="storage">parameters storage to read from</param>
        /// <param name="availableSensors">available sensors returned from this function</param>
        /// <returns></returns>
        private bool LoadAvailableSensors(IHierarchicalParameterStg2 storage, out AvailableSensor[] availableSensors)
        {
            // Assigned first so that every early return hands back null.
            availableSensors = null;

            if (storage == null)
            {
                return false;
            }

            //Sensor names enumeration
            if (storage.NavigateDown("AvailableSensors"))
            {
                var availableSensorList = new List<AvailableSensor>();
                foreach (var sensorStg in storage.SubStorages) //availableSensors
                {
                    if (sensorStg == null)
                    {
                        continue;
                    }
                    // The sub-storage name becomes the sensor type; a sensor whose own
                    // LoadConfiguration fails is left out.
                    var storageName = sensorStg.NameOfCurrentStg;
                    var sensor = new AvailableSensor { SensorType = storageName };

                    if (sensor.LoadConfiguration(sensorStg))
                    {
                        availableSensorList.Add(sensor);
                    }
                }

                // Done only inside the branch, because the cursor moved down only when
                // NavigateDown succeeded.
                storage.NavigateUp();

                availableSensors = new AvailableSensor[availableSensorList.Count];
                for (int i = 0; i < availableSensorList.Count; i++)
                {
                    availableSensors[i] = availableSensorList[i];
                }
            }

            return true;
        }
        /// <summary>
        /// Load configured sensors from IParameterStorage
        /// </summary>
        /// <param name="storage">parameters storage to read from</param>
        /// <param name="availableSensors">available sensors list</param>
        /// <param name="configuredSensors">configured sensors returned from this function</param>
        private bool LoadConfiguredSensors(IHierarchicalParameterStg2 storage, AvailableSensor[] availableSensors, out ConfiguredSensor[] configuredSensors)
        {
            // Reads the "ConfiguredSensors" node of the given storage; callers in this class
            // ignore the return value and use the out array, which is empty rather than null on
            // failure.
            List<ConfiguredSensor> newConfiguredSensorList = new List<ConfiguredSensor>();

            // NavigateDown is tested last, so the cursor moves only when all other checks pass;
            // otherwise no node is read and the result is an empty array.
            if (storage != null && _sensorControl != null && availableSensors != null &&
                availableSensors.Length != 0 && storage.NavigateDown("ConfiguredSensors"))
            {
                foreach (var sensorStg in storage.SubStorages) //Sensors
                {
                    if (sensorStg == null)
                    {
                        continue;
                    }
                    string sensorCustomName = sensorStg.NameOfCurrentStg;
                    // The node name is put in SensorType before the sensor's LoadConfiguration
                    // runs; the duplicate check below reads SensorType after that call.
                    var configuredSensor = new ConfiguredSensor {SensorType = sensorCustomName};

                    if (configuredSensor.LoadConfiguration(sensorStg, availableSensors))
                    {
                        // When no earlier sensor matches, FirstOrDefault gives null and Remove
                        // leaves the list unchanged.
                        if (configuredSensor.Unique)
                        {
                            //if unique sensor duplicate with same port and type, the last will be used
                            newConfiguredSensorList.Remove(newConfiguredSensorList.FirstOrDefault(sens => sens.Port == configuredSensor.Port && sens.SensorType == configuredSensor.SensorType));
                        }

                        newConfiguredSensorList.Add(configuredSensor);
                    }
                }

                storage.NavigateUp();
            }

            configuredSensors = new ConfiguredSensor[newConfiguredSensorList.Count];

            for (int i = 0; i < newConfiguredSensorList.Count; i++)
            {
                configuredSensors[i] = newConfiguredSensorList[i];
            }
            // An empty result reports false, even when storage was read without error.
            if (configuredSensors.Length == 0)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// First match across all sensors; a telegram with the same CustomName under a later sensor
        /// is never returned. GetConfiguredTelegramValue and RecalculatePriorities find their
        /// telegrams through it.
        /// </summary>
        private ConfiguredTelegram GetConfiguredTelegram(string telegramName)
        {
            if (_configuredSensorList == null)
            {
                return null;
            }

            foreach (var configuredSensor in _configuredSensorList)
            {
                if (configuredSensor.ConfiguredTelegrams == null)
                {
                    continue;
                }

                foreach (var configuredTelegram in
                    configuredSensor.ConfiguredTelegrams.Where(telegram => telegramName == telegram.CustomName))
                {
                    return configuredTelegram;
                }
            }

            return null;
        }

        /// <summary>
        /// Changed priorities after move telegram up or down
        /// </summary>
        /// <param name="sourceType">Name of source</param>
        /// <param name="telegramUsageMap">TelegramUsageMap</param>
        /// <param name="telegramList">Current telegram list - can be modified by previous function</param>
        private void RecalculatePriorities(string sourceType, ITelegramUsageMap2 telegramUsageMap, List<string> telegramList)
        {
            // Numbering starts at 1 and advances only for names that resolve to a configured
            // telegram, so unknown names use no number: [C, X, A] with X unknown gives C=1, A=2.
            var priority = 1;
            foreach (var telegramName in telegramList)
            {
                var configuredTelegram = GetConfiguredTelegram(telegramName);
                if (configuredTelegram != null)
                {
                    ConfiguredTelegramValue configuredTelegramValue = null;
                    ITelegramValue telegramValue = null;

                    // Uses the same branching as GetSourceTelegrams, so the values that ranked a
                    // telegram there are the ones renumbered here.
                    if (configuredTelegram.TelegramBase.Groups.Contains(sourceType))
                    {
                        var valueGroups = telegramUsageMap.GetGroups(sourceType);

                        if (valueGroups != null && valueGroups.Count > 0)
                        {
                            var group = valueGroups[0]; //There should be only one group here - most preffered

                            foreach (var valueName in group.ValueNames.Split(';'))
                            {
                                configuredTelegramValue = GetConfiguredTelegramValue(telegramName, valueName);
                                telegramValue = GetMappedTelegramValue(telegramUsageMap, telegramName, valueName);
                                // Each side is updated on its own, so a value that is configured
                                // but not mapped, or mapped but not configured, still gets the new
                                // number.
                                if (configuredTelegramValue != null)
                                {
                                    configuredTelegramValue.Priority = priority;
                                }

                                if (telegramValue != null)
                                {
                                    telegramValue.Priority = priority;
                                }
                            }
                        }
                    }
                    else
                    {
                        foreach (var valueName in sourceType.Split(';'))
                        {
                            configuredTelegramValue = GetConfiguredTelegramValue(telegramName, valueName);
                            telegramValue = GetMappedTelegramValue(telegramUsageMap, telegramName, valueName);
                            if (configuredTelegramValue != null)
                            {
                                configuredTelegramValue.Priority = priority;
                            }

                            if (telegramValue != null)
                            {
                                telegramValue.Priority = priority;
                            }
                        }
                    }

                    priority++;
                }
            }
        }

        /// <summary>
        /// Scans only the first Math.Min(Ports.Length, ValidPorts) entries. When the port is not
        /// found or sensorControl is null it returns a new LanPortInfo, and SetProtocolToPort
        /// treats an empty PortName as not found.
        /// </summary>
        public static LanPortInfo GetLanPortInfo(string portName, ISensorControl2 sensorControl)
        {
            if (sensorControl != null)
            {
                var listPort = sensorControl.EnumLanPorts();
                // Keeps the loop inside the array when ValidPorts is larger: 4 ports with
                // ValidPorts 6 scans 4, and ValidPorts 2 scans 2.
                var validLanPort = Math.Min(listPort.Ports.Length, listPort.ValidPorts);

                for (var i = 0; i < validLanPort; i++)
                {
                    if (portName == listPort.Ports[i].PortName)
                    {
                        return listPort.Ports[i];
                    }
                }
            }
            return new LanPortInfo();
        }

        /// <summary>
        /// Calls sensorControl directly, so it needs a non-null sensorControl, which
        /// SetProtocolToPort checks before calling. A null Ports array returns a new ComPortInfo.
        /// </summary>
        public static ComPortInfo GetComPortInfo(string portName, ISensorControl2 sensorControl)
        {
            var listPort = sensorControl.EnumComPorts();
            if (listPort.Ports != null)
            {
                var validComPort = Math.Min(listPort.Ports.Length, listPort.ValidPorts);

                for (var i = 0; i < validComPort; i++)
                {
                    if (portName == listPort.Ports[i].PortName)
                    {
                        return listPort.Ports[i];
                    }
                }
            }

            return new ComPortInfo();
        }

        /// <summary>
        /// LAN ports are searched first, so a name found among both LAN and COM ports changes only
        /// the LAN port. A name found in neither only logs a debug message.
        /// </summary>
        public static void SetProtocolToPort(string portName, string protocol, ISensorControl2 sensorControl)
        {
            if (sensorControl == null)
            {
                return;
            }

            var lanPortInfo = GetLanPortInfo(portName, sensorControl);
            if (!string.IsNullOrEmpty(lanPortInfo.PortName))
            {
                // The whole port record, with only Protocol changed, is written back through
                // SetLanPort.
                lanPortInfo.Protocol = protocol;
                sensorControl.SetLanPort(lanPortInfo);
            }
            else
            {
                var comPortInfo = GetComPortInfo(portName, sensorControl);
                if (!string.IsNullOrEmpty(comPortInfo.PortName))
                {
                    comPortInfo.Protocol = protocol;
                    sensorControl.SetComPort(comPortInfo);
                }
                else
                {
                    MsgLog.LogDebugMessage("Port " + portName + " not found");
                }
            }
        }

        /// <summary>
        /// Needs storage that implements IHierarchicalParameterStg3; anything else writes nothing.
        /// The old node is deleted before a new one is appended, so the saved set replaces the
        /// stored one rather than adding to it.
        /// </summary>
        public void SaveConfiguration(IHierarchicalParameterStg stg, ConfiguredSensor[] configuredSensors)
        {
            IHierarchicalParameterStg3 configStg = null;
            if (stg != null)
            {
                configStg = stg as IHierarchicalParameterStg3;
            }

            if (configStg == null)
            {
                return;
            }

            configStg.DeleteSubStorage("ConfiguredSensors");
            if (configStg.AppendStorageAndNavigateInto("ConfiguredSensors"))
            {
                configStg.SetValue("MergeOperation", "AddNodeTree");

                // A null array still leaves a "ConfiguredSensors" node holding only the
                // MergeOperation value.
                if (configuredSensors != null)
                {
                    foreach (var configuredSensor in configuredSensors)
                    {
                        configuredSensor.SaveConfiguration(configStg);
                    }
                }
                configStg.NavigateUp();
            }
        }

        /// <summary>
        /// Returns the first value with this name in the first configured telegram with this name,
        /// or null when either is missing.
        /// </summary>
        public ConfiguredTelegramValue GetConfiguredTelegramValue(string telegramName, string valueName)
        {
            var telegram = GetConfiguredTelegram(telegramName);
            if (telegram != null && telegram.ConfiguredValues != null)
            {
                return
                    telegram.ConfiguredValues.FirstOrDefault(
                        configuredTelegramValue => configuredTelegramValue.Name == valueName);
            }

            return null;
        }

        /// <summary>
        /// Get mapped telegram value.
        /// </summary>
        ///<param name="telegramUsageMap">Mapped telegram.</param>
        /// <param name="telegramName">Name of telegram.</param>
        /// <param name="valueName">Name of value in telegram.</param>
        public ITelegramValue GetMappedTelegramValue(ITelegramUsageMap2 telegramUsageMap, string telegramName, string valueName)
        {
            // Only the first map telegram with this name is asked; null comes back when no
            // telegram matches or when GetValue returns null.
            var telegrams = telegramUsageMap.GetTelegrams();
            if (telegrams != null)
            {
                return
                    telegrams.Where(telegram => telegram.Name == telegramName)
                        .Select(telegram => telegram.GetValue(valueName)).FirstOrDefault();
            }

            return null;
        } 

        #endregion

        #region Load/Save Configuration
        /// <summary>
        /// Load configured sensors from file when in replay mode
        /// </summary>
        /// <param name="stg">Parameter storage read from</param>
        /// <returns></returns>
        public ConfiguredSensor[] LoadSensorConfigurationFromReplay(IHierarchicalParameterStg stg)
        {
            // A storage that is not IHierarchicalParameterStg2 becomes null; LoadConfiguredSensors
            // then yields an empty array, and the conversion below builds one replay sensor per
            // available sensor.
            var storage = stg as IHierarchicalParameterStg2;
            ConfiguredSensor[] configuredSensors;
            LoadConfiguredSensors(storage, _availableSensorsList, out configuredSensors);

            ConvertSensorToReplaySensor(ref configuredSensors, _availableSensorsList);

            return configuredSensors;
        }

        public void ConvertSensorToReplaySensor(ref ConfiguredSensor[] configuredSensors, AvailableSensor[] availableSensors)
        {
            if (configuredSensors == null)
            {
                return;
            }

            // Loaded sensors are changed in place to the Nmea protocol on "Lan Port 1" and flagged
            // as replay sensors.
            if (configuredSensors.Length != 0)
            {
                foreach (var sensor in configuredSensors)
                {
                    sensor.Protocol = "Nmea";
                    sensor.Port = "Lan Port 1";
                    sensor.IsReplaySensor = true;
                }
            }
            else
            {
                // With no stored configuration, every available sensor becomes a replay sensor
                // named after its type. A null availableSensors gives an empty result.
                var newConfiguredSensorList = new List<ConfiguredSensor>();

                foreach (var availableSensor in availableSensors ?? new AvailableSensor[0])
                {
                    var configuredSensor = new ConfiguredSensor
                    {
                        CustomName = availableSensor.SensorType,
                        SensorType = availableSensor.SensorType,
                        Protocol = "Nmea",
                        Port = "Lan Port 1",
                        IsReplaySensor = true,
                        Timeout = availableSensor.Timeout
                    };

                    newConfiguredSensorList.Add(configuredSensor);
                }

                // The ref parameter replaces the caller's array with the new one.
                configuredSensors = newConfiguredSensorList.ToArray();
            }
        }

        /// <summary>
        /// Load configured sensors from the configuration storage.
        /// </summary>
        /// <returns></returns>
        public ConfiguredSensor[] LoadSensorConfigurationFromConfig()
        {
            // The result goes to the caller; _configuredSensorList is not assigned here.
            ConfiguredSensor[] configuredSensors;
            LoadConfiguredSensors(_configStg, _availableSensorsList, out configuredSensors);

            return configuredSensors;
        }

        /// <summary>
        /// Save sensor configuration to file when in playback mode
        /// </summary>
        /// <param name="stg">Parameter storage to be written to</param>
        public void SaveSensorConfigurationToReplay(IHierarchicalParameterStg stg)
        {
            // Only IHierarchicalParameterStg2 passes this check, and SaveConfiguration still
            // writes only when the storage is also IHierarchicalParameterStg3.
            var storage = stg as IHierarchicalParameterStg2;
            if (storage == null)
            {
                return;
            }

            SaveConfiguration(storage, _configuredSensorList);
        }

        /// <summary>
        /// Save sensor configuration to _configStg
        /// </summary>
        public void SaveSensorConfigurationToConfig()
        {
            // Writes nothing while _configStg is null or lacks IHierarchicalParameterStg3.
            SaveConfiguration(_configStg, _configuredSensorList);
        }
        #endregion
    }
}
