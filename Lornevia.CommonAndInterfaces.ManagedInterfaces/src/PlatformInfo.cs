/*
 * Packed COM struct for a platform: an integer id, a name marshalled as a BSTR, and an XYZ offset
 * and alpha.
 */
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 1)]
    [ComVisible(true), Guid("B6F01202-D6BF-48D5-8E60-E2667F600087")]
    public struct PlatformInfo
    {
        public int Id;
        [MarshalAs(UnmanagedType.BStr)]
        public string Name;
        public XYZ Offset;
        public XYZ Alpha;
    }
}
