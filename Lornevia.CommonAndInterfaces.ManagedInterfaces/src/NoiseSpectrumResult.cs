/*
 * Packed, serializable COM struct whose NoiseSpectrum field is marshalled as an inline array of
 * 1000 floats.
 */
using System;
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 1)]
    [Serializable, ComVisible(true), Guid("83CDBE76-808C-4D61-BC0E-E07E7E83BA85")]
    public struct NoiseSpectrumResult
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1000)] public float[] NoiseSpectrum;
    };
}
