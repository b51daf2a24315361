// Stand-in for the core's native WBTFilterMgrLib (a host): the filter design library behind 060's
// WBTFilterManager. The stand-in designs plain Hann-windowed sinc low-pass stages (real coefficients,
// stored as complex re/im pairs); decimation factors and coefficients are the stand-in's choice.
using System;

namespace WBTFilterMgrLib
{
    /// <summary>
    /// The native filter design object; it holds no state of its own.
    /// </summary>
    public struct WBTFilterMgrLib
    {
        private int _reserved;

        /// <summary>
        /// Two decimating stages for a complex base band signal of the given band width sampled at
        /// samplingFrequency. Coefficients are returned as re/im pairs.
        /// </summary>
        public static unsafe bool DesignMultirateFilter(WBTFilterMgrLib* lib, double samplingFrequency, double bandwidth,
            double shaping, int filterType, out short decimationStage1, out float[] stage1Filter,
            out short decimationStage2, out float[] stage2Filter)
        {
            decimationStage1 = Decimation(samplingFrequency / (4.0 * bandwidth));
            double stage2Frequency = samplingFrequency / decimationStage1;
            decimationStage2 = Decimation(stage2Frequency / (2.0 * bandwidth));

            stage1Filter = LowPass(8 * decimationStage1 + 1, 0.5 / decimationStage1);
            stage2Filter = LowPass(8 * decimationStage2 + 1, Math.Min(0.5, bandwidth / stage2Frequency));
            return true;
        }

        // largest power of two not above the ratio, from 1 to 16
        private static short Decimation(double ratio)
        {
            short decimation = 1;
            while (decimation < 16 && decimation * 2 <= ratio)
            {
                decimation *= 2;
            }
            return decimation;
        }

        // Hann-windowed sinc with unit DC gain; cutoff relative to the sampling frequency
        private static float[] LowPass(int numTaps, double cutoff)
        {
            double[] taps = new double[numTaps];
            double sum = 0.0;
            int mid = numTaps / 2;
            for (int i = 0; i < numTaps; i++)
            {
                int n = i - mid;
                double sinc = (n == 0) ? 2.0 * cutoff : Math.Sin(2.0 * Math.PI * cutoff * n) / (Math.PI * n);
                double window = 0.5 - 0.5 * Math.Cos(2.0 * Math.PI * (i + 1) / (numTaps + 1));
                taps[i] = sinc * window;
                sum += taps[i];
            }

            float[] filter = new float[2 * numTaps];
            for (int i = 0; i < numTaps; i++)
            {
                filter[2 * i] = (float)(taps[i] / sum);
                filter[2 * i + 1] = 0.0f;
            }
            return filter;
        }
    }
}
