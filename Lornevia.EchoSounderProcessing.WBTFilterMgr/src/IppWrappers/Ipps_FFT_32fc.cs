/*
 * Transforms an Ipp32fcVector in place. It uses a radix-2 FFT when the length is a power of two
 * and a general DFT for any other length. Its cleanup hooks are empty, so Dispose and the
 * finalizer only follow the standard pattern.
 */
using System;
using System.Runtime.ExceptionServices;

namespace Lornevia.EchoSounderProcessing.WBTFilterMgr.IppWrappers
{
    public partial class Ipps_FFT_32fc : IDisposable
    {
        public Ipps_FFT_32fc()
        {
        }

        ~Ipps_FFT_32fc()
        {
            Dispose(false);
        }

        private void cleanupIppFFT()
        {
        }

        private void UnsafeCleanup()
        {
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="vector"></param>
        public bool FFTInPlace(Ipp32fcVector vector)
        {
            // For a length of 1024, log2 is 10, so the FFT runs with order 10. For 1000, log2 is
            // about 9.97, so the vector goes to the DFT.
            double log2 = Math.Log(vector.Length()) / Math.Log(2.0);

            if (Math.Floor(log2) == log2)  // vector length is a power of 2
            {
                return doFFTInPlace(vector, (int)log2);
            }

            return doDFTInPlace(vector); 
        }

        #region IDisposable Members
        // see http://msdn.microsoft.com/library/en-us/cpguidnf/html/cpconImplementingDispose.asp
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool bDisposing)
        {
            if (bDisposing)
                cleanupIppFFT();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion


    }
}
