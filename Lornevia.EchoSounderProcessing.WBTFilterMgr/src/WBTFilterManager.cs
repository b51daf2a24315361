/*
 * Component that registers an integer "Debug" parameter. At construction it allocates one native
 * WBTFilterMgrLib value in HGlobal memory, and an explicit Dispose frees it. Filter verification
 * passes its arguments straight to VerifyFilterCharacteristics. The helpers convert float
 * coefficients to and from 16-bit two's complement, detect integers at the 16-bit FPGA limits, and
 * map a wbtType to an integer scaling and a sampling frequency. Multirate filters are kept in a
 * string-keyed concurrent dictionary, and the lifecycle hooks all succeed without doing anything.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using Lornevia.EchoSounderProcessing.WBTFilterMgr.IppWrappers;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using System.Runtime.InteropServices;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.FilterSupport;

namespace Lornevia.EchoSounderProcessing.WBTFilterMgr
{
    [Guid("5489EB55-68F5-4A87-B91E-C41202EB7B28"),
    ProgId("Lornevia.EchoSounderProcessing.WBTFilterManager")]
    public partial class WBTFilterManager : ParameterProviderComponent, IWBTFilterGenerator3, IDisposable
    {
        // filter cache
        protected ConcurrentDictionary<string, WBTMultirateFilter> m_filterCache =
            new ConcurrentDictionary<string, WBTMultirateFilter>();

        /// <summary>
        ///  raw->native pointer
        /// </summary>
        protected unsafe WBTFilterMgrLib.WBTFilterMgrLib* m_WBTFilterMgrLib;

        /// <summary>
        /// Parameter registered under the name "Debug" with a default of 0.
        /// </summary>
        protected readonly Lornevia.CommonAndInterfaces.Utility.Parameter.Provider.IntParameter m_debugLevel = new Lornevia.CommonAndInterfaces.Utility.Parameter.Provider.IntParameter();

        unsafe public WBTFilterManager()
        {
            Add(m_debugLevel.Initialize("Debug", "Level of debug messages (0 => off, >0 => on, >2 => on + no filter cache)", 0));
            // AllocHGlobal returns uninitialised memory, so the next line writes a
            // default-constructed value into it.
            m_WBTFilterMgrLib = (WBTFilterMgrLib.WBTFilterMgrLib*)Marshal.AllocHGlobal(sizeof(WBTFilterMgrLib.WBTFilterMgrLib));
            *m_WBTFilterMgrLib = new WBTFilterMgrLib.WBTFilterMgrLib();
        }

        /// <summary>
        /// releases the native filter library
        /// </summary>
        unsafe private void cleanupMgrLib()
        {
            // Nulling the pointer after the free makes repeated cleanup calls harmless.
            if (m_WBTFilterMgrLib != null)
            {
                Marshal.FreeHGlobal((IntPtr)m_WBTFilterMgrLib);
                m_WBTFilterMgrLib = null;
            }
        }

        /// <summary>
        /// verify filter characteristics
        /// </summary>
        public bool PerformFilterVerification(double Fs_adc, double f_c, int Dfpga, int Dpc, float[] b_fpga, float[] b_pc, float[] F0, int pulseForm, int wbtType)
        {
            return VerifyFilterCharacteristics(Fs_adc, f_c, Dfpga, Dpc, b_fpga, b_pc, F0, pulseForm, wbtType);
        }

        #region IComponent Members

        /// <summary>
        /// OnLoadConfiguration
        /// </summary>
        protected override bool OnLoadConfiguration()
        {
            // do nothing for now
            return true;

        }
        /// <summary>
        /// OnAcquireServices
        /// </summary>
        protected override bool OnAcquireServices()
        {
            // do nothing for now
            return true;
        }
        /// <summary>
        /// OnStart
        /// </summary>
        protected override bool OnStart()
        {
            // do nothing for now
            return true;
        }
        /// <summary>
        /// OnStop
        /// </summary>
        protected override bool OnStop()
        {
            // do nothing for now
            return true;
        }
        /// <summary>
        /// OnReleaseServices
        /// </summary>
        protected override bool OnReleaseServices()
        {
            // do nothing for now
            return true;
        }

        #endregion

        #region Helper methods

        // retrieve the max of an array
        protected double GetMax(double[] array, int startIndex, int stopIndex)
        {
            double max;
            int i;

            // Scans the inclusive range startIndex..stopIndex, and both indexes must lie within
            // the array. If stopIndex is below startIndex, the result is array[startIndex].
            max = array[startIndex];
            for (i = startIndex + 1; i <= stopIndex; i += 1)
            {
                double tempValue = array[i];
                if (tempValue > max)
                    max = tempValue;
            }
            return max;
        }
        protected ushort TwosComplement16(float d, float integerScaling)
        {
            double roundD;

            ushort value = 0;
            try
            {

                // Example: d = -0.5 with scaling 10000 gives -5000, which becomes 60536 after
                // adding 65536. The mask keeps only the low 16 bits, so positive results above
                // 65535 wrap; for example, 70000 becomes 4464.
                roundD = (double)d * integerScaling;
                if (Math.Round(roundD) < 0.0)
                    value = (ushort)((uint)(Math.Round(roundD) + 65536.0) & 0xffff);
                else
                    value = (ushort)((uint)(Math.Round(roundD)) & 0xffff);
            }
            catch (Exception e)
            {
                // After any exception, the value stays 0 and the failure is only logged as a debug
                // message.
                Lornevia.CommonAndInterfaces.Utility.Logging.MsgLog.LogDebugMessage("Exception caught in " + "WBTFilterMgr.cpp" + ":" + "Lornevia::EchoSounderProcessing::WBTFilterMgr::WBTFilterManager::TwosComplement16" + ":" + int.Parse("771") + "(" + e.Message + ").");
            }
            return value;
        }
        unsafe protected bool FindOverUnderFlow(NativeIntVector* hRealInteger, NativeIntVector* hImagInteger)
        {
            int i;
            bool overUnderOccurred = false;

            // The loop length comes from the real vector, and the imaginary vector is read at the
            // same indexes, so it must be at least as long. The scan stops at the first value
            // flagged.
            for (i = 0; i < (int)(hRealInteger->imemEnd - hRealInteger->imemBegin); ++i)
            {
                
                if (this.OverflowInFPGA((hRealInteger->imemBegin)[i]) || this.OverflowInFPGA((hImagInteger->imemBegin)[i])
                    || this.UnderflowInFPGA((hRealInteger->imemBegin)[i]) || this.UnderflowInFPGA((hImagInteger->imemBegin)[i]))
                {
                    overUnderOccurred = true;
                    break;
                }
            }
            return overUnderOccurred;
        }

        protected bool OverflowInFPGA(int integer)
        {
            // The threshold is 32767, so the largest positive 16-bit value already counts as
            // overflow.
            return integer >= (Math.Pow(2.0, 15.0) - 1.0);
        }

        protected bool UnderflowInFPGA(int integer)
        {
            // Math.Pow(-2, 15) is -32768, so only the most negative 16-bit value, or anything
            // below it, is flagged.
            return integer <= (Math.Pow(-2.0, 15.0));
        }
        protected int ConvertFromTwosComplement(ushort twosComplementValue)
        {
            int value;
            // Bit 15 is the sign bit. This reverses TwosComplement16; for example, 60536 gives
            // -5000 and 4464 stays 4464.
            if (((int)Convert.ToUInt32((twosComplementValue >> 15) & 1)) == 1)
                value = twosComplementValue - 65536;
            else
                value = twosComplementValue;

            return value;
        }

        // gets integer scaling for B_fpga, B_pc
        protected float GetIntegerScaling(int wbtType)
        {
            // wbtType 1 and 2 both use 10000, and every other type uses 100000.
            float integerScaling = 100000.0f;  // default for FPGA firs
            if (wbtType == 1)
            {
                integerScaling = 10000.0f;
            }
            else if (wbtType == 2)
            {
                integerScaling = 10000.0f;
            }
            return integerScaling;
        }

        // gets samling frequency for WBTUnit
        protected uint GetSamplingFrequency(int wbtType)
        {
            // wbtType 1 gives 93750 Hz, 2 gives 187500 Hz, and any other value gives 1500000 Hz.
            uint samplingFrequency = 1500000;  // default for FPGA4
            if (wbtType == 1)
                samplingFrequency = 93750;
            else if (wbtType == 2)
                samplingFrequency = 187500;

            return samplingFrequency;

        }
        #endregion
        #region IDisposable Members
        // see http://msdn.microsoft.com/library/en-us/cpguidnf/html/cpconImplementingDispose.asp
        protected virtual void Dispose(bool bDisposing)
        {
            // The native struct is released only when bDisposing is true.
            if (bDisposing)
            {
                cleanupMgrLib();
            }
        }

        /// <summary>
        /// Sealed, so derived classes change disposal by overriding Dispose(bool) instead.
        /// </summary>
        public sealed override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
