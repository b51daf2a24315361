using System;
using System.Globalization;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;

namespace Lornevia.EquipmentManagement
{
    /// <summary>
    /// One measured value of a fishing-gear sensor (a child component of its Sensor, named by its
    /// key, e.g. "031_S3"): the value, its quality and the receiver's signal figures of the last
    /// data telegram, with the histories of value, quality and sample time. The histories keep
    /// at most the library's MaxQueueSize entries (no limit when it is 0).
    /// </summary>
    public abstract class SensorValueBase : ParameterProviderComponent
    {
        public StringParameter sensorType = new StringParameter();
        public StringParameter sensorValueName = new StringParameter();
        public StringParameter installationSide = new StringParameter();
        public IntParameter measurementNo = new IntParameter();
        public IntParameter channel = new IntParameter();
        public DoubleParameter offset = new DoubleParameter();
        public DoubleParameter sensorValue = new DoubleParameter();
        public DoubleQueueParameter historyValues = new DoubleQueueParameter();
        public IntParameter quality = new IntParameter();
        public IntQueueParameter historyQualities = new IntQueueParameter();
        public IntParameter interference = new IntParameter();
        public DoubleParameter signalLevel = new DoubleParameter();
        public DoubleParameter noiseLevel = new DoubleParameter();
        public IntParameter gain = new IntParameter();
        public IntParameter cable = new IntParameter();
        public IntParameter error = new IntParameter();
        public LongLongQueueParameter historyFileTimes = new LongLongQueueParameter();

        /// <summary>
        /// Counts the data telegrams taken; a derived value is computed again only when the
        /// counters of both its inputs have moved.
        /// </summary>
        public IntParameter infoHistoryCounter = new IntParameter();

        /// <summary> Time (file time) of the telegram being taken </summary>
        public ulong sampleTime;

        /// <summary> Time (file time) the last telegram was taken; 0 before the first </summary>
        public ulong sampleValueTime;

        private IValueSimulator valueSimulator;
        private ILibraryData libraryData;

        /// <summary>
        /// Takes a data telegram (DataTelegram layout) with the value's own measures.
        /// </summary>
        public abstract void SetSensorValueNew(object[] sensorDatagram);

        /// <summary>
        /// Replaces the alarm limits; null turns the alarm checks off.
        /// </summary>
        public abstract void SetAlarmNew(AlarmSettings alarmSettings);

        /// <summary>
        /// The simulator that stands in for the receiver when the gear is simulated.
        /// </summary>
        public IValueSimulator ValueSimulator
        {
            get { return valueSimulator; }
        }

        protected void setLibraryData(ILibraryData iLibraryData, int index)
        {
            libraryData = iLibraryData;
        }

        /// <summary>
        /// Publishes the parameters every sensor value has, named by the library entry of the
        /// sensor (sensorTypesKey) at index.
        /// </summary>
        protected void IntializeParametersBase(IValueSimulator iValueSimulator, string name, int channel, double offset, string sensorTypesKey, int index, ILibraryData iLibraryData, string installationSide)
        {
            valueSimulator = iValueSimulator;
            libraryData = iLibraryData;
            ComponentName = name;
            ComponentDescription = "Sensor value";

            ISensorLibraryData sensorData = iLibraryData.librarySensorDictionary[sensorTypesKey];
            string valueName = sensorData.SensorValueName[index];
            Add(sensorType.Initialize(EKText.SensorTypeString, valueName + " Sensor Type", sensorData.SensorTypes[index]));
            Add(sensorValueName.Initialize(EKText.SensorValueNameString, valueName + " Name", valueName));
            Add(this.installationSide.Initialize(EKText.InstallationSideString, valueName + " Installation Side", installationSide ?? string.Empty));
            Add(measurementNo.Initialize(EKText.MeasurementNoString, valueName + " Measurement Number", sensorData.MeasurementNumber[index]));
            Add(this.channel.Initialize(EKText.ChannelString, valueName + " Channel", channel));
            Add(this.offset.Initialize(EKText.OffsetString, valueName + " Offset", offset));
            Add(sensorValue.Initialize(EKText.SensorValueString, valueName + " Value", iLibraryData.sensorValue.initialValue));
            Add(historyValues.Initialize(EKText.HistoryValuesString, valueName + " List Values", new double[0]));
            Add(quality.Initialize(EKText.QualityString, valueName + " Quality", iLibraryData.quality.initialValue));
            Add(historyQualities.Initialize(EKText.HistoryQualitiesString, valueName + " List Qualities", new int[0]));
            Add(interference.Initialize(EKText.InterferenceString, valueName + " Interference", iLibraryData.interference.initialValue));
            Add(signalLevel.Initialize(EKText.SignalLevelString, valueName + " Signal Level", iLibraryData.signalLevel.initialValue));
            Add(noiseLevel.Initialize(EKText.NoiseLevelString, valueName + " Noise Level", iLibraryData.noiseLevel.initialValue));
            Add(gain.Initialize(EKText.GainValueString, valueName + " Gain", iLibraryData.gain.initialValue));
            Add(cable.Initialize(EKText.CableString, valueName + " Cable", iLibraryData.cable.initialValue));
            Add(error.Initialize(EKText.ErrorString, valueName + " Error", iLibraryData.error.initialValue));
            Add(historyFileTimes.Initialize(EKText.HistoryFileTimeString, valueName + " List File Times", new ulong[0]));
            Add(infoHistoryCounter.Initialize("InfoHistoryCounter", valueName + " History Counter", 0));
        }

