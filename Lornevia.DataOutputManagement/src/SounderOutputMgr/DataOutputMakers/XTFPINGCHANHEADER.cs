using System.Runtime.InteropServices;

namespace Lornevia.DataOutputManagement.SounderOutputMgr.DataOutputMakers
{
    /// <summary>
    /// The 64-byte header of one channel in an XTF ping record, packed as the XTF format lays it
    /// out; the channel's samples follow it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct XTFPINGCHANHEADER
    {
        public ushort ChannelNumber;
        public ushort DownsampleMethod;
        public float SlantRange;
        public float GroundRange;
        public float TimeDelay;
        public float TimeDuration;
        public float SecondsPerPing;
        public ushort ProcessingFlags;
        public ushort Frequency;
        public ushort InitialGainCode;
        public ushort GainCode;
        public ushort BandWidth;
        public uint ContactNumber;
        public ushort ContactClassification;
        public byte ContactSubNumber;
        public byte ContactType;
        public uint NumSamples;
        public ushort MillivoltScale;
        public float ContactTimeOffTrack;
        public byte ContactCloseNumber;
        public byte Reserved2;
        public float FixedVSOP;
        public short Weight;
        public fixed byte ReservedSpace[4];
    }
}
