/*
 * Describes one dataset to COM callers as a fixed-layout record of four strings marshalled as
 * BSTRs plus an integer id. The fields are laid out in declaration order with one-byte packing.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    using System;
    using System.Runtime.InteropServices;

    [Guid("6C284D06-9124-45C7-B839-D10194F6D1B8")]
    [ComVisible(true)]
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct DatasetInfo
    {
        [MarshalAs(UnmanagedType.BStr)]
        public string TypeInfo;
        [MarshalAs(UnmanagedType.BStr)]
        public string Name;
        [MarshalAs(UnmanagedType.BStr)]
        public string VersionInfo;
        [MarshalAs(UnmanagedType.BStr)]
        public string Identity;
        public int Id;
    }
}
