namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    using System;
    using System.Runtime.InteropServices;

    #region Interface IAudioProcessor

    /// <summary>
    /// Takes float samples, unlike the obsolete IAudioManager.
    /// </summary>
    [Guid("FCC00C35-97C9-4D38-AC7F-CFCC00D248A3")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(true)]
    public interface IAudioProcessor
    {
        /// <summary>
        /// complexSamples needs numSamples*2 floats, real and imaginary alternating; 4 samples
        /// means 8 floats.
        /// </summary>
        void PlayComplexData(
            float[] complexSamples, // Complex array. 
            // Dimensions as 'numberOfSamples*2'.
            // Every second matrix member is the real part and every second is the imaginary part.
            int numSamples, // number of samples in the complex array
            int sampleIndex, // first sample index
            bool isPingFinished);
    }

    #endregion
}
