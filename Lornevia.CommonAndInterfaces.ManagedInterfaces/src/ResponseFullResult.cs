/*
 * Packed COM struct for a frequency response: a validity flag, the upper and lower frequencies,
 * and SvFrequencies as an inline array of 1000 floats.
 */
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 1)]
    [ComVisible(true), Guid("357A4363-3E99-4BCF-A0B0-6837976620A4")]
    public struct ResponseFullResult
    {
        public bool IsValidData;
        public float UpperFrequency;
        public float LowerFrequency;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1000)]
        public float[] SvFrequencies;
    }
}
