/*
 * Packed COM struct describing a platform by its type, a BSTR name and a BSTR parent platform
 * name. It also holds the offset, rotation, dimension and origin offset from center.
 */
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 1)]
    [ComVisible(true), Guid("BDC7C3A6-C952-4F50-83AB-C600A9C4A6A2")]
    public struct PlatformInfo1
    {
        public PlatformType TheType;

        [MarshalAs(UnmanagedType.BStr)]
        public string Name;

        [MarshalAs(UnmanagedType.BStr)]
        public string ParentPlatform;
        public Vector1 Offset;
        public Vector1 Rotation;
        public Size1 Dimension;
        public Vector1 OriginOffsetFromCenter;
    }
}
