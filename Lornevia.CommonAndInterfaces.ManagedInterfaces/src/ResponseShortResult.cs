/*
 * Has the same shape as the full result, but SvFrequencies is an inline array of 100 floats. The
 * native sizes of the two structs therefore differ, so one cannot stand in for the other.
 */
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 1)]
    [ComVisible(true), Guid("7D8AE8B6-DABB-41FD-B3A7-14EAAB1D5EF0")]
    public struct ResponseShortResult
    {
        public bool IsValidData;
        public float UpperFrequency;
        public float LowerFrequency;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)] public float[] SvFrequencies;
    }
}
