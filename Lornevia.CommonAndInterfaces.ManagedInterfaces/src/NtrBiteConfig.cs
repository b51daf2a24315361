/*
 * Holds a test signal amplitude and frequency plus an integer transmit voltage-current setting.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public struct NtrBiteConfig
    {
        public float TestSignalAmplitude;
        public float TestSignalFrequency;
        public int TxVoltageCurrent;
    }
}
