using System;
using System.Reflection;
using System.Text;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.DataOutputManagement.SounderOutputMgr.DataCollectors;
using Lornevia.DataOutputManagement.SounderOutputMgr.Output;
using Lornevia.DataOutputManagement.SounderOutputMgr.OutputBaseClasses;

namespace Lornevia.DataOutputManagement.SounderOutputMgr.DataOutputMakers
{
    /// <summary>
    /// SEG-Y output of the selected channel's power samples: the file starts with the 3200-byte
    /// text header and the 400-byte binary header, then each ping is one trace (a 240-byte trace
    /// header and its 16-bit samples). All numbers are big-endian, as SEG-Y stores them.
    /// </summary>
    class SEGYOutput : BaseOutput, IDataOutputMaker
    {
        private const int TextHeaderSize = 3200;
        private const int BinaryHeaderSize = 400;
        private const int TraceHeaderSize = 240;
        /// <summary> SEG-Y data sample format code of 2-byte two's complement integers. </summary>
        private const short SampleFormatInt16 = 3;

        private int _traceNumber;

        public SEGYOutput()
        {
            OutputTypeName = EnumOutputType.SEGY.ToString();
            FileExtension = "sgy";
        }

        public override bool CheckSettings(BaseOutputConfiguration configuration)
        {
            if (String.IsNullOrEmpty(configuration.SelectedChannel))
                return false;
            return base.CheckSettings(configuration);
        }

        public override void OpenSubscriptions()
        {
            if (PingCollector == null)
                return;
            PingCollector.OpenSampleDataPowerSubscriptions(SelectedChannel);
            PingCollector.OpenDepthSubscriptions(SelectedChannel);
            base.OpenSubscriptions();
        }

        public override void CloseSubscriptions()
        {
            if (PingCollector == null)
                return;
            PingCollector.CloseSampleDataPowerSubscriptions(SelectedChannel);
            PingCollector.CloseDepthSubscriptions(SelectedChannel);
            base.CloseSubscriptions();
        }

        #region IDataOutputMaker

        /// <summary>
        /// One trace: the trace header, then the samples; null while the channel has no samples
        /// for this ping.
        /// </summary>
        public byte[] MakeOutPutData(PingInfo pingInfo)
        {
            if (pingInfo == null || PingCollector == null)
                return null;
            ChannelInfo channelInfo = PingCollector.GeChannelInfoByChannelIDAndPingTime(SelectedChannel, pingInfo.PingTime);
            if (channelInfo == null || channelInfo.PowerSampleData == null)
                return null;

            int sampleCount = channelInfo.PowerSampleData.Length / 2;
            var trace = new byte[TraceHeaderSize + sampleCount * 2];
            _traceNumber++;
            DateTime pingTime = DateTime.FromFileTime((long)pingInfo.PingTime).ToUniversalTime();
            PutInt32(trace, 0, _traceNumber);                 // trace sequence number within line
            PutInt32(trace, 4, _traceNumber);                 // trace sequence number within file
            PutInt16(trace, 28, 1);                           // trace identification code: seismic data
            PutInt16(trace, 114, (short)sampleCount);         // number of samples in this trace
            PutInt16(trace, 116, SampleIntervalMicroseconds(channelInfo));
            PutInt16(trace, 156, (short)pingTime.Year);
            PutInt16(trace, 158, (short)pingTime.DayOfYear);
            PutInt16(trace, 160, (short)pingTime.Hour);
            PutInt16(trace, 162, (short)pingTime.Minute);
            PutInt16(trace, 164, (short)pingTime.Second);
            PutInt16(trace, 166, 2);                          // time basis code: UTC
            for (int i = 0; i < sampleCount; i++)
            {
                // The samples arrive little-endian; SEG-Y stores them big-endian.
                trace[TraceHeaderSize + i * 2] = channelInfo.PowerSampleData[i * 2 + 1];
                trace[TraceHeaderSize + i * 2 + 1] = channelInfo.PowerSampleData[i * 2];
            }
            return trace;
        }

        /// <summary>
        /// The text header (40 lines of 80 characters) and the binary header with the sample
        /// interval and count of the current ping's channel, when one is known.
        /// </summary>
        public byte[] MakeInitData(string filename)
        {
            BaseCollector.ShowDebugMessage(Debug, GetType().Name, MethodBase.GetCurrentMethod().Name);
            _traceNumber = 0;
            var header = new byte[TextHeaderSize + BinaryHeaderSize];
            var text = new StringBuilder();
            string[] lines =
            {
                "C 1 SEG-Y OUTPUT OF SOUNDER POWER SAMPLES",
                "C 2 FILE " + filename,
                "C 3 CHANNEL " + SelectedChannel,
                "C 4 SAMPLE FORMAT 2-BYTE INTEGER"
            };
            for (int line = 0; line < 40; line++)
            {
                string content = line < lines.Length ? lines[line] : "C" + (line + 1).ToString().PadLeft(2);
                text.Append(content.Length > 80 ? content.Substring(0, 80) : content.PadRight(80));
            }
            Encoding.ASCII.GetBytes(text.ToString(), 0, TextHeaderSize, header, 0);

            ChannelInfo channelInfo = null;
            if (PingCollector != null && PingCollector.CurrentPingInfo != null)
                channelInfo = PingCollector.GeChannelInfoByChannelIDAndPingTime(SelectedChannel, PingCollector.CurrentPingInfo.PingTime);
            int binary = TextHeaderSize;
            PutInt32(header, binary + 4, 1);                  // line number
            PutInt16(header, binary + 12, 1);                 // data traces per ensemble
            if (channelInfo != null)
            {
                PutInt16(header, binary + 16, SampleIntervalMicroseconds(channelInfo));
                if (channelInfo.PowerSampleData != null)
                    PutInt16(header, binary + 20, (short)(channelInfo.PowerSampleData.Length / 2));
            }
            PutInt16(header, binary + 24, SampleFormatInt16);
            PutInt16(header, binary + 54, 1);                 // measurement system: meters
            PutInt16(header, binary + 300, 0x0100);           // SEG-Y revision 1.0
            return header;
        }

        public byte[] MakeTerminationData(EnumTerminationMode closingMode)
        {
            BaseCollector.ShowDebugMessage(Debug, GetType().Name, MethodBase.GetCurrentMethod().Name);
            return null;
        }

        public byte[] MakeAnnotation(string filename, ulong pingTime)
        {
            return null;
        }

        public byte[] MakeNMEA(byte[] NMEAdata, ulong pingTime)
        {
            return null;
        }

        public PingCollector PingCollector { get; set; }
        public bool MustWaitForPosition { get; private set; }
        public bool MustWaitForHeading { get; private set; }

        #endregion

        private static short SampleIntervalMicroseconds(ChannelInfo channelInfo)
        {
            return (short)Math.Round(channelInfo.SampleInterval * 1e6);
        }

        private static void PutInt16(byte[] buffer, int offset, short value)
        {
            buffer[offset] = (byte)(value >> 8);
            buffer[offset + 1] = (byte)value;
        }

        private static void PutInt32(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }
    }
}
