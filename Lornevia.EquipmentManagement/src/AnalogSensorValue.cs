/*
 * Represents one analog measurement of a sensor, built from library data picked by a sensor type
 * key and a value index. The constructor stores its inputs and loads library data. It then
 * registers the base parameters, followed by a rate value, a queue of rate history, a maximum
 * range and a unit. Each incoming datagram is checked against this index's alarm limits, then
 * handed to the base class, and its rate field is stored into rateValue with the history queue and
 * sampleTime. SetAlarmNew swaps the limits used by later datagrams.
 */
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using System;

namespace Lornevia.EquipmentManagement
{
    public class AnalogSensorValue : SensorValueBase
    {
        private ILibraryData iLibraryData;
        /// <summary>
        /// Position of this value within the sensor type's per-value lists in the library data and
        /// within the per-value arrays of AlarmSettings.
        /// </summary>
        private int sensorValueIndex;
        private string sensorTypesKey;
        private IFishingGearMgr iFishingGearMgr;
        /// <summary>
        /// When null, no alarm checking takes place; SetAlarmNew can set or replace it at any time.
        /// </summary>
        private AlarmSettings alarmSettings;
        private string name;

        private DoubleParameter rateValue = new DoubleParameter();
        /// <summary>
        /// Starts empty and is passed to SetValue together with rateValue on every datagram.
        /// </summary>
        private DoubleQueueParameter historyRateValues = new DoubleQueueParameter();
        public DoubleParameter maximumRange = new DoubleParameter();
        public StringParameter unit = new StringParameter();

        public AnalogSensorValue(IValueSimulator iValueSimulator, IFishingGearMgr iFishingGearMgr, string name, ILibraryData iLibraryData, string sensorTypesKey, int index, AlarmSettings alarmSettings, int channel, 
                                 double offset, string installationSide)
        {
            this.iFishingGearMgr = iFishingGearMgr;
            this.iLibraryData = iLibraryData;
            this.sensorValueIndex = index;
            this.sensorTypesKey = sensorTypesKey;
            this.alarmSettings = alarmSettings;
            this.name = name;
            // Runs after the fields are assigned and before Initialize, so library data is set
            // before any parameter is registered.
            setLibraryData(iLibraryData, index);
            Initialize(iValueSimulator, name, sensorTypesKey, index, iLibraryData, channel, offset, installationSide);
        }

        private void Initialize(IValueSimulator iValueSimulator, string name, string sensorTypesKey, int index, ILibraryData iLibraryData, int channel, double offset, string installationSide)
        {
            // Base parameters are registered first and the analog-specific ones second, which
            // fixes their order of registration.
            IntializeParametersBase(iValueSimulator, name, channel, offset, sensorTypesKey, index, iLibraryData, installationSide);
            IntializeParameters(name, sensorTypesKey, index, iLibraryData);
        }

        ~AnalogSensorValue()
        {
        }

        /// <summary>
        /// Each lifecycle override only forwards to the base implementation and returns its result.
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

        private void SetUnit(object unit)
        {
            if(unit == null)
            {
                return;
            }
            var unitText = unit.ToString();
            var lowerUnitText = unitText.ToLower();
            if(lowerUnitText.StartsWith("") || lowerUnitText.StartsWith(" ") 
                    || lowerUnitText.StartsWith("m") || lowerUnitText.StartsWith("c"))
            {
                this.unit.Value = unitText;
            }
            else
            {
                MsgLog.LogDebugMessage("Unknown UnitType");
            }
        }

        private void IntializeParameters(string name, string sensorTypesKey, int index, ILibraryData iLibraryData)
        {
            // All lookups use the same type key and index; the sensor value name prefixes each
            // parameter's display text, so a name of Flow gives Flow Rate Value and Flow Maximum
            // Range.
            var sensorValueName = iLibraryData.librarySensorDictionary[sensorTypesKey].SensorValueName[index];
            var maximumRangeValue = Convert.ToDouble(iLibraryData.librarySensorDictionary[sensorTypesKey].MaxRange[index]);
            var measurementUnit = (iLibraryData.librarySensorDictionary[sensorTypesKey].MeasurementUnit[index]);

            Add(rateValue.Initialize(EKText.RateValueString, (sensorValueName + " " + "Rate Value"), iLibraryData.rateValue.initialValue,
                iLibraryData.rateValue.minimumValue, iLibraryData.rateValue.maximumValue, iLibraryData.rateValue.defaultValue));
            // The history starts as an empty array, so it holds no samples until the first
            // datagram is applied.
            Add(historyRateValues.Initialize(EKText.HistoryRateValuesString, (sensorValueName + " " + "List Rate Values"), new double[0]));
            Add(maximumRange.Initialize(EKText.MaximumRangeString, (sensorValueName + " Maximum Range"), maximumRangeValue));
            Add(unit.Initialize(EKText.UnitString, (sensorValueName + " Unit"), measurementUnit));
        }

        public override void SetSensorValueNew(Object[] sensorDatagram)
        {
            // Alarm checking is skipped while no settings are present, and it runs ahead of the
            // base update and the rate value store.
            if(alarmSettings != null)
            {
                AlarmProcess(sensorDatagram);
            }
            SetSensorValueNewBase(sensorDatagram);
            // The rate field of the datagram goes into rateValue, with historyRateValues and the
            // base sampleTime passed along.
            SetValue(rateValue, sensorDatagram[(int)DataTelegram.RateValue], historyRateValues, sampleTime);
        }

        public override void SetAlarmNew(AlarmSettings alarmSettings)
        {
            this.alarmSettings = alarmSettings;
        }

        private void AlarmProcess(Object[] sensorDatagram)
        {
            double alarmHi = alarmSettings.AlarmLimitHi[sensorValueIndex];
            double alarmLo = alarmSettings.AlarmLimitLo[sensorValueIndex];
            // Equal high and low limits switch the alarm off for this value, for example when both
            // are set to 0.
            if(alarmHi != alarmLo)
            {
                double analogValue = Convert.ToDouble(sensorDatagram[(int)DataTelegram.SensorValue]);
                int sensorQuality = Convert.ToInt32(sensorDatagram[(int)DataTelegram.Quality]);
                // Only a datagram whose quality field equals 22 is tested against the limits; any
                // other quality raises no alarm.
                if(22 == sensorQuality)
                {
                    // Limits are exclusive: with hi 10 and lo 2, a value of 10.5 or 1.9 raises the
                    // alarm, while exactly 10 or 2 does not.
                    if(alarmHi < analogValue || analogValue < alarmLo)
                    {
                        // Play Alarm Audio?
                        bool audio = alarmSettings.AlarmAudio[sensorValueIndex] == 1 ? true : false;
                        // Log Operational Alarm?
                        bool message = alarmSettings.AlarmMessage[sensorValueIndex] == 1 ? true : false;
                        // The text joins the sensor value name, this sensor's name in parentheses
                        // and the value to one decimal, such as Flow( S1 ) = 10.5; settings equal
                        // to 1 turn on message logging and audio.
                        MsgLog.LogOperationalAlarmMessageByID(
                            "AKE07",
                            "",
                                (sensorValueName.Value + "( " + name + " ) = " + analogValue.ToString("F1")),
                            message,
                            audio);
                    }
                }
            }
        }
    }
}
