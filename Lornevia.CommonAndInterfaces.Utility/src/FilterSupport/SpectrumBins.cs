using System;

namespace Lornevia.CommonAndInterfaces.Utility.FilterSupport
{
    /// <summary>
    /// Maps frequencies to the bins of a complex spectrum of numBins points at samplingFrequency:
    /// bin k holds k * samplingFrequency / numBins, the upper half the negative frequencies.
    /// </summary>
    public static class SpectrumBins
    {
        /// <summary>
        /// The bin nearest to the frequency; frequencies outside one sampling frequency wrap around.
        /// </summary>
        public static int BinOf(double frequency, double samplingFrequency, int numBins)
        {
            int bin = (int)Math.Round(frequency / samplingFrequency * numBins) % numBins;
            return (bin < 0) ? bin + numBins : bin;
        }

        /// <summary>
        /// The frequency of the bin, from -samplingFrequency / 2 up to samplingFrequency / 2.
        /// </summary>
        public static double FrequencyOf(int bin, double samplingFrequency, int numBins)
        {
            int signedBin = (bin < numBins / 2) ? bin : bin - numBins;
            return signedBin * samplingFrequency / numBins;
        }
    }
}
