/*
 * Plain record of public fields for one calibration result, keyed by Frequency and FrequencyIndex.
 * It has no logic and no validation.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public class WBTCalibrationResult
    {
        public double Frequency;
        public int FrequencyIndex;
        public double GainAdjust;
        public double TsRmsError;
        public double AlongBeamwidth;
        public double AthwartBeamwidth;
        public double AlongOffset;
        public double AthwartOffset;
        public double Impedance;
        public double Phase;
        public double SaCorrection;
    }
}
