/*
 * Represents one on/off measurement of a sensor, set up from library data chosen by a sensor type
 * key and index. Construction stores the inputs, loads library data, and registers the base
 * parameters followed by a state time in minutes and an empty unit. Unless the sensor type starts
 * with N, each datagram is first checked for an alarm-worthy change between the stored previous
 * state and the new one. It is then passed to the base class, after which element 8 of the
 * datagram is stored into stateTime. Which alarm is logged depends on the change direction, the
 * sensor type prefix and the fishing gear type reported by iFishingGearMgr.
 */
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using System;

namespace Lornevia.EquipmentManagement
{
    public class DigitalSensorValue : SensorValueBase
    {
        private ILibraryData iLibraryData;
        private int sensorValueIndex;
        private string sensorTypesKey;
        private IFishingGearMgr iFishingGearMgr;
        /// <summary>
        /// Null disables alarm checking; SetAlarmNew replaces it for later datagrams.
        /// </summary>
        private AlarmSettings alarmSettings;
        private string name;

        private IntParameter stateTime = new IntParameter();
        public StringParameter unit = new StringParameter();

        public DigitalSensorValue(IValueSimulator iValueSimulator, IFishingGearMgr iFishingGearMgr, string name, ILibraryData iLibraryData, string sensorTypesKey, int index, AlarmSettings alarmSettings, int channel,
                                 double offset, string installationSide)
        {
            this.iFishingGearMgr = iFishingGearMgr;
            // These fields must be assigned before Initialize runs, because Initialize reads
            // sensorTypesKey and iLibraryData from the fields rather than from its parameters.
            this.iLibraryData = iLibraryData;
            this.sensorTypesKey = sensorTypesKey;
            sensorValueIndex = index;
            this.alarmSettings = alarmSettings;
            this.name = name;
            setLibraryData(iLibraryData, index);
            Initialize(iValueSimulator, name, index, iLibraryData.librarySensorDictionary[sensorTypesKey], channel, offset, installationSide);
        }

        private void Initialize(IValueSimulator iValueSimulator, string name, int index, ISensorLibraryData iSensorLibraryData, int channel, double offset, string installationSide)
        {
            IntializeParametersBase(iValueSimulator, name, channel, offset, sensorTypesKey, index, iLibraryData, installationSide);
            IntializeParameters(name, sensorTypesKey, index, iLibraryData);
        }

        ~DigitalSensorValue()
        {
        }

        /// <summary>
        /// Lifecycle overrides forward to the base implementation and return its result unchanged.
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

        private void IntializeParameters(string name, string sensorTypesKey, int index, ILibraryData iLibraryData)
        {
            var sensorValueName = iLibraryData.librarySensorDictionary[sensorTypesKey].SensorValueName[index];

            Add(stateTime.Initialize(EKText.StateTimeString, sensorValueName + " " + "State Time in minutes",
                iLibraryData.stateTimeMinutes.initialValue, iLibraryData.stateTimeMinutes.minimumValue, iLibraryData.stateTimeMinutes.maximumValue, iLibraryData.stateTimeMinutes.defaultValue));
            // The unit starts as an empty string rather than a value taken from the library.
            Add(unit.Initialize(EKText.UnitString, sensorValueName + " Unit", ""));
        }

        public override void SetSensorValueNew(Object[] sensorDatagram)
        {
            // Sensor types starting with N are ignored completely: there is no alarm check, no
            // base update and no state time store.
            if(!sensorType.Value.StartsWith("N"))
            {
                if(alarmSettings != null)
                {
                    // AlarmProcess treats sensorValue and quality as the previous sample, so it
                    // has to run before SetSensorValueNewBase takes in this datagram.
                    AlarmProcess(sensorDatagram);
                }
                SetSensorValueNewBase(sensorDatagram);
                // Element 8 of the datagram feeds stateTime, and no history queue is kept for it.
                SetValue(stateTime, sensorDatagram[8], (IntQueueParameter)null, sampleTime);
            }
        }

        public override void SetAlarmNew(AlarmSettings alarmSettings)
        {
            this.alarmSettings = alarmSettings;
        }

        private void AlarmProcess(Object[] sensorDatagram)
        {
            // -1 marks an unknown state; only 0 and 1 count as valid, so any other reading
            // suppresses alarms.
            int oldValue = -1; // Unknown
            int newValue = -1; // Unknown
            // The previous value counts only when history holds at least one sample and the stored
            // quality was 22, so the very first datagram never raises an alarm.
            if(0 < historyValues.Length)
            {
                if(22 == quality.Value)
                {
                    oldValue = (int)sensorValue.Value;
                }
            }
            // The new value is read from the datagram only when its quality field is 22.
            if(22 == Convert.ToInt32(sensorDatagram[(int)DataTelegram.Quality]))
            {
                newValue = Convert.ToInt32(sensorDatagram[(int)DataTelegram.SensorValue]);
            }
            // An alarm is considered only when both the old and new states are valid 0 or 1
            // readings.
            if(0 == newValue || 1 == newValue)
            {
                if(0 == oldValue || 1 == oldValue)
                {
                    var fishingGearType = iFishingGearMgr.FishingGearType;
                    // Play Alarm Audio?
                    bool audio = alarmSettings.AlarmAudio[sensorValueIndex] == 1 ? true : false;
                    // Log Operational Alarm?
                    bool message = alarmSettings.AlarmMessage[sensorValueIndex] == 1 ? true : false;
                    // A change from 1 to 0 alarms only for a type starting with B on Pelagic gear,
                    // logging AKE01; any other type or gear logs nothing.
                    if(1 == oldValue && 0 == newValue)
                    {
                        if(sensorType.Value.StartsWith("B") && fishingGearType == "Pelagic")
                        {
                            MsgLog.LogOperationalAlarmMessageByID(
                                "AKE01",
                                "",
                                (sensorValueName.Value + "( " + name + " )"),
                                message,
                                audio);
                        }
                    }
                    else if(0 == oldValue && 1 == newValue)
                    {
                        // On a change from 0 to 1, B types alarm with AKE05 only on Bottom gear, C
                        // types always log AKE03, and any other prefix writes a debug message.
                        // Unchanged states, such as 1 to 1, fall through both branches and log
                        // nothing.
                        if(sensorType.Value.StartsWith("B"))
                        {
                            if(fishingGearType == "Bottom")
                            {
                                MsgLog.LogOperationalAlarmMessageByID(
                                    "AKE05",
                                    "",
                                    (sensorValueName.Value + "( " + name + " )"),
                                    message,
                                    audio);
                            }
                        }
                        else if(sensorType.Value.StartsWith("C"))
                        {
                            MsgLog.LogOperationalAlarmMessageByID(
                                "AKE03",
                                "",
                                (sensorValueName.Value + "( " + name + " )"),
                                message,
                                audio);
                        }
                        else
                        {
                            MsgLog.LogDebugMessage("Unknown Digital Sensor");
                        }
                    }
                }
            }
        }
    }
}
