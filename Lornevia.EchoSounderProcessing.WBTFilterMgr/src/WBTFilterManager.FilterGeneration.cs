using System;
using Lornevia.EchoSounderProcessing.WBTFilterMgr.IppWrappers;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.FilterSupport;

namespace Lornevia.EchoSounderProcessing.WBTFilterMgr
{
    public partial class WBTFilterManager
    {
        // points of the spectra the filter stages are evaluated on
        private const int NumSpectrumBins = 1024;

        // lowest response in the pulse band, relative to the peak of the combined response
        private const double PassBandLimit = -3.0;

        #region IWBTFilterGenerator3 Members

        /// <summary>
        /// Filter for a CW pulse: the band width is the inverse of the pulse duration.
        /// </summary>
        public WBTMultirateFilter GenerateWBTMultirateFilterCW(double thePulseDuration, double theFrequency, double theShaping, int theWBTType, int theFilterType)
        {
            string key = "CW;" + thePulseDuration + ";" + theFrequency + ";" + theShaping + ";" + theWBTType + ";" + theFilterType;
            return GenerateWBTMultirateFilter(key, 1.0 / thePulseDuration, theShaping, theWBTType, theFilterType, new float[] { (float)theFrequency });
        }

        /// <summary>
        /// Filter for an FM pulse: the band width is the swept band.
        /// </summary>
        public WBTMultirateFilter GenerateWBTMultirateFilterFM(double thePulseDuration, double theFrequencyStart, double theFrequencyEnd, double theShaping, int theWBTType, int theFilterType)
        {
            string key = "FM;" + thePulseDuration + ";" + theFrequencyStart + ";" + theFrequencyEnd + ";" + theShaping + ";" + theWBTType + ";" + theFilterType;
            return GenerateWBTMultirateFilter(key, Math.Abs(theFrequencyEnd - theFrequencyStart), theShaping, theWBTType, theFilterType,
                new float[] { (float)theFrequencyStart, (float)theFrequencyEnd });
        }

        #endregion

        /// <summary>
        /// Designs the two stages in the native library, adds the FPGA's 16 bit form of stage 1 and keeps
        /// the filter in the cache (debug level above 2 turns the cache off).
        /// </summary>
        unsafe private WBTMultirateFilter GenerateWBTMultirateFilter(string key, double bandwidth, double shaping, int wbtType, int filterType, float[] F0)
        {
            WBTMultirateFilter filter;
            bool useCache = m_debugLevel.Value <= 2;
            if (useCache && m_filterCache.TryGetValue(key, out filter))
            {
                return filter;
            }

            short decimationStage1;
            short decimationStage2;
            float[] stage1Filter;
            float[] stage2Filter;
            WBTFilterMgrLib.WBTFilterMgrLib.DesignMultirateFilter(m_WBTFilterMgrLib, GetSamplingFrequency(wbtType), bandwidth, shaping, filterType,
                out decimationStage1, out stage1Filter, out decimationStage2, out stage2Filter);

            float integerScaling = GetIntegerScaling(wbtType);
            filter = new WBTMultirateFilter();
            filter.decimationFactorStage1 = decimationStage1;
            filter.numCoefficientsStage1 = stage1Filter.Length / 2;
            filter.stage1FilterFloat = stage1Filter;
            filter.stage1FilterDouble = Array.ConvertAll(stage1Filter, value => (double)value);
            filter.stage1FilterUshort = Array.ConvertAll(stage1Filter, value => TwosComplement16(value, integerScaling));
            filter.decimationFactorStage2 = decimationStage2;
            filter.numCoefficientsStage2 = stage2Filter.Length / 2;
            filter.stage2FilterFloat = stage2Filter;
            filter.stage2FilterDouble = Array.ConvertAll(stage2Filter, value => (double)value);
            filter.F0 = F0;

            if (useCache)
            {
                m_filterCache[key] = filter;
            }
            if (m_debugLevel.Value > 0)
            {
                MsgLog.LogDebugMessage("WBTFilterManager: generated filter " + key + " (decimation " + decimationStage1 + " x " + decimationStage2 + ").");
            }
            return filter;
        }

