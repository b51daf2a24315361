using System;

namespace Lornevia.EquipmentManagement
{
    /// <summary>
    /// Simulated analog measure: each Tick moves the value one step along a sine between 0 and the
    /// library's maximum range (one period in 60 ticks), at full quality.
    /// </summary>
    public class AnalogSimulatorValue : IValueSimulator
    {
        private const int TicksPerPeriod = 60;

        private readonly string sensorKey;
        private readonly IFishingGearMgr iFishingGearMgr;
        private readonly int sensorValueIndex;
        private int step;
        private double sensorValue;
        private double sensorRate;

        public AnalogSimulatorValue(string sensorKey, IFishingGearMgr iFishingGearMgr, int sensorValueIndex)
        {
            this.sensorKey = sensorKey;
            this.iFishingGearMgr = iFishingGearMgr;
            this.sensorValueIndex = sensorValueIndex;
        }

        public void Tick()
        {
            double maxRange = Convert.ToDouble(LibraryEntry.MaxRange[sensorValueIndex], System.Globalization.CultureInfo.InvariantCulture);
            step = (step + 1) % TicksPerPeriod;
            double newValue = maxRange / 2 * (1 + Math.Sin(2 * Math.PI * step / TicksPerPeriod));
            sensorRate = newValue - sensorValue;
            sensorValue = newValue;
        }

        public double SensorValue
        {
            get { return sensorValue; }
        }

        public double SensorRate
        {
            get { return sensorRate; }
        }

        public int Quality
        {
            get { return iFishingGearMgr.getLibraryDataInterface().quality.maximumValue; }
        }

        public string Unit
        {
            get { return LibraryEntry.MeasurementUnit[sensorValueIndex]; }
        }

        /// <summary>
        /// The library entry of the sensor (the library is keyed by sensor name).
        /// </summary>
        private ISensorLibraryData LibraryEntry
        {
            get
            {
                Sensor sensor = iFishingGearMgr.SensorDictionarySorted[sensorKey];
                return iFishingGearMgr.getLibraryDataInterface().librarySensorDictionary[sensor.sensorName.Value];
            }
        }
    }
}
