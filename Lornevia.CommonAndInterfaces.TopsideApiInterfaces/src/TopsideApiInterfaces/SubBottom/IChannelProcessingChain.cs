/*
 * COM-visible processing chain for one channel. Setters take pulse length, sample interval, sound
 * velocity, system delay, impedance and voltage factor, ProcessPing feeds in a ping, and outputs
 * are read for each element or from the final element.
 */
using System.Runtime.InteropServices;

namespace Lornevia.TopsideApiInterfaces.SubBottom
{
    [ComVisible(true)]
    [Guid("C71A2CB0-CED5-46FD-AC05-AD130AEBEEC7")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IChannelProcessingChain
    {
        void ProcessPing(float[] inputData);

        /// <summary>
        /// Outputs are returned as object, so callers must cast them; elementIndex selects one
        /// chain element.
        /// </summary>
        object GetElementOutputArray(int elementIndex);

        object GetFinalElementOutputArray();

        void SetPulseLength(double pulseLengthSeconds);

        void SetSampleInterval(double sampleInterval);

        void SetSoundVelocity(double soundVelocity);

        void SetEstimatedSystemDelay(double estimatedSystemDelay);

        void SetImpedance(float impedance);

        void SetVoltageFactor(float voltageFactor);

        void SetPowerOutputArray(object ptr);
    }
}
