namespace Lornevia.Calibration.CalibrationEK80
{
    /// <summary>
    /// One single-target hit of a calibration: its position in the beam, its TS and, for a
    /// broadband pulse, its TS over the band FrequencyMin to FrequencyMax [Hz].
    /// </summary>
    public class SingleTargetData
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
    }
}
