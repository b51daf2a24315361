/*
 * Maps the fixed 256 file-header bytes onto fields in declared order, so Marshal can convert the
 * struct to and from that buffer. The string and array fields make the struct non-blittable, so a
 * plain pointer copy does not give this layout.
 */
using System.Runtime.InteropServices;

namespace Lornevia.DataOutputManagement.SounderOutputMgr.DataOutputMakers
{
    /// <summary>
    /// The fixed 256-byte part of an XTF file header, packed as the XTF format lays it out; the
    /// six 128-byte CHANINFO blocks (768 bytes) follow it in the file.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
    public struct XTFFILEHEADER
    {
        public byte FileFormat;
        public byte SystemType;
        /// <summary>
        /// ByValTStr writes the string as ANSI into a fixed slot that includes the terminating
        /// null, so at most 7 characters of an 8-byte name are kept.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)] public string RecordingProgramName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)] public string RecordingProgramVersion;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)] public string SonarName;
        public ushort SonarType;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string NoteString;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string ThisFileName;
        public ushort NavUnits;
        public ushort NumberOfSonarChannels;
        public ushort NumberOfBathymetryChannels;
        public byte NumberOfSnippetChannels;
        public byte NumberOfForwardLookArrays;
        public ushort NumberOfEchoStrengthChannels;
        public byte NumberOfInterferometryChannels;
        public byte Reserved1;
        public ushort Reserved2;
        /// <summary>
        /// Pack = 1 puts this float at offset 178; default packing would pad it to 180 and move
        /// every later field.
        /// </summary>
        public float ReferencePointHeight;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)] public byte[] ProjectionType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)] public byte[] SpheriodType;
        public int NavigationLatency;
        public float OriginY;
        public float OriginX;
        public float NavOffsetY;
        public float NavOffsetX;
        public float NavOffsetZ;
        public float NavOffsetYaw;
        public float MRUOffsetY;
        public float MRUOffsetX;
        public float MRUOffsetZ;
        public float MRUOffsetYaw;
        public float MRUOffsetPitch;
        public float MRUOffsetRoll;
    }
}
