/*
 * Represents one sensor as a parameter component whose child sensor values are built from a
 * library sensor type and a definition datagram, then fed by data datagrams. The constructor sets
 * up the sensor's own parameters, and CreateSensorValues then makes one analog or digital sensor
 * value for each library entry, keyed and kept in sorted key order. Each UpdateSensor call passes
 * a datagram to the matching value and, when derived values exist, recomputes them from two source
 * values chosen locally or through the gear manager. CalculateNewDefinitionNMEA turns the current
 * values back into a definition sentence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;

namespace Lornevia.EquipmentManagement
{
    public class Sensor : ParameterProviderComponent
    {
		public string SensorListName { get; set; }
        public string SensorKey { get; set; }
        public int DefinitionCount { get; set; }
        public int SensorAlive { get; set; }
        /// <summary>
        /// Comma-separated keys of the sensor values in other sensors that derived values are
        /// computed from; only one or two entries are acted on, and it must be set before
        /// CreateSensorValues because that method reads it.
        /// </summary>
        public string connectionSensorValueIDs { get; set; }
        /// <summary>
        /// Added to the first source value to give the *H1 derived value.
        /// </summary>
        public double manualInputRangeValue { get; set; }
        
        public bool DefinitionRefreshDetected { get; set; }
        /// <summary>
        /// Holds every sensor value of this sensor under its key, so enumeration, child listing and
        /// the definition sentence all follow sorted key order.
        /// </summary>
        public SortedDictionary<string, SensorValueBase> sensorValueDictionarySorted = new SortedDictionary<string, SensorValueBase>(); //SortedDictionary

		public IntParameter sensorNumber = new IntParameter();
        public IntParameter sensorAlive = new IntParameter();
        public StringParameter sensorNameUser = new StringParameter();
        public StringParameter sensorName = new StringParameter();
        public StringParameter labelID = new StringParameter();
        public StringParameter derivedSensorValueType = new StringParameter();
        public StringParameter ConnectionSensorValueIDs = new StringParameter();
        public StringParameter dataUpdateRate = new StringParameter();
        public BoolParameter SensorViewVisible = new BoolParameter();

        public StringListParameter sensorValueList = new StringListParameter();

        //Init s.v full list
        private ILibraryData iLibraryData;
        private string librarySensorTypesKey;
        private IFishingGearMgr iFishingGearMgr;
        private AlarmSettings alarmSettings;
        /// <summary>
        /// The derived (type starting with "*") sensor values that UpdateDerivedSensorValue writes
        /// on each recalculation.
        /// </summary>
        private List<SensorValueBase> derivedSensorValueList = new List<SensorValueBase>();

        //firstandsecond s.v derived processing
        private SensorValueBase firstSensorValue;
        /// <summary>
        /// The two inputs of a derived calculation: filled in creation order by CreateSensorValue,
        /// then possibly replaced by values of other sensors in
        /// setConnectionSensorValues4DerivedValues.
        /// </summary>
        private SensorValueBase secondSensorValue;

        /// <summary>
        /// The source history counters seen at the last derived calculation; a new calculation
        /// needs both to have moved on.
        /// </summary>
        private int firstSensorPreviousHistoryInfoCounter;
        private int secondSensorPreviousHistoryInfoCounter;
        /// <summary>
        /// Stays true until both sources are known, so resolving the connections is retried on
        /// every update until then.
        /// </summary>
        private bool firstUpdate = true;

        public Sensor(IFishingGearMgr iFishingGearMgr, object[] sensorDatagram, string sensorKey, ILibraryData iLibraryData, string librarySensorTypesKey, AlarmSettings alarmSettings, bool visible)
        {
            // These two must be set before InitializeParameters, which looks up the library sensor
            // type with them.
            this.iLibraryData = iLibraryData;
            this.librarySensorTypesKey = librarySensorTypesKey;
            this.iFishingGearMgr = iFishingGearMgr;

            SensorKey = sensorKey;
            
            int sensorNo = Convert.ToInt32(sensorDatagram[(int)DefinitionTelegram.SensorNumber]);
            // Two-digit form of the sensor number, so sensor 7 gives "07" and a component name of
            // "Sensor_07".
            string sensorNumberString = sensorNo.ToString("D2");

            SensorListName = "Sensor_" + sensorNumberString;
            dataUpdateRate.Value = Convert.ToString(sensorDatagram[(int)DefinitionTelegram.DataUpdateRate]);

            InitializeParameters(SensorListName, "PI-Sensor", sensorNumberString, dataUpdateRate.Value, visible);
            DefinitionCount = 0;
            DefinitionRefreshDetected = false;
            // Only read later, when CreateSensorValue passes it on to each new sensor value.
            this.alarmSettings = alarmSettings;
        }

        /// <summary>
        /// Registers every parameter of the sensor through Add and subscribes to its own parameter
        /// changes; librarySensorTypesKey must name an entry in the library sensor dictionary,
        /// since names, label and derived type are read from it.
        /// </summary>
        private void InitializeParameters(string name, string description, String sensorNo, String dataUpdateRate, bool visible)
        {
            ComponentName = name;
            ComponentDescription = description;
            ComponentId = 0;

			ISensorLibraryData sensorData = iLibraryData.librarySensorDictionary[librarySensorTypesKey];

            Add(sensorValueList.Initialize(EKText.SensorValueListString, "Fishing Gear Sensor List", new string[] { }));
            Add(sensorNumber.Initialize(EKText.SensorNoString, description + " Number", Convert.ToInt32(sensorNo), 0, 20, 1));
            Add(this.dataUpdateRate.Initialize(EKText.DataUpdateRateString, description + " DataUpdateRate", dataUpdateRate));
            Add(sensorNameUser.Initialize(EKText.SensorNameUserString, description + " sensorNameUser", sensorData.SensorNameUser));
            Add(sensorName.Initialize(EKText.SensorNameString, description + " sensorName", sensorData.SensorName));
            Add(labelID.Initialize(EKText.LabelIDString, "Label ID", sensorData.LabelId));
            Add(derivedSensorValueType.Initialize(EKText.DerivedSensorValueTypeString, description + " Derived SensorValue Type", sensorData.SensorTypeDerived));
            Add(SensorViewVisible.Initialize(EKText.SensorViewVisibleString, "SensorView Visible", visible));
            Add(sensorAlive.Initialize(EKText.SensorAliveString, "Sensor Alive Status", 1));
            Add(ConnectionSensorValueIDs.Initialize(EKText.ConnectionSensorIDsString, "ConnectionSensorValueIDs ", ""));

            // Starts the sensor as alive, matching the initial value of the sensorAlive parameter.
            SensorAlive = 1;
            ParameterChanged += ParameterChangeEvent;
        }


        /// <summary>
        /// The lifecycle overrides only defer to the base component.
        /// </summary>
        protected override bool OnLoadConfiguration()
        {
            return base.OnLoadConfiguration();
        }

        protected override bool OnAcquireServices()
        {
            return base.OnAcquireServices();
        }

        protected override bool OnReleaseServices()
        {
            return base.OnReleaseServices();
        }

        protected override bool OnStart()
        {
            return base.OnStart();
        }

        protected override bool OnStop()
        {
            return base.OnStop();
        }

        /// <summary>
        /// Exposes the sensor values as the component's children, in sorted key order.
        /// </summary>
        protected override IEnumerable GetChildren()
        {
            return sensorValueDictionarySorted.Values;
        }

        /// <summary>
        /// Forwards a data datagram to the sensor value stored under sensorValueKey, but only when
        /// that value's channel equals the datagram's channel; an unknown key or a different
        /// channel is dropped with no log entry.
        /// </summary>
        public void UpdateSensor(string sensorValueKey, object[] sensorDatagram)
        {
            SensorValueBase sensorValue = null;

            if (sensorValueDictionarySorted.TryGetValue(sensorValueKey, out sensorValue) &&
                sensorValue.channel == Convert.ToInt32(sensorDatagram[(int)DataTelegram.Channel]))
            {
                if (sensorValue != null)
                {
                    if (sensorValue.channel.Value == Convert.ToInt32(sensorDatagram[(int)DataTelegram.Channel]))
                    {
                        sensorValue.UpdateSensorValue(sensorDatagram);
                        // Spins until the file-time clock moves past the value read here, so the
                        // stamp written below is later than the time at entry and two quick
                        // updates do not share a stamp as long as the system clock does not step
                        // back.
                        long v = DateTime.Now.ToFileTime();

                        do
                        {
                        }
                        while (v == DateTime.Now.ToFileTime());

                        sensorValue.sampleValueTime = (ulong)DateTime.Now.ToFileTime();

                        // Every successful update of any value retries the derived calculation,
                        // which itself checks whether both sources have new data.
                        if (derivedSensorValueList.Count > 0)
                        {
                            ProcessDerivedSensorValue();
                        }
                    }
                    else
                    {
                        MsgLog.LogDebugMessage("FishingGearManager/Sensor: UpdateSensor Failed caused by wrong channel number");
                    }
                }
                else
                {
                    MsgLog.LogDebugMessage("FishingGearManager/Sensor: UpdateSensor Failed");
                }
            }
        }

        /// <summary>
        /// Resolves the source values once, then recalculates the derived values only when both
        /// sources have been stamped at least once and both history counters differ from the ones
        /// stored at the last calculation; a change on just one source waits for the other.
        /// </summary>
        private void ProcessDerivedSensorValue()
        {
            if (firstUpdate)
            {
                setConnectionSensorValues4DerivedValues();                
            }

            if (firstSensorValue != null && secondSensorValue!= null)
            {
                if (firstSensorValue.sampleValueTime > 0 && secondSensorValue.sampleValueTime > 0 &&
                    firstSensorPreviousHistoryInfoCounter != firstSensorValue.infoHistoryCounter.Value &&
                    secondSensorPreviousHistoryInfoCounter != secondSensorValue.infoHistoryCounter.Value)
                {
                    UpdateDerivedSensorValue();
                    firstSensorPreviousHistoryInfoCounter = firstSensorValue.infoHistoryCounter.Value;
                    secondSensorPreviousHistoryInfoCounter = secondSensorValue.infoHistoryCounter.Value;
                }

                // Only reached once both sources exist, so the connection lookup above stops
                // running after that.
                firstUpdate = false;
            }
        }

        /// <summary>
        /// Chooses the two source values from connectionSensorValueIDs: one ID keeps the local
        /// first value and resolves the second from that ID, unless it is "M1", while two IDs
        /// resolve both values from other sensors. A null field, or three or more IDs, leaves the
        /// sources as they are.
        /// </summary>
        private void setConnectionSensorValues4DerivedValues()
        {
            if (connectionSensorValueIDs != null)
            {
                string[] connectionSensorValueIDArray = connectionSensorValueIDs.Split(',');

                if (connectionSensorValueIDArray.Length == 1) //S3 to *TS case
                {
                    if(firstSensorValue!= null)
                    {
                        // When the local first value's type does not start with "S" it is copied
                        // into the second slot; with an "S" type the copy only happens if a second
                        // value already exists.
                        if(!firstSensorValue.sensorType.Value.StartsWith("S"))
                        {
                            secondSensorValue = firstSensorValue;
                        }
                        else
                        {
                            if(secondSensorValue!= null)
                            {
                                secondSensorValue = firstSensorValue;
                            }
                        }
                    }

                    if ((connectionSensorValueIDArray[0] != "M1")) //M1 to *H1 case is internal
                    {
                        // Replaces any second value set above, and may set it to null when the ID
                        // does not match.
                        secondSensorValue = getConnectedSensorValue(connectionSensorValueIDArray[0]);
                    }                    
                }

                if (connectionSensorValueIDArray.Length == 2) // X2A TO ( - ), X2B TO ( - ) case
                {
                    firstSensorValue = getConnectedSensorValue(connectionSensorValueIDArray[0]);
                    secondSensorValue = getConnectedSensorValue(connectionSensorValueIDArray[1]);                    
                }
            }
        }

        /// <summary>
        /// Asks the gear manager for the sensor that owns the ID, then builds a key from that
        /// sensor's two-digit number, each value's measurement number and its type, and returns the
        /// first value whose key equals the ID. The result is null when no sensor is returned or no
        /// key matches.
        /// </summary>
        private SensorValueBase getConnectedSensorValue(String connectionSensorValueID)
        {
            Sensor connectedSensor = iFishingGearMgr.getConnectionSensor(connectionSensorValueID);
            SensorValueBase returnSensorValue = null;

            if (connectedSensor != null)
            {
                foreach (var item in connectedSensor.sensorValueDictionarySorted.Values)
                {
                    String sensorValueKey = connectedSensor.sensorNumber.Value.ToString("D02") + item.measurementNo.ToString() + "_" + item.sensorType;

                    if (sensorValueKey == connectionSensorValueID)
                    {
                        returnSensorValue = item;
                        break;
                    }
                }
            }
            return returnSensorValue;
        }

        /// <summary>
        /// Writes every derived value for the derived types listed; any other type, including the
        /// "None" set in CreateSensorValue, leaves them untouched. Each derived value takes the
        /// first source's sample time, and its value is only computed when the resulting quality
        /// equals the library maximum, otherwise it is set to 0.
        /// </summary>
        private void UpdateDerivedSensorValue()
        {
            if (derivedSensorValueType.Value == "*TS" || derivedSensorValueType.Value == "*G1" || derivedSensorValueType.Value == "*G2" || derivedSensorValueType.Value == "*W1" || derivedSensorValueType.Value == "*V1" || derivedSensorValueType.Value == "*H1" || derivedSensorValueType.Value.StartsWith("*HD"))
            {
                foreach (SensorValueBase derivedSensorValue in derivedSensorValueList)
                {
                    derivedSensorValue.sampleTime = firstSensorValue.sampleTime;
                    derivedSensorValue.SetFileTime(derivedSensorValue.sampleTime);

                    int derivativeQuality;
                    double otherVal = 0;

                    // *H1 uses only the first source: with full quality a first value of 10.0 and
                    // manualInputRangeValue 2.5 give 12.5.
                    if (derivedSensorValueType.Value == "*H1")
                    {
                        derivativeQuality = (int)firstSensorValue.quality;
                        derivedSensorValue.SetValue(derivedSensorValue.quality, derivativeQuality, derivedSensorValue.historyQualities, derivedSensorValue.sampleTime);
                        if (derivativeQuality == iLibraryData.quality.maximumValue)
                        {
                            otherVal = firstSensorValue.sensorValue + manualInputRangeValue;
                        }
                        derivedSensorValue.SetValue(derivedSensorValue.sensorValue, otherVal, derivedSensorValue.historyValues, derivedSensorValue.sampleTime);
                    }
                    else
                    {
                        // The derived quality is the lower of the two source qualities, so one
                        // poor source lowers the result.
                        derivativeQuality = ((int)firstSensorValue.quality < (int)secondSensorValue.quality) ? ((int)firstSensorValue.quality) : ((int)secondSensorValue.quality);
                        derivedSensorValue.SetValue(derivedSensorValue.quality, derivativeQuality, derivedSensorValue.historyQualities, derivedSensorValue.sampleTime);
                        if (derivativeQuality == iLibraryData.quality.maximumValue)
                        {
                            int i = 0;
                            // Takes the first non-null formula entry of the library sensor type.
                            while (iLibraryData.librarySensorDictionary[librarySensorTypesKey].Formula[i] == null) { i++; }   
                            string derivedFormula = iLibraryData.librarySensorDictionary[librarySensorTypesKey].Formula[i];

							// "-" is checked first, so a formula holding both signs subtracts; for
							// example 12.5 and 4.0 give 8.5, or 16.5 with "+". An unknown operator
							// leaves the value at 0.
							if (derivedFormula.Contains("-"))
                            {
                                otherVal = firstSensorValue.sensorValue - secondSensorValue.sensorValue;
                            }
                            else if (derivedFormula.Contains("+"))
                            {
                                otherVal = firstSensorValue.sensorValue + secondSensorValue.sensorValue;
                            }
                            else
                            {
								MsgLog.LogDebugMessage("FishingGearManager/Sensor: Unknown formula operator");
                            }                            
                        }
                        derivedSensorValue.SetValue(derivedSensorValue.sensorValue, otherVal, derivedSensorValue.historyValues, derivedSensorValue.sampleTime);
                    }
                }
            }
        }

        /// <summary>
        /// Creates the sensor value for library index sensorValueIndex under a key made of the
        /// two-digit sensor number, the measurement number, "_" and the type; sensor 5, measurement
        /// 2, type "T1" gives "052_T1". SortedDictionary.Add throws on a key that is already
        /// present.
        /// </summary>
        private void CreateSensorValue(int sensorValueIndex, int channel, double offset, String installationSide)
        {
            SensorValueBase newSensorValue = null;
            String sensorValueKey = sensorNumber.Value.ToString("D2") + iLibraryData.librarySensorDictionary[librarySensorTypesKey].MeasurementNumber[sensorValueIndex].ToString() + "_" + iLibraryData.librarySensorDictionary[librarySensorTypesKey].SensorTypes[sensorValueIndex];
            if (iLibraryData.librarySensorDictionary[librarySensorTypesKey].SensorGroupType[sensorValueIndex] != null)
            {
                if (iLibraryData.librarySensorDictionary[librarySensorTypesKey].SensorGroupType[sensorValueIndex] == EKText.AnalogString)
                {
                    sensorValueDictionarySorted.Add(
                        sensorValueKey,
                        newSensorValue = new AnalogSensorValue(
                            new AnalogSimulatorValue(SensorKey, iFishingGearMgr, sensorValueIndex), iFishingGearMgr, sensorValueKey, iLibraryData, librarySensorTypesKey, sensorValueIndex, alarmSettings, channel, offset, installationSide));
                    if (newSensorValue != null)
                    {
                        // The new value acquires its services from the same integrator as this
                        // sensor.
                        newSensorValue.AcquireServices(Integrator);
						//If it is a derived sensor type (1st char = *) then store derived sensor values in a list for ease of access where suitable (derived sensors range from 1 to 5 sensor values), make the first+second sensor value
                        if (iLibraryData.librarySensorDictionary[librarySensorTypesKey].SensorTypes[sensorValueIndex].StartsWith("*"))
                        {
                            // With no connection IDs and a library whose first type starts with
                            // "S", only a *TS value is kept as derived; any other derived type
                            // sets derivedSensorValueType to "None", so UpdateDerivedSensorValue
                            // skips all derived values.
                            if(connectionSensorValueIDs == null && iLibraryData.librarySensorDictionary[librarySensorTypesKey].SensorTypes[0].StartsWith("S")) //Derived from a derived sensorvalue no support
                            {
                                if(iLibraryData.librarySensorDictionary[librarySensorTypesKey].SensorTypes[sensorValueIndex].StartsWith("*TS")) //*TS is derived from a starbord or port sensor, but other derivative s.v dont know this yet
                                {
                                    derivedSensorValueList.Add(newSensorValue);
                                }
                                else
                                {
                                    derivedSensorValueType.Value = "None";
                                }
                            }
                            else
                            {
                                derivedSensorValueList.Add(newSensorValue);
                            }                            
                        }
                        else if (firstSensorValue == null || secondSensorValue == null)
                        {
                            if(firstSensorValue == null)
                            {
                                firstSensorValue = newSensorValue;
                            }
                            else if(secondSensorValue == null)
                            {
                                secondSensorValue = newSensorValue;
                            }
                        }
                    }
                }
                else if (iLibraryData.librarySensorDictionary[librarySensorTypesKey].SensorGroupType[sensorValueIndex] == EKText.DigitalString)
                {
                    // Digital values are stored and started like analog ones but never take part
                    // in derived calculations.
                    sensorValueDictionarySorted.Add(sensorValueKey, newSensorValue = new DigitalSensorValue(new DigitalSimulatorValue(SensorKey, iFishingGearMgr, sensorValueIndex), iFishingGearMgr, sensorValueKey, iLibraryData, librarySensorTypesKey, sensorValueIndex, alarmSettings, channel, offset, installationSide));
                    if (newSensorValue != null)
                    {
                        newSensorValue.AcquireServices(Integrator);
                    }
                }
                else
                {
					MsgLog.LogDebugMessage("FishingGearManager/Sensor: Unknown Sensor Group");
                }
            }

            // A null group type, or one that is neither analog nor digital, leaves newSensorValue
            // null, so the value is logged as failed and its key is not listed.
            if (newSensorValue != null)
            {
                if(connectionSensorValueIDs != null)
                {
                    // Mirrors the connection IDs into the parameter, so it only shows them once a
                    // value has been created.
                    ConnectionSensorValueIDs.Value = connectionSensorValueIDs;
                }
                // The key list parameter follows creation order, while the dictionary keeps sorted
                // key order.
                sensorValueList.Add(sensorValueKey);
            }                
            else
            {
				MsgLog.LogDebugMessage("FishingGearManager/Sensor: Sensor Value create failed");
            }
        }

        /// <summary>
        /// Walks the library types of this sensor by index and creates a value for each non-null
        /// entry; derived types get channel 0 and offset 0, while the others read channel and
        /// offset at that index from the datagram.
        /// </summary>
        public void CreateSensorValues(object[] sensorDatagram, String installationSide)
        {
            int j = 0;

            j = 0;
            while (j < iLibraryData.librarySensorDictionary[librarySensorTypesKey].SensorTypes.Length) //Loop that goes through the whole sensor structure
            {
                if (iLibraryData.librarySensorDictionary[librarySensorTypesKey].SensorTypes[j] != null)
                {
                    int channel = 0;
                    double offset = 0;

                    if (!iLibraryData.librarySensorDictionary[librarySensorTypesKey].SensorTypes[j].StartsWith("*")) //not a derived sensor
                    {
                        // The datagram length tells which telegram layout is in use, either the
                        // plain definition telegram or the receiver form, and fixes where the
                        // channel and offset fields start.
                        if (sensorDatagram.Length == (int)DefinitionTelegram.NoOfMessages && sensorDatagram[(int)DefinitionTelegram.Measurement1Channel + j] != null && sensorDatagram[(int)DefinitionTelegram.Measurement1Offset + j] != null)
                        {
                            channel = Convert.ToInt32(sensorDatagram[(int)DefinitionTelegram.Measurement1Channel + j].ToString());
                            offset = Convert.ToDouble(sensorDatagram[(int)DefinitionTelegram.Measurement1Offset + j].ToString());
                        }
                        else if (sensorDatagram.Length == (int)DefinitionTelegramPiReceiver.NoOfMessages && sensorDatagram[(int)DefinitionTelegramPiReceiver.Measurement1Channel + j] != null && sensorDatagram[(int)DefinitionTelegramPiReceiver.Measurement1Offset + j] != null)
                        {
                            channel = Convert.ToInt32(sensorDatagram[(int)DefinitionTelegramPiReceiver.Measurement1Channel + j].ToString());
                            offset = Convert.ToDouble(sensorDatagram[(int)DefinitionTelegramPiReceiver.Measurement1Offset + j].ToString());
                        }
                        else
                        {
                            // A datagram of neither length, or a missing channel or offset, ends
                            // the whole loop: values made at earlier indices stay and later
                            // indices are not created.
                            return;
                        }
                    }
                    CreateSensorValue(j, channel, offset, installationSide);
                }

                j++;
            }
        }

        /// <summary>
        /// Tracks liveness from parameter changes: sensorAlive set to 0 marks the sensor dead, and
        /// sensorNumber set to 0 marks it alive again; other values of these two change nothing,
        /// and any other parameter is only logged. Both casts expect a boxed int.
        /// </summary>
        private void ParameterChangeEvent(object sender, ParameterChangedEventArgs args)
        {
            if (args.Name == sensorAlive.Name)
            {
                if ((int)args.Value == 0)
                {
                    SensorAlive = 0;
                }
            }
            else if (args.Name == sensorNumber.Name)
            {
                if ((int)args.Value == 0)
                {
                    SensorAlive = 1;
                }
            }
            else
            {
				MsgLog.LogDebugMessage("ParameterChangeEvent argument not found");
            }
        }

        /// <summary>
        /// Releases services and parameters of every sensor value, then the sensor's own
        /// parameters, and drops the derived list and both sources; the dictionary itself keeps its
        /// entries.
        /// </summary>
        public void ReleaseAllParameters() //paramchangeevent not released
        {
            foreach (SensorValueBase sensorValue in sensorValueDictionarySorted.Values) //Release all parameters in added sensorvalues
            {
                sensorValue.ReleaseServices();
                sensorValue.CleanupParameters();
            }
            derivedSensorValueList = null;
            CleanupParameters();
            firstSensorValue = null;
            secondSensorValue = null;
        }

        /// <summary>
        /// Builds the definition sentence: the header with the sensor number and data update rate,
        /// then three blocks of fields holding types, channels and offsets. Each block writes one
        /// field per value in sorted key order, with derived values left empty, then pads with
        /// empty fields; if there are more values than MaxSensors the padding loops simply do not
        /// run. The sentence ends with "*" and no checksum is added here.
        /// </summary>
        public String CalculateNewDefinitionNMEA()
        {
            String definitionF1;
            definitionF1 = "$PSIMP,F1,";
            definitionF1 += sensorNumber.Value;
            definitionF1 += "," + dataUpdateRate.Value + ",";

            foreach (SensorValueBase sensorValue in sensorValueDictionarySorted.Values)
            {
                if (!sensorValue.sensorType.Value.StartsWith("*"))
                {
                    // Types longer than two characters are cut to their first two, so "T1X" is
                    // sent as "T1".
                    if (sensorValue.sensorType.Value.Length > 2)
                    {
                        definitionF1 += sensorValue.sensorType.Value.Remove(2, sensorValue.sensorType.Value.Length - 2) + ",";
                    }
                    else
                    {
                        definitionF1 += sensorValue.sensorType.Value + ",";
                    }
                }
                else //A derived sensorValue
                {
                    definitionF1 += ",";
                }
            }            

            for (int i = 0; i < iLibraryData.iSensorLibraryCommon.MaxSensors - sensorValueDictionarySorted.Count; i++)
            {
                definitionF1 += ",";
            }

            foreach (SensorValueBase sensorValue in sensorValueDictionarySorted.Values)
            {
                if (!sensorValue.sensorType.Value.StartsWith("*"))
                {
                    definitionF1 += sensorValue.channel.Value.ToString() + ",";
                }
                else //A derived sensorValue
                {
                    definitionF1 += ",";
                }
            }            

            for (int i = 0; i < iLibraryData.iSensorLibraryCommon.MaxSensors - sensorValueDictionarySorted.Count; i++)
            {
                definitionF1 += ",";
            }

            foreach (SensorValueBase sensorValue in sensorValueDictionarySorted.Values)
            {
                if (!sensorValue.sensorType.Value.StartsWith("*"))
                {
                    // One decimal place, with a comma decimal separator turned into a dot so the
                    // result does not depend on the culture.
                    definitionF1 += sensorValue.offset.Value.ToString("F1").Replace(@",", @".") + ",";
                }
                else //A derived sensorValue
                {
                    definitionF1 += ",";
                }
            }

            //-1 because not using last index of array
            for (int i = 0; i < iLibraryData.iSensorLibraryCommon.MaxSensors - 1 - sensorValueDictionarySorted.Count; i++)
            {
                definitionF1 += ",";
            }

            definitionF1 += "*";
            return definitionF1;
        }
    }
}
