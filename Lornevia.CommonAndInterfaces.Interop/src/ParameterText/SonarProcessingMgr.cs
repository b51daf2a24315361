/*
 * Twenty static properties return the text for sonar processing settings. These are the range,
 * subscription and time-varying gain entries, followed by three parallel groups named Doppler,
 * Demon and Passive. Each getter turns the pointer from a Module1 function into a managed string
 * with Marshal.PtrToStringAnsi on every read, with null for a zero pointer. The three groups share
 * no code or state, so a change to one leaves the others as they are.
 */
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.Interop.ParameterText
{
    public class SonarProcessingMgr
    {
        public static string SonarProcessingMgrString
        {
            get { return Marshal.PtrToStringAnsi(Module1.SonarProcessingMgrString()); }
        }

        /// <summary>
        /// From here on the Module1 function lacks the String suffix that the property adds. Look
        /// up the function by the shorter name, except where it carries the suffix, as for
        /// SonarProcessingMgrString and CurrentSubscriptionString.
        /// </summary>
        public static string RequestedRangeString
        {
            get { return Marshal.PtrToStringAnsi(Module1.RequestedRange()); }
        }

        public static string ViewRangeString
        {
            get { return Marshal.PtrToStringAnsi(Module1.ViewRange()); }
        }

        public static string CurrentSubscriptionString
        {
            get { return Marshal.PtrToStringAnsi(Module1.CurrentSubscriptionString()); }
        }

        public static string TvgDataString
        {
            get { return Marshal.PtrToStringAnsi(Module1.TvgData()); }
        }

        /// <summary>
        /// Doppler has five entries: noise mean bins, window gap bins, scan lines to average, bin
        /// threshold and normalization. The Demon and Passive groups repeat exactly these five.
        /// </summary>
        public static string DopplerNumBinsNoiseMeanEstimateString
        {
            get { return Marshal.PtrToStringAnsi(Module1.DopplerNumBinsNoiseMeanEstimate()); }
        }

        public static string DopplerNumBinsWindowGapString
        {
            get { return Marshal.PtrToStringAnsi(Module1.DopplerNumBinsWindowGap()); }
        }

        public static string DopplerNumScanLinesToAverageString
        {
            get { return Marshal.PtrToStringAnsi(Module1.DopplerNumScanLinesToAverage()); }
        }

        public static string DopplerBinThresholdValueString
        {
            get { return Marshal.PtrToStringAnsi(Module1.DopplerBinThresholdValue()); }
        }

        public static string DopplerNormalizationOnString
        {
            get { return Marshal.PtrToStringAnsi(Module1.DopplerNormalizationOn()); }
        }

        /// <summary>
        /// Demon mirrors the Doppler entries one for one, each calling its own Demon-named Module1
        /// function.
        /// </summary>
        public static string DemonNumBinsNoiseMeanEstimateString
        {
            get { return Marshal.PtrToStringAnsi(Module1.DemonNumBinsNoiseMeanEstimate()); }
        }

        public static string DemonNumBinsWindowGapString
        {
            get { return Marshal.PtrToStringAnsi(Module1.DemonNumBinsWindowGap()); }
        }

        public static string DemonNumScanLinesToAverageString
        {
            get { return Marshal.PtrToStringAnsi(Module1.DemonNumScanLinesToAverage()); }
        }

        public static string DemonBinThresholdValueString
        {
            get { return Marshal.PtrToStringAnsi(Module1.DemonBinThresholdValue()); }
        }

        public static string DemonNormalizationOnString
        {
            get { return Marshal.PtrToStringAnsi(Module1.DemonNormalizationOn()); }
        }

        /// <summary>
        /// Passive is the third copy of the same five entries. A new per-mode entry needs a
        /// property and a Module1 function for all three modes.
        /// </summary>
        public static string PassiveNumBinsNoiseMeanEstimateString
        {
            get { return Marshal.PtrToStringAnsi(Module1.PassiveNumBinsNoiseMeanEstimate()); }
        }

        public static string PassiveNumBinsWindowGapString
        {
            get { return Marshal.PtrToStringAnsi(Module1.PassiveNumBinsWindowGap()); }
        }

        public static string PassiveNumScanLinesToAverageString
        {
            get { return Marshal.PtrToStringAnsi(Module1.PassiveNumScanLinesToAverage()); }
        }

        public static string PassiveBinThresholdValueString
        {
            get { return Marshal.PtrToStringAnsi(Module1.PassiveBinThresholdValue()); }
        }

        public static string PassiveNormalizationOnString
        {
            get { return Marshal.PtrToStringAnsi(Module1.PassiveNormalizationOn()); }
        }
    }
}
