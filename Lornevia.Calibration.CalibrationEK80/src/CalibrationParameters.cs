/*
 * Plain fields with no logic. The calibration page fills them as the channel's parameter values
 * and the chosen sphere arrive, then hands the whole object to the report writer and the
 * transducer calibration file handler. Fields the page never sets keep their defaults: null for
 * strings and arrays, zero for numbers.
 */
namespace Lornevia.Calibration.CalibrationEK80
{
    /// <summary>
    /// The settings a calibration ran with: transducer, transceiver, environment, pulse, target
    /// detection and reference sphere, as the report and the transducer calibration file take them.
    /// </summary>
    public class CalibrationParameters
    {
        // Report
        public string FileName;
        public string Description;
        public string ApplicationName;
        public string ApplicationVersion;

        // Transducer
        public string TransducerName;
        public string TransducerSerialNo;
        public int BeamType;
        public int[] FrequencyArray;
        public int FrequencyStart;
        /// <summary>
        /// The page fills each of these five arrays with one element, taken from the channel's
        /// single value. OK or Apply reads element 0 of the beam width and offset arrays, so a
        /// channel that never sent them makes the calibration fail and be logged.
        /// </summary>
        public double[] NominalGainArray;
        public double[] BeamWidthAlongshipArray;
        public double[] BeamWidthAthwartshipArray;
        public double[] BeamOffsetAlongshipArray;
        public double[] BeamOffsetAthwartshipArray;
        public double[] NominalEquivalentBeamAngleArray;
        public double NominalEquivalentBeamAngle;
        public double[] AngleSensitivityAlongshipArray;
        public double[] AngleSensitivityAthwartshipArray;
        public double[] ImpedanceArray;
        public double[] PhaseArray;
        public double SaCorrection;

        // Transceiver
        public string ChannelName;
        public int TransceiverType;
        public string TransceiverSerialNo;
        public string TransceiverSoftwareVersion;
        public double ChannelFrequencyStart;
        public double ChannelFrequencyEnd;
        public string MainOperation;

        // Environment
        public double SoundVelocity;
        public double AbsorptionCoefficient;
        public double Temperature;
        public double Salinity;
        public double Acidity;

        // Pulse
        public int PulseForm;
        public double PulseLength;
        public double TransmitPower;
        public double SampleInterval;

        // Target detection
        public double TsDeviation;
        public double TsDetectionStartRange;
        public double TsDetectionRange;
        public double TsDetectionMinValue;
        public double TsDetectionMinEchoLength;
        public double TsDetectionMaxEchoLength;
        public double TsDetectionMaxCwPhaseDeviation;
        public double TsDetectionMaxSweepPhaseDeviation;
        public double TsDetectionMaxGainCompensation;
        public double TsDetectionMinSpacing;
        public double WbtDistanceBeforeTracePeak;
        public double WbtDistanceAfterTracePeak;

        // Reference sphere: its TS response from StartFrequency to EndFrequency [Hz]
        public string ReferenceTargetSphereName;
        /// <summary>
        /// Copied from the sphere when it is selected from the list, together with the frequencies,
        /// sound speeds, diameter and density below.
        /// </summary>
        public double[] ReferenceTargetSphereValues;
        public double StartFrequency;
        public double EndFrequency;
        public int[] ValidFrequencyBands;
        public double LongitudinalSoundSpeed;
        public double TransversalSoundSpeed;
        public double Diameter;
        public double Density;
    }
}
