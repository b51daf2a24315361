/*
 * Serializable, packed COM struct of calculated values for one Rx beam, keyed by RxBeamId:
 * absorption, gain, equivalent beam angle and transmit power.
 */
using System;
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 1)]
    [Serializable, ComVisible(true), Guid("7C733026-7F31-4BA4-819C-EA86F407D6EF")]
    public struct RxBeamCalculatedConfig
    {
        public int RxBeamId;
        public double Absorption;
        public double Gain;
        public double EquivalentBeamAngle;
        public double TxPower;
    }
}
