/*
 * Serializable, packed COM struct of nine floats for an Rx beam: the directivity index, gain and
 * its adjust, Sa correction and its adjust, equivalent beam angle, absorption coefficient, and
 * alongship and athwartship angle sensitivity.
 */
using System;
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 1)]
    [Serializable, ComVisible(true), Guid("0312F112-147E-4125-B713-CEC6C0E8C6A6")]
    public struct RxBeamPerformanceInfo
    {
        public float DirectivityIndex;
        public float Gain;
        public float GainAdjust;
        public float SaCorrection;
        public float SaCorrectionAdjust;
        public float EquivalentBeamAngle;
        public float AbsorptionCoefficient;
        public float AngleSensitivityAlongship;
        public float AngleSensitivityAthwartship;
    }
}
