/*
 * Builds the gear's sensors, keyed by two-digit sensor number, and routes receiver telegrams to
 * them. Loading the configuration reads and parses the library XML and registers the parameters.
 * OnStart rebuilds the sensors from the saved state and subscribes once per distinct library path,
 * and OnStop unsubscribes each stored path. DataReceived tells the telegram layouts apart by array
 * length: data updates an existing sensor, and a definition makes a missing one. A changed
 * sensor-state parameter is saved to the configuration and rebuilds every sensor, and each rebuild
 * ends by publishing the sensor keys.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.InteropInterfaces.SensorManagement;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;

namespace Lornevia.EquipmentManagement
{
    /// <summary>
    /// The fishing-gear manager: it builds the Sensors of the gear from the sensor state (the
    /// sensors chosen in the configuration form) and from the definition telegrams of the trawl
    /// sensor receiver, with the sensor library, and hands each data telegram to the value it
    /// measures. Its configuration node gives FishingGearType ("Pelagic" or "Bottom"),
    /// SensorLibraryFileName (relative to the application's bin folder) and the saved
    /// SensorState; the core's sensor data manager delivers the telegrams (ISensorNotify), one
    /// subscription per library Subscription path.
    /// </summary>
    public class FishingGearManager : ParameterProviderComponent, IFishingGearMgr
    {
        /// <summary>
        /// These are the MeasurementType attribute values in the sensor state: a value with its own
        /// channel, a link to another sensor's value, and a manual input.
        /// </summary>
        private const string IntSensorVal = "IntSensorVal";
        private const string ExtSensorVal = "ExtSensorVal";
        private const string ManInput = "ManInput";

        /// <summary>
        /// Keys all have the D2 width, so sensor 3 ("03") sorts before sensor 12 ("12") in the
        /// published list.
        /// </summary>
        private readonly SortedDictionary<string, Sensor> sensors = new SortedDictionary<string, Sensor>();
        /// <summary>
        /// Maps each subscription path to the id the sensor data manager returned, so OnStop can
        /// unsubscribe with that id.
        /// </summary>
        private readonly Dictionary<string, int> subscriptions = new Dictionary<string, int>();
        private readonly StringParameter fishingGearType = new StringParameter();
        private readonly StringParameter sensorLibraryFileName = new StringParameter();
        private readonly StringParameter sensorLibraryFileXml = new StringParameter();
        private readonly StringParameter sensorStateXml = new StringParameter();
        private readonly IntParameter maxSensors = new IntParameter();
        private readonly StringListParameter sensorList = new StringListParameter();
        /// <summary>
        /// This stays null when the library file is missing. In that case OnStart, DataReceived and
        /// ApplySensorState all return without doing anything.
        /// </summary>
        private ILibraryData libraryData;
        private ISensorDataManagerSubscriber sensorDataManager;

        // The library sensor, alarm limits and installation side of the sensor being made from
        // the sensor state; null for a sensor made from a receiver's definition telegram.
        private string newSensorLibraryKey;
        private AlarmSettings newSensorAlarmSettings;
        private string newSensorInstallationSide;

        public FishingGearManager()
        {
            ComponentName = "FishingGearManager";
            ComponentDescription = "Fishing gear manager";
        }

        public string FishingGearType
        {
            get { return fishingGearType.Value; }
        }

        public SortedDictionary<string, Sensor> SensorDictionarySorted
        {
            get { return sensors; }
        }

        public ILibraryData getLibraryDataInterface()
        {
            return libraryData;
        }

        protected override IEnumerable GetChildren()
        {
            return sensors.Values;
        }

        protected override bool OnLoadConfiguration()
        {
            string fileName = ConfigStg.GetValue("SensorLibraryFileName", string.Empty);
            string libraryXml = string.Empty;
            // The length test below makes an empty file name count as not found, even though the
            // combined path would then name the bin folder itself.
            string path = Path.Combine(ApplicationProperties.ApplicationBinPath ?? string.Empty, fileName);
            if (fileName.Length > 0 && File.Exists(path))
            {
                // The raw text is kept for the sensor-library parameter, while the parsed document
                // becomes the library data.
                libraryXml = File.ReadAllText(path);
                var document = new XmlDocument();
                document.LoadXml(libraryXml);
                libraryData = new LibraryData(document.DocumentElement);
                // An incomplete library is only logged; it stays in use.
                if (!libraryData.checkLibraryDataOK())
                {
                    MsgLog.LogDebugMessage("FishingGearManager: sensor library " + path + " is not complete");
                }
            }
            else
            {
                MsgLog.LogDebugMessage("FishingGearManager: sensor library " + path + " not found");
            }

            // The gear type defaults to "Pelagic" when the configuration has none.
            Add(fishingGearType.Initialize(EKText.FishingGearTypeString, "Fishing gear type", ConfigStg.GetValue("FishingGearType", "Pelagic")));
            Add(sensorLibraryFileName.Initialize(EKText.SensorLibraryFileNameString, "Sensor library file", fileName));
            Add(sensorLibraryFileXml.Initialize(EKText.SensorLibraryFileXMLString, "Sensor library", libraryXml));
            // Without a library, the maximum number of sensor values is 0.
            Add(maxSensors.Initialize(EKText.MaxSensorsString, "Maximum number of sensor values",
                libraryData != null ? libraryData.iSensorLibraryCommon.MaxSensors : 0));
            Add(sensorStateXml.Initialize(EKText.SensorStateXMLString, "Sensor state", ConfigStg.GetValue("SensorState", string.Empty)));
            // The list starts empty; EndNewSensorDefinitions fills it with the sensor keys.
            Add(sensorList.Initialize(EKText.SensorListString, "Fishing gear sensors", new string[] { }));
            // From here on, a changed sensor state is written back to the configuration and
            // rebuilds the sensors.
            ParameterChanged += FishingGearManager_ParameterChanged;
            return true;
        }

        protected override bool OnAcquireServices()
        {
            // OnStart and OnStop test this reference for null and skip the subscriptions when it
            // is missing.
            sensorDataManager = LocateService<ISensorDataManagerSubscriber>();
            return true;
        }

        /// <summary>
        /// Builds the sensors of the saved sensor state and subscribes to the receivers' telegrams.
        /// </summary>
        protected override bool OnStart()
        {
            if (libraryData != null)
            {
                ApplySensorState(sensorStateXml.Value);
                if (sensorDataManager != null)
                {
                    // Several library sensors can share one path, so Distinct subscribes each path
                    // once. Entries with an empty Subscription are skipped.
                    foreach (string path in libraryData.librarySensorDictionary.Values.Select(s => s.Subscription).Where(s => !string.IsNullOrEmpty(s)).Distinct())
                    {
                        int subscriptionId = 0;
                        // A return of 0 counts as success, and only then is the id stored for
                        // unsubscribing.
                        if (sensorDataManager.Subscribe(path, this, ref subscriptionId) == 0)
                        {
                            subscriptions[path] = subscriptionId;
                        }
                        else
                        {
                            MsgLog.LogDebugMessage("FishingGearManager: failed to subscribe to " + path);
                        }
                    }
                }
            }
            return true;
        }

        protected override bool OnStop()
        {
            if (sensorDataManager != null)
            {
                // Each stored path is unsubscribed with the id it got. The map is cleared below
                // even when there is no manager.
                foreach (KeyValuePair<string, int> subscription in subscriptions)
                {
                    sensorDataManager.UnSubscribe(subscription.Key, this, subscription.Value);
                }
            }
            subscriptions.Clear();
            return true;
        }

        protected override bool OnReleaseServices()
        {
            // Releases every sensor's parameters and empties the sensor map before the manager
            // reference is dropped.
            InitNewSensorDefinitions();
            sensorDataManager = null;
            return true;
        }

        /// <summary>
        /// A telegram of the trawl sensor receiver, told by its length: a data telegram goes to the
        /// value it measures, a definition telegram makes the sensor it defines.
        /// </summary>
        public void DataReceived(ref object vSensorData, int nDataId)
        {
            // Telegrams arrive as object arrays. Anything else, and any telegram before a library
            // is loaded, is ignored.
            object[] datagram = vSensorData as object[];
            if (datagram == null || libraryData == null)
            {
                return;
            }
            // Only the array length selects the layout: the data layout's count, or the count of
            // either definition layout.
            if (datagram.Length == (int)DataTelegram.NoOfMessages)
            {
                int sensorNo = Convert.ToInt32(datagram[(int)DataTelegram.SensorNo], CultureInfo.InvariantCulture);
                // Sensor 3, measurement 1, type "S3" gives the sensor key "03" and the value key
                // "03" + "1" + "_" + "S3" = "031_S3".
                string sensorKey = sensorNo.ToString("D2");
                string sensorValueKey = sensorKey + Convert.ToInt32(datagram[(int)DataTelegram.MeasurementNo], CultureInfo.InvariantCulture) +
                    "_" + Convert.ToString(datagram[(int)DataTelegram.SensorType], CultureInfo.InvariantCulture);
                Sensor sensor;
                // Data for a sensor that has no definition yet is dropped.
                if (sensors.TryGetValue(sensorKey, out sensor))
                {
                    sensor.UpdateSensor(sensorValueKey, datagram);
                }
            }
            else if (datagram.Length == (int)DefinitionTelegram.NoOfMessages || datagram.Length == (int)DefinitionTelegramPiReceiver.NoOfMessages)
            {
                makeGearSensor(datagram);
            }
        }

        /// <summary>
        /// The sensor of a connection id ("031_S3": sensor 03, measurement 1, type S3); null when
        /// there is none.
        /// </summary>
        public Sensor getConnectionSensor(string connectionID)
        {
            Sensor sensor = null;
            // The first two characters form the sensor key; a null id or one shorter than two
            // characters gives null.
            if (connectionID != null && connectionID.Length >= 2)
            {
                sensors.TryGetValue(connectionID.Substring(0, 2), out sensor);
            }
            return sensor;
        }

        /// <summary>
        /// Drops all sensors before a new set is made.
        /// </summary>
        public void InitNewSensorDefinitions()
        {
            // Each sensor's parameters are released before the map is emptied.
            foreach (Sensor sensor in sensors.Values)
            {
                sensor.ReleaseAllParameters();
            }
            sensors.Clear();
        }

        /// <summary>
        /// Publishes the sensors made since InitNewSensorDefinitions.
        /// </summary>
        public void EndNewSensorDefinitions()
        {
            // Publishes the keys in sorted order, for example ["03", "12"].
            sensorList.Set(sensors.Keys.ToArray());
        }

        /// <summary>
        /// Makes (or makes again) the sensor of a definition telegram (DefinitionTelegram or
        /// DefinitionTelegramPiReceiver layout) with its values.
        /// </summary>
        public void newMakeSensor(object[] sensorDatagram, string connectionSensorValueIDs, double manualInputRangeValue)
        {
            // While a sensor state is being applied, the key comes from its Sensor node. Otherwise
            // it is found by matching the telegram's measurement types, and an unknown key is only
            // logged.
            string libraryKey = newSensorLibraryKey ?? FindLibrarySensor(sensorDatagram);
            if (libraryKey == null || !libraryData.librarySensorDictionary.ContainsKey(libraryKey))
            {
                MsgLog.LogDebugMessage("FishingGearManager: no library sensor for the definition of sensor " + sensorDatagram[(int)DefinitionTelegram.SensorNumber]);
                return;
            }
            string sensorKey = Convert.ToInt32(sensorDatagram[(int)DefinitionTelegram.SensorNumber], CultureInfo.InvariantCulture).ToString("D2");
            Sensor previous;
            // A sensor already under this number is released and removed, so the new one replaces
            // it.
            if (sensors.TryGetValue(sensorKey, out previous))
            {
                previous.ReleaseAllParameters();
                sensors.Remove(sensorKey);
            }
            // The alarm settings are null for a receiver definition, because the field is set only
            // while a sensor state is applied.
            var sensor = new Sensor(this, sensorDatagram, sensorKey, libraryData, libraryKey, newSensorAlarmSettings, true)
            {
                connectionSensorValueIDs = connectionSensorValueIDs,
                manualInputRangeValue = manualInputRangeValue
            };
            // Services are acquired and the sensor is stored before its values are created.
            sensor.AcquireServices(Integrator);
            sensors[sensorKey] = sensor;
            // Without an installation side from the sensor state, the values are created for
            // "Port".
            sensor.CreateSensorValues(sensorDatagram, newSensorInstallationSide ?? "Port");
        }

        /// <summary>
        /// A definition telegram from the receiver: a sensor it already has counts the definition,
        /// a new one is made from the library.
        /// </summary>
        public void makeGearSensor(object[] sensorDatagram)
        {
            Sensor sensor;
            string sensorKey = Convert.ToInt32(sensorDatagram[(int)DefinitionTelegram.SensorNumber], CultureInfo.InvariantCulture).ToString("D2");
            // A repeated definition of a known sensor only raises its DefinitionCount; the sensor
            // is not rebuilt from the new telegram.
            if (sensors.TryGetValue(sensorKey, out sensor))
            {
                sensor.DefinitionCount++;
                return;
            }
            // A receiver-defined sensor gets no link ids and a manual range value of 0. The list
            // is republished at once so the new key appears.
            newMakeSensor(sensorDatagram, null, 0);
            EndNewSensorDefinitions();
        }

        private void FishingGearManager_ParameterChanged(object sender, ParameterChangedEventArgs args)
        {
            // Only the sensor-state parameter triggers a rebuild. It is written to the
            // configuration first, then applied.
            if (args.Name == sensorStateXml.Name)
            {
                ConfigStg.SetValue("SensorState", sensorStateXml.Value);
                ApplySensorState(sensorStateXml.Value);
            }
        }

        /// <summary>
        /// Makes the sensors of a sensor state (SensorDefinition document): each Sensor node names
        /// its library sensor and number; its values, in library order, give the channels,
        /// offsets and alarm limits of the measured values, the links of the derived ones and the
        /// manual range value.
        /// </summary>
        private void ApplySensorState(string xml)
        {
            // An empty state, or no library, leaves the current sensors as they are.
            if (string.IsNullOrEmpty(xml) || libraryData == null)
            {
                return;
            }
            var document = new XmlDocument();
            document.LoadXml(xml);
            // All existing sensors are dropped first, so a state replaces the sensors rather than
            // merging with them.
            InitNewSensorDefinitions();
            foreach (XmlNode sensorNode in document.DocumentElement.SelectNodes("Sensor"))
            {
                XmlNodeList valueNodes = sensorNode.SelectNodes(EKText.SensorValueString);
                int count = valueNodes.Count;
                // Each Sensor node is turned into an array with the DefinitionTelegram layout, so
                // newMakeSensor treats it like a receiver definition.
                var datagram = new object[(int)DefinitionTelegram.NoOfMessages];
                // A missing number attribute converts to 0, which gives sensor key "00".
                datagram[(int)DefinitionTelegram.SensorNumber] = Convert.ToInt32(Attribute(sensorNode, EKText.SensorNumberString));
                datagram[(int)DefinitionTelegram.DataUpdateRate] = Attribute(sensorNode, EKText.DataUpdateRateString);
                var alarmLimitHi = new double[count];
                var alarmLimitLo = new double[count];
                var alarmAudio = new int[count];
                var alarmMessage = new int[count];
                var links = new List<string>();
                double manualValue = 0;
                // Reset for each sensor; the first measured value that carries a side sets it.
                newSensorInstallationSide = null;
                // At most 10 values are read, matching the ten measurement slots FindLibrarySensor
                // expects for this layout; further nodes are ignored.
                for (int j = 0; j < count && j < 10; j++)
                {
                    XmlNode valueNode = valueNodes[j];
                    // Slot j gets the value's sensor type whatever its measurement type. Only
                    // measured values also fill the channel, offset and alarm entries, so the
                    // alarm arrays keep 0 for linked and manual values.
                    datagram[(int)DefinitionTelegram.Measurement1Type + j] = Attribute(valueNode, EKText.SensorTypeString);
                    string measurementType = Attribute(valueNode, EKText.MeasurementTypeString);
                    if (measurementType == IntSensorVal)
                    {
                        datagram[(int)DefinitionTelegram.Measurement1Channel + j] = Attribute(valueNode, EKText.ChannelString);
                        datagram[(int)DefinitionTelegram.Measurement1Offset + j] = Attribute(valueNode, EKText.OffsetString);
                        // Missing limits read as 0 through Number.
                        alarmLimitHi[j] = Number(Attribute(valueNode, EKText.AlarmLimitHiString));
                        alarmLimitLo[j] = Number(Attribute(valueNode, EKText.AlarmLimitLoString));
                        alarmAudio[j] = (int)Number(Attribute(valueNode, EKText.AlarmAudioString));
                        alarmMessage[j] = (int)Number(Attribute(valueNode, EKText.AlarmMessageString));
                        newSensorInstallationSide = newSensorInstallationSide ?? Attribute(valueNode, EKText.InstallationSideString);
                    }
                    else if (measurementType == ExtSensorVal)
                    {
                        string link = Attribute(valueNode, EKText.ExtSensorValString);
                        // Empty links and the "none" entry are skipped. The rest are joined with
                        // commas, for example "031_S3,052_T1".
                        if (!string.IsNullOrEmpty(link) && link != EKText.SensorValueNoneString)
                        {
                            links.Add(link);
                        }
                    }
                    else if (measurementType == ManInput)
                    {
                        // If several manual inputs appear, the last one read wins.
                        manualValue = Number(Attribute(valueNode, EKText.ManualValueString));
                    }
                }
                // Set after the values are read, so newMakeSensor uses this library key instead of
                // matching types.
                newSensorLibraryKey = Attribute(sensorNode, EKText.SensorNameString);
                newSensorAlarmSettings = new AlarmSettings(alarmLimitHi, alarmLimitLo, alarmAudio, alarmMessage);
                newMakeSensor(datagram, links.Count > 0 ? string.Join(",", links) : null, manualValue);
            }
            // Cleared after the loop, so later receiver definitions fall back to type matching, no
            // alarm settings and the "Port" side.
            newSensorLibraryKey = null;
            newSensorAlarmSettings = null;
            newSensorInstallationSide = null;
            EndNewSensorDefinitions();
        }

        /// <summary>
        /// The library sensor whose measured values have the types of the definition telegram
        /// (compared on their first two characters, as the receiver sends them).
        /// </summary>
        private string FindLibrarySensor(object[] sensorDatagram)
        {
            // The DefinitionTelegram layout has 10 measurement slots and the other layout 6. A
            // library sensor with more types than that cannot match.
            int measurements = sensorDatagram.Length == (int)DefinitionTelegram.NoOfMessages ? 10 : 6;
            foreach (KeyValuePair<string, ISensorLibraryData> entry in libraryData.librarySensorDictionary)
            {
                string[] types = entry.Value.SensorTypes;
                bool match = types.Length <= measurements;
                for (int j = 0; match && j < types.Length; j++)
                {
                    // A null type or one starting with "*" matches any sent type. The others are
                    // cut to two characters, so a library type "S3x" matches a sent "S3".
                    if (types[j] != null && !types[j].StartsWith("*"))
                    {
                        // A missing sent type becomes an empty string, which compares unequal to
                        // any non-empty type.
                        string sent = Convert.ToString(sensorDatagram[(int)DefinitionTelegram.Measurement1Type + j], CultureInfo.InvariantCulture) ?? string.Empty;
                        string type = types[j].Length > 2 ? types[j].Substring(0, 2) : types[j];
                        match = sent == type;
                    }
                }
                if (match)
                {
                    // The first matching entry in the dictionary's enumeration order wins.
                    return entry.Key;
                }
            }
            return null;
        }

        private static string Attribute(XmlNode node, string name)
        {
            XmlAttribute attribute = node.Attributes[name];
            // A missing attribute gives null, not an empty string.
            return attribute != null ? attribute.InnerText : null;
        }

        private static double Number(string text)
        {
            // Empty or missing text reads as 0. Other text is parsed with the invariant culture,
            // so "1.5" needs a dot.
            return string.IsNullOrEmpty(text) ? 0 : Convert.ToDouble(text, CultureInfo.InvariantCulture);
        }
    }
}