        /// <summary>
        /// Verifies a two stage filter (coefficients as re/im pairs): stage 1 runs in the FPGA at Fs_adc
        /// with 16 bit coefficients that must neither over- nor underflow; stage 2 runs at Fs_adc / Dfpga.
        /// The combined response at the pulse frequencies F0, mixed down by f_c (for FM the whole band
        /// from the first to the last), must lie within 3 dB of its peak.
        /// </summary>
        unsafe protected bool VerifyFilterCharacteristics(double Fs_adc, double f_c, int Dfpga, int Dpc, float[] b_fpga, float[] b_pc, float[] F0, int pulseForm, int wbtType)
        {
            float integerScaling = GetIntegerScaling(wbtType);
            int numFpga = b_fpga.Length / 2;
            int[] realInteger = new int[numFpga];
            int[] imagInteger = new int[numFpga];
            for (int i = 0; i < numFpga; i++)
            {
                realInteger[i] = (int)Math.Round((double)b_fpga[2 * i] * integerScaling);
                imagInteger[i] = (int)Math.Round((double)b_fpga[2 * i + 1] * integerScaling);
            }

            bool overUnderOccurred;
            fixed (int* realBegin = realInteger, imagBegin = imagInteger)
            {
                NativeIntVector hRealInteger;
                hRealInteger.imemBegin = realBegin;
                hRealInteger.imemEnd = realBegin + numFpga;
                NativeIntVector hImagInteger;
                hImagInteger.imemBegin = imagBegin;
                hImagInteger.imemEnd = imagBegin + numFpga;
                overUnderOccurred = FindOverUnderFlow(&hRealInteger, &hImagInteger);
            }
            if (overUnderOccurred)
            {
                if (m_debugLevel.Value > 0)
                {
                    MsgLog.LogDebugMessage("WBTFilterManager: FPGA filter coefficients over- or underflow.");
                }
                return false;
            }

            int numBins = NumSpectrumBins;
            while (numBins < numFpga || numBins < b_pc.Length / 2)
            {
                numBins *= 2;
            }

            using (Ipps_FFT_32fc fft = new Ipps_FFT_32fc())
            using (Ipp32fcVector fpgaSpectrum = new Ipp32fcVector(numBins))
            using (Ipp32fcVector pcSpectrum = new Ipp32fcVector(numBins))
            {
                // stage 1 as the FPGA computes it: the 16 bit coefficients
                for (int i = 0; i < numFpga; i++)
                {
                    fpgaSpectrum.SetValue(i, ConvertFromTwosComplement(TwosComplement16(b_fpga[2 * i], integerScaling)) / integerScaling,
                        ConvertFromTwosComplement(TwosComplement16(b_fpga[2 * i + 1], integerScaling)) / integerScaling);
                }
                for (int i = 0; i < b_pc.Length / 2; i++)
                {
                    pcSpectrum.SetValue(i, b_pc[2 * i], b_pc[2 * i + 1]);
                }
                fft.FFTInPlace(fpgaSpectrum);
                fft.FFTInPlace(pcSpectrum);

                // combined response in dB on the bins of stage 2
                double Fs_pc = Fs_adc / Dfpga;
                double[] response = new double[numBins];
                for (int k = 0; k < numBins; k++)
                {
                    double frequency = SpectrumBins.FrequencyOf(k, Fs_pc, numBins);
                    double magnitude = (double)fpgaSpectrum.AbsValue(SpectrumBins.BinOf(frequency, Fs_adc, numBins)) * pcSpectrum.AbsValue(k);
                    response[k] = 20.0 * Math.Log10(Math.Max(magnitude, 1e-30));
                }
                double peak = GetMax(response, 0, numBins - 1);

                int firstBin = SpectrumBins.BinOf(F0[0] - f_c, Fs_pc, numBins);
                int lastBin = (pulseForm == 0) ? firstBin : SpectrumBins.BinOf(F0[F0.Length - 1] - f_c, Fs_pc, numBins);
                int numBandBins = ((lastBin - firstBin) % numBins + numBins) % numBins + 1;
                for (int n = 0; n < numBandBins; n++)
                {
                    int k = (firstBin + n) % numBins;
                    if (response[k] - peak < PassBandLimit)
                    {
                        if (m_debugLevel.Value > 0)
                        {
                            MsgLog.LogDebugMessage("WBTFilterManager: filter response " + (response[k] - peak).ToString("F1") + " dB at "
                                + (SpectrumBins.FrequencyOf(k, Fs_pc, numBins) + f_c) + " Hz.");
                        }
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
