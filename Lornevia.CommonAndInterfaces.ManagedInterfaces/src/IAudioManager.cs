namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Obsolete; new code should use IAudioProcessor, which takes float samples.
    /// </summary>
    [Guid("75DC85D1-9A93-4cac-9834-56CC833B3393")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(true)]
    [Obsolete("Use IAudioProcessor")]
    public interface IAudioManager
    {
        /// <summary>
        /// Interleaved buffer: for N complex samples pbData holds 2N doubles, so 3 samples need 6
        /// entries.
        /// </summary>
        void PlayComplexDataBuffer(
            double[] pbData, // Complex array 
            uint iNoOfSamples, // number of samples in the complex array. Every second is real, every second is imaginary.
            int iStartSample, // first sample index 
            bool bIsPingFinished
            );
    }
}
