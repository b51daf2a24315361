using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Interface for the frequency spacing configuration object
    /// </summary>
    public interface IFrequencySpacingConfiguration
    {
        /// <summary>
        /// Performs linear frequency spacing based on input criteria
        /// </summary>
        /// <param name="UpperFreq">Upper frequency limit of spacing</param>
        /// <param name="LowerFreq">Lower frequency limit of spacing</param>
        /// <param name="noOfBeamsInFan">Number of beams to be spaced</param>
        /// <param name="beamSpacingMode">Beam spacing mode (Linear beam/Grating lobe/Constant Base)</param>
        /// <param name="beamSpacing">Beam spacing value</param>
        /// <param name="vShape">Linear frequency spacing (FALSE) / Linear beam angles (TRUE)</param>
        /// <param name="refAActive">Hybrid mode. Forces a beam to active frequency A</param>
        /// <param name="refAFreq">Hybrid mode. Frequency of beam A</param>
        /// <param name="refBActive">Hybrid mode. Forces a beam to active frequency B</param>
        /// <param name="refBFreq">Hybrid mode. Frequency of beam B</param>
        /// <param name="Frequencies">Array of frequencies to be used as spcaing result</param>
        /// <param name="bFc">Core bandwidth of spaced frequencies</param>
        void SpaceFrequencyLinear(double UpperFreq, double LowerFreq, double noOfBeamsInFan, String beamSpacingMode, double beamSpacing, bool vShape, bool refAActive, double refAFreq, bool refBActive, double refBFreq, out double[] Frequencies, out double bFc);

        /// <summary>
        /// Performs optimized frequency spacing based on input criteria
        /// </summary>
        /// <param name="UpperFreq">Upper frequency limit of spacing</param>
        /// <param name="LowerFreq">Lower frequency limit of spacing</param>
        /// <param name="noOfBeamsInFan">Number of beams to be spaced</param>
        /// <param name="beamSpacingMode">Beam spacing mode (Linear beam/Grating lobe/Constant Base)</param>
        /// <param name="beamSpacing">Beam spacing value</param>
        /// <param name="vShape">Linear frequency spacing (FALSE) / Linear beam angles (TRUE)</param>
        /// <param name="refAActive">Hybrid mode. Forces a beam to active frequency A</param>
        /// <param name="refAFreq">Hybrid mode. Frequency of beam A</param>
        /// <param name="refBActive">Hybrid mode. Forces a beam to active frequency B</param>
        /// <param name="refBFreq">Hybrid mode. Frequency of beam B</param>
        /// <param name="Frequencies">Array of frequencies to be used as spcaing result</param>
        /// <param name="bFc">Core bandwidth of spaced frequencies</param>
        void SpaceFrequencyOptimized(double UpperFreq, double LowerFreq, double noOfBeamsInFan, String beamSpacingMode, double beamSpacing, bool vShape, bool refAActive, double refAFreq, bool refBActive, double refBFreq, out double[] Frequencies, out double bFc);

        /// <summary>
        /// Calculator for minimum CW pulse length
        /// </summary>
        /// <param name="bFc">Frequency core bandwidth</param>
        /// <param name="elementSampleFreq">Sample frequency</param>
        /// <param name="Tmin">Minimum pulse duration</param>
        void CalculateMinPulseDuration(double bFc, int elementSampleFreq, out double Tmin);

        /// <summary>
        /// Calculator for minimum FM pulse length
        /// </summary>
        /// <param name="bFc">Frequency core bandwidth</param>
        /// <param name="bFm">FM Bandwidth</param>
        /// <param name="elementSampleFreq">Sample frequency</param>
        /// <param name="Tmin">Minimum pulse duration</param>
        void CalculateMinPulseDurationFM(double bFc, double bFm, int elementSampleFreq, out double Tmin);

        /// <summary>
        /// Calculator for beam decimation factor ME
        /// </summary>
        void CalculateBeamDecimationFactorME(double Tmin, double bFm, int elementSampleFreq, double fcFactor,  out int BeamDecimationFactor, out int noFc, out double fcFactorUsed);

        /// <summary>
        /// Calculator for beam decimation factor MS
        /// </summary>
        void CalculateBeamDecimationFactorMS(double Tmin, double bFm, int elementSampleFreq, double fcFactor, out int BeamDecimationFactor, out int noFc, out double fcFactorUsed);

        /// <summary>
        /// Calculator for ME and MS start phases
        /// </summary>
        void CalculateStartPhases(int n, Double[] f, int groupSize, int len, out double peak0, out double[] phase0, out double[] tick, out double[] sig, out double[] env, out int trials);
    }
}
