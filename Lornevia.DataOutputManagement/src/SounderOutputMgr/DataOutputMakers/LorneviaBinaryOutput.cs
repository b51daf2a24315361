/*
 * Builds a fixed-layout binary depth record for one ping on the selected channel. MakeOutPutData
 * looks up that channel's data at the ping's time through PingCollector. It fills the packed
 * struct with a header, ping-time text, bottom depth and reflectivity, then passes it to
 * RawSerializing for the bytes.
 */
using System;
using System.Runtime.InteropServices;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.DataOutputManagement.SounderOutputMgr.DataCollectors;

namespace Lornevia.DataOutputManagement.SounderOutputMgr.DataOutputMakers
{
    internal class LorneviaBinaryOutput : DepthOutput
    {
        /// <summary>
        /// Sequential layout with Pack = 1 keeps the fields in declared order with no padding
        /// between the char arrays and the numeric fields.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct StructDepthDg
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] cHeader;
            public char cSeparator1;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public char[] cPingTime;
            public char cSeparator2;

            public float fDepth;
            public float fReflectivity;
            public int lTransducer;
            public float fAthwartships;
        }

        public LorneviaBinaryOutput()
        {
            OutputTypeName = EnumDepthTelegramType.LorneviaBinary.ToString();
            FileExtension = "bot";
        }

        public override byte[] MakeOutPutData(PingInfo pingInfo)
        {
            if (pingInfo == null) return null;
            var channel = PingCollector.GeChannelInfoByChannelIDAndPingTime(SelectedChannel, pingInfo.PingTime);
            // Returns null when no channel data matches SelectedChannel at this ping time.
            if (channel == null) return null;

            var depthDg = new StructDepthDg();
            var hdr1 = string.Format("D{0}", channel.ChannelNumber);
            depthDg.cHeader = hdr1.ToCharArray();
            depthDg.cSeparator1 = ',';
            var date = DateTime.FromFileTime((long)pingInfo.PingTime).ToUniversalTime();
            // PingTime is read as a Windows file time; for example, 13:45:07.25 UTC gives
            // "13450725", the eight characters cPingTime holds.
            depthDg.cPingTime = date.ToString("HHmmssff").ToCharArray();
            depthDg.cSeparator2 = ',';
            depthDg.fDepth = (float)channel.BottomDepth;
            depthDg.fReflectivity = (float)channel.BottomReflectivity;
            depthDg.lTransducer = channel.ChannelNumber;
            depthDg.fAthwartships = 0;

            return RawSerializing.Serialize(depthDg);
        }
    }
}
