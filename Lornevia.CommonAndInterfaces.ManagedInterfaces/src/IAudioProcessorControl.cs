/*
 * A COM control surface for audio playback. It switches audio and dynamic processing on or off,
 * and sets signal, audio filter and compressor/expander parameters.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    using System;
    using System.Runtime.InteropServices;

    #region Interface IAudioProcessorControl

    [Guid("68AB6C79-66E9-436D-9743-404F97001AE7")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(true)]
    public interface IAudioProcessorControl
    {
        void EnableAudio(bool onOff);

        /// <summary>
        /// Mute and play lengths are integer counts, so they are given in samples.
        /// </summary>
        void SetSignalParameters(float signalFrequency, int numSamplesToMute, int numSamplesToPlay);

        void SetAudioParameters(float frequency, float bandwidth, float dBgain, float dBmute);

        void EnableDynamicProcessing(bool onOff);

        void SetDynamicProcessingParameters(float compressorRatio, float compressorThreshold, float expanderRatio, float expanderThreshold);
    }

    #endregion
}
