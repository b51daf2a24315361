/*
 * Lays out one channel record of an XTF file header for marshalling, field by field with no
 * padding (Pack = 1).
 */
using System.Runtime.InteropServices;

namespace Lornevia.DataOutputManagement.SounderOutputMgr.DataOutputMakers
{
    /// <summary>
    /// One 128-byte channel description of the XTF file header, packed as the XTF format lays it
    /// out.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
    public struct CHANINFO
    {
        public byte TypeOfChannel;
        public byte SubChannelNumber;
        public ushort CorrectionFlags;
        public ushort UniPolar;
        public ushort BytesPerSample;
        public uint Reserved;
        /// <summary>
        /// The name takes a fixed 16 bytes of ANSI text in the record.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)] public string ChannelName;
        public float VoltScale;
        public float Frequency;
        public float HorizBeamAngle;
        public float TiltAngle;
        public float BeamWidth;
        public float OffsetX;
        public float OffsetY;
        public float OffsetZ;
        public float OffsetYaw;
        public float OffsetPitch;
        public float OffsetRoll;
        public ushort BeamsPerArray;
        public byte SampleFormat;
        /// <summary>
        /// The 53 bytes bring the total to 128: 12 bytes before the name, 16 for the name, 44 for
        /// the eleven floats, 2 for BeamsPerArray and 1 for SampleFormat make 75.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 53)] public byte[] ReservedArea2;
    }
}
