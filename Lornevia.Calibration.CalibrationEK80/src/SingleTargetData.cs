using System;
using System.Linq;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.Calibration.CalibrationEK80
{
    /// <summary>
    /// One single-target hit of a calibration: its position in the beam, its TS and, for a
    /// broadband pulse, its TS over the band FrequencyMin to FrequencyMax [Hz]. The WBT calibration
    /// takes it as an ISingleTargetData.
    /// </summary>
    public class SingleTargetData : ISingleTargetData
    {
        public int Number;
        public bool IsSuspended;
        /// <summary> Time of the hit as a file time (100 ns ticks) </summary>
        public ulong RawTime;
        public double Range;
        public double TsComp;
        public double TsUncomp;
        public double Along;
        public double Athwart;
        public double SaValue;
        public bool FrequencyResponseAvailable;
        public double FrequencyMin;
        public double FrequencyMax;
        public double[] CompensatedFrequencyResponse;
        public double[] UncompensatedFrequencyResponse;
        /// <summary> Per frequency: 1 when the hit lies within the maximum beam compensation </summary>
        public int[] WithinMaxBeamCompensation;
    
        ulong ISingleTargetData.RawTime { get { return RawTime; } set { RawTime = value; } }
        string ISingleTargetData.PingTime { get { return DateTime.FromFileTime((long)RawTime).ToString("o"); } }
        int ISingleTargetData.Number { get { return Number; } set { Number = value; } }
        double ISingleTargetData.Range { get { return Range; } set { Range = value; } }
        double ISingleTargetData.TsComp { get { return TsComp; } set { TsComp = value; } }
        double ISingleTargetData.TsUncomp { get { return TsUncomp; } set { TsUncomp = value; } }
        double ISingleTargetData.Along { get { return Along; } set { Along = value; } }
        double ISingleTargetData.Athwart { get { return Athwart; } set { Athwart = value; } }
        double ISingleTargetData.SaValue { get { return SaValue; } set { SaValue = value; } }
        bool ISingleTargetData.IsSuspended { get { return IsSuspended; } set { IsSuspended = value; } }
        bool ISingleTargetData.FrequencyResponseAvailable { get { return FrequencyResponseAvailable; } set { FrequencyResponseAvailable = value; } }
        float ISingleTargetData.FrequencyMin { get { return (float)FrequencyMin; } set { FrequencyMin = value; } }
        float ISingleTargetData.FrequencyMax { get { return (float)FrequencyMax; } set { FrequencyMax = value; } }
        float[] ISingleTargetData.CompensatedFrequencyResponse
        {
            get { return CompensatedFrequencyResponse?.Select(v => (float)v).ToArray(); }
            set { CompensatedFrequencyResponse = value?.Select(v => (double)v).ToArray(); }
        }
        float[] ISingleTargetData.UncompensatedFrequencyResponse
        {
            get { return UncompensatedFrequencyResponse?.Select(v => (float)v).ToArray(); }
            set { UncompensatedFrequencyResponse = value?.Select(v => (double)v).ToArray(); }
        }
        int[] ISingleTargetData.WithinMaxBeamCompensation { get { return WithinMaxBeamCompensation; } set { WithinMaxBeamCompensation = value; } }
        int[] ISingleTargetData.CalibrateOnFrequencies { get; set; }
    }
}