        /// <summary>
        /// Takes a data telegram now: the value, its alarms, and the history counter.
        /// </summary>
        public void UpdateSensorValue(object[] sensorDatagram)
        {
            sampleTime = (ulong)DateTime.Now.ToFileTime();
            SetSensorValueNew(sensorDatagram);
            infoHistoryCounter.Set(infoHistoryCounter.Value + 1);
        }

        /// <summary>
        /// The measures every value carries: value and quality (with history), interference,
        /// signal and noise level, gain, cable and error.
        /// </summary>
        protected void SetSensorValueNewBase(object[] sensorDatagram)
        {
            SetFileTime(sampleTime);
            SetValue(sensorValue, sensorDatagram[(int)DataTelegram.SensorValue], historyValues, sampleTime);
            SetValue(quality, sensorDatagram[(int)DataTelegram.Quality], historyQualities, sampleTime);
            SetValue(interference, sensorDatagram[(int)DataTelegram.Interference], (IntQueueParameter)null, sampleTime);
            SetValue(signalLevel, sensorDatagram[(int)DataTelegram.SignalLevel], (DoubleQueueParameter)null, sampleTime);
            SetValue(noiseLevel, sensorDatagram[(int)DataTelegram.NoiseLevel], (DoubleQueueParameter)null, sampleTime);
            SetValue(gain, sensorDatagram[(int)DataTelegram.Gain], (IntQueueParameter)null, sampleTime);
            SetValue(cable, sensorDatagram[(int)DataTelegram.Cable], (IntQueueParameter)null, sampleTime);
            SetValue(error, sensorDatagram[(int)DataTelegram.Error], (IntQueueParameter)null, sampleTime);
        }

        /// <summary>
        /// Sets the parameter at the time and adds the value to its history (if any).
        /// </summary>
        public void SetValue(DoubleParameter parameter, object value, DoubleQueueParameter history, ulong time)
        {
            double newValue = Convert.ToDouble(value, CultureInfo.InvariantCulture);
            parameter.TimedUpdate(newValue, time);
            if (history != null)
            {
                history.Enqueue(newValue);
                while (MaxQueueSize > 0 && history.Count > MaxQueueSize)
                {
                    history.Dequeue();
                }
            }
        }

        /// <summary>
        /// Sets the parameter at the time and adds the value to its history (if any).
        /// </summary>
        public void SetValue(IntParameter parameter, object value, IntQueueParameter history, ulong time)
        {
            int newValue = Convert.ToInt32(value, CultureInfo.InvariantCulture);
            parameter.TimedUpdate(newValue, time);
            if (history != null)
            {
                history.Enqueue(newValue);
                while (MaxQueueSize > 0 && history.Count > MaxQueueSize)
                {
                    history.Dequeue();
                }
            }
        }

        /// <summary>
        /// Adds the sample time to the history of sample times.
        /// </summary>
        public void SetFileTime(ulong time)
        {
            historyFileTimes.Enqueue(time);
            while (MaxQueueSize > 0 && historyFileTimes.Count > MaxQueueSize)
            {
                historyFileTimes.Dequeue();
            }
        }

        private int MaxQueueSize
        {
            get { return libraryData != null && libraryData.iSensorLibraryCommon != null ? libraryData.iSensorLibraryCommon.MaxQueueSize : 0; }
        }
    }
}
