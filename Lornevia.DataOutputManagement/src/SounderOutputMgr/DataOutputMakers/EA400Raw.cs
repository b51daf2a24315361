/*
 * Builds a binary echo-sounder raw stream from collected ping data and either writes it straight
 * to Output (file destination) or returns it framed for the network. Each datagram is a packed
 * type-and-time header plus a payload, serialized with RawSerializing. The datagram kinds are a
 * configuration datagram with eight transducer records, one sample datagram per channel per ping,
 * text annotations, relayed NMEA and a generated depth sentence. On the network each datagram is
 * wrapped with its serialized length before and after, while files get bare datagrams. The
 * _pingNumber counter links the calls: pings advance it, MakeInitData on the network sets it to 0,
 * MakeTerminationData resets it to -1, and annotation and NMEA calls return null while it is
 * negative.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.DataOutputManagement.SounderOutputMgr.DataCollectors;
using Lornevia.DataOutputManagement.SounderOutputMgr.OutputBaseClasses;
using Lornevia.DataOutputManagement.SounderOutputMgr.Output;
using System.Text;
using System.Globalization;

namespace Lornevia.DataOutputManagement.SounderOutputMgr.DataOutputMakers
{
    /// <summary>
    /// Subscribes to the PingCollector's channels and turns each PingInfo into datagrams, with the
    /// destination deciding whether bytes are written or returned.
    /// </summary>
    class EA400Raw : BaseOutput, IDataOutputMaker
    {

        // Datagram types 
        private const uint lConfigurationDatagramType = 0x304E4F43;
        private const uint lSampleDatagramType = 0x30574152;
        private const uint lNMEADatagramType = 0x30454D4E;
        private const uint lTextDatagramType = 0x30474154;
        private const uint lDepthDatagramType = 0x30504544;
        private const uint lSvpDatagramType = 0x30505653;
        private const uint lErrorDatagramType = 0x30525245;

        /// <summary>
        /// Starts at -1 so that the pre-increment in MakeOutPutData makes the first ping 0. In file
        /// mode that first ping therefore writes the configuration datagram, and so do pings 10, 20
        /// and so on.
        /// </summary>
        private int _pingNumber = -1;

        #region EA400Raw
        public EA400Raw()
        {
            // Both the type name and the file extension come from the enum member's name.
            OutputTypeName = EnumOutputType.EA400.ToString();

            FileExtension = EnumOutputType.EA400.ToString();
            // The same file name is used for all channels because every channel goes into one
            // stream.
            UseChannelInName = false;
        }
        #endregion

        #region OpenSubscriptions
        /// <summary>
        /// Opens the sample subscription for every channel through the overridable hook. Depth is
        /// subscribed only for SelectedChannel, because only that channel's depth feeds the NMEA
        /// depth datagram. If the collector or its channel list is null, it returns before
        /// base.OpenSubscriptions runs.
        /// </summary>
        public override void OpenSubscriptions()
        {
            if (PingCollector == null) return;
            if (PingCollector.ListOfChannelStrings == null) return;

            foreach (var channel in PingCollector.ListOfChannelStrings)
            {
                OpenSampleSubscriptions(channel);

                if (channel == SelectedChannel)
                    PingCollector.OpenDepthSubscriptions(channel);
            }

            base.OpenSubscriptions();

        }
        #endregion

        #region CloseSubscriptions
        /// <summary>
        /// Mirrors OpenSubscriptions: it closes samples for every channel and depth only for
        /// SelectedChannel, and it skips the base call on the same null checks.
        /// </summary>
        public override void CloseSubscriptions()
        {
            if (PingCollector == null) return;

            if (PingCollector.ListOfChannelStrings == null) return;

            foreach (var channel in PingCollector.ListOfChannelStrings)
            {
                CloseSampleSubscriptions(channel);

                if (channel == SelectedChannel)
                    PingCollector.CloseDepthSubscriptions(channel);
            }

            base.CloseSubscriptions();
        }
        #endregion

        /// <summary>
        /// Hook for which sample vector is written. WriteSampleDatagram takes the byte length
        /// divided by two as the sample count, so an override must return two bytes per sample.
        /// </summary>
        virtual protected byte[] GetSampleData(ChannelInfo channelInfo)
        {
            return channelInfo.PowerSampleData;
        }

        /// <summary>
        /// Must subscribe to the same kind of data that GetSampleData returns, otherwise the
        /// channel's sample data stays empty and the ping is dropped.
        /// </summary>
        virtual protected void OpenSampleSubscriptions(string channelID)
        {
            PingCollector.OpenSampleDataPowerSubscriptions(channelID);
        }

        virtual protected void CloseSampleSubscriptions(string channelID)
        {
            PingCollector.CloseSampleDataPowerSubscriptions(channelID);
        }

        #region StructDatagramHeader
        /// <summary>
        /// Pack = 1 removes padding, so the marshalled header is 4 + 8 = 12 bytes and every
        /// datagram starts with it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        struct StructDatagramHeader
        {
            public uint lDatagramType;                              // U4   Datagram identifier e.g NME0 for NMEA
            public ulong ftTime;                                    // FILETIME   Time from sounder		(FILETIME - long long)
        }
        #endregion

        #region StructSampleHeader
        /// <summary>
        /// The packed layout is 2+2 bytes, 12 floats (48), 2+2, two floats (8) and two uints (8),
        /// giving 72 bytes. With the datagram header, each sample datagram has an 84-byte prefix
        /// before its samples.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        struct StructSampleHeader
        {
            public short nChannel;                                  // I2 Channel number. Unique, index from 1.
            public short nMode;                                     // I2 8 bit flag field
            public float fTransducerDepth;                          // R4 Transducer immersion (fulltank + draught)
            public float fFrequency;                                // R4 Transmit frequency
            public float fTransmitPower;                            // R4
            public float fPulseLength;                              // R4
            public float fBandWidth;                                // R4
            public float fSampleInterval;                           // R4
            public float fSoundVelocity;                            // R4
            public float fAbsorptionCoefficient;                    // R4
            public float fHeave;                                    // R4
            public float fTxRoll;                                    // R4 Roll at TX
            public float fTxPitch;                                  // R4 Pitch at TX
            public float fTemperature;                              // R4 Temperature in Channel 1
            public short VariableDraft;                             // I2
            public short spare2;                                    // I2 
            public float fRxRoll;                                    // R4 Roll at RX
            public float fRxPitch;                                  // R4 Pitch at RX
            public uint lOffset;                                    // U4 Offset for sample vector
            public uint lCount;                                     // U4 Number of samples
        }
        #endregion

        #region StructConfigurationHeader
        /// <summary>
        /// The packed layout is three 128-byte strings (384), three floats (12), 116 spare bytes
        /// and a uint, giving 516 bytes. ByValTStr marshals each string into a fixed field that
        /// includes a terminating null.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        struct StructConfigurationHeader
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string cSurveyName;                  // CHAR[128]
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string cTransectName;                // CHAR[128]
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string cSounderName;                 // CHAR[128]
            public float fMotionX;                      // R4	0.01	[m]  Position of sounder relative to vessel Reference Location
            public float fMotionY;                      // R4	0.01	[m]  Position of sounder relative to vessel Reference Location
            public float fMotionZ;                      // R4	0.01	[m]  Position of sounder relative to vessel Reference Location
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 116)]
            public string cSpare;                       // CHAR[116]
            public uint lTransducerCount;               // U4  Number of transducers to follow
        }
        #endregion

        #region StructConfigurationTransducer
        /// <summary>
        /// The packed layout is 128 + 4 + 15 floats (60) + 128, giving 320 bytes. CreateHeader
        /// always writes eight of these, 2560 bytes, so a configuration datagram is 12 + 516 + 2560
        /// = 3088 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        struct StructConfigurationTransducer
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string cChannelId;                   // CHAR[128]  Unique channel name / Transducer name
            public uint lBeamType;                      // U4	0x0001	# 1 = single beam, 0 = split beam
            public float fFrequency;                    // R4	0.01	[Hz] Nominal Frequency
            public float fGain;                         // R4	0.01	[dB] Nominal Absolute sensitivity, TVG = X + 20logR
            public float fEquivalentBeamAngle;          // R4	0.01	[dB]
            public float fBeamWidthAlongship;           // R4	0.01	[deg]
            public float fBeamWidthAthwartship;         // R4	0.01	[deg]
            public float fAngleSensitivityAlongship;    // R4	0.01	[-]
            public float fAngleSensitivityAthwartship;  // R4	0.01	[-]
            public float fAngleOffsetAlongship;         // R4	0.01	[deg]
            public float fAngleOffsetAthwartship;       // R4	0.01	[deg]
            public float fPosX;                         // R4	0.01	X Position of the transducer relative to vessel Reference Location.
            public float fPosY;                         // R4	0.01	Y Position of the transducer relative to vessel Reference Location.
            public float fPosZ;                         // R4	0.01	Z Position of the transducer relative to vessel Reference Location.
            public float fDirX;                         // R4	0.01	X Rotation for cradle alternatively three rotations of transducer
            public float fDirY;                         // R4	0.01	Y Rotation for cradle alternatively three rotations of transducer
            public float fDirZ;                         // R4	0.01	Z Rotation for cradle alternatively three rotations of transducer
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string cSpare;                       // CHAR[128]
        }
        #endregion


        /// <summary>
        /// Must be set before subscriptions or data are made. MakeOutPutData and CreateHeader use
        /// it without a null check.
        /// </summary>
        public PingCollector PingCollector { get; set; }
        public bool MustWaitForPosition { get; private set; }
        public bool MustWaitForHeading { get; private set; }


        #region MakeTextDatagram

        /// <summary>
        /// Prefixes the payload with a 12-byte header of the given type and time. For example, a
        /// 20-byte text gives a 32-byte datagram. Files get that datagram as is, while the network
        /// gets the serialized length 32, the datagram, and the same length again.
        /// </summary>
        private byte[] MakeTextDatagram(byte[] bText, ulong ftTime, uint lDatagramType)
        {
            // make header
            StructDatagramHeader datagramHeader;
            datagramHeader.lDatagramType = lDatagramType;
            datagramHeader.ftTime = ftTime;
            byte[] datagramHeaderBytes = RawSerializing.Serialize(datagramHeader);
            // full data
            byte[] dataBytes = new byte[0];
            int l = dataBytes.Length;
            Array.Resize<byte>(ref dataBytes, l + datagramHeaderBytes.Length + bText.Length);
            Buffer.BlockCopy(datagramHeaderBytes, 0, dataBytes, l, datagramHeaderBytes.Length);
            Buffer.BlockCopy(bText, 0, dataBytes, l + datagramHeaderBytes.Length, bText.Length);

            // file - no outer datagram
            if (OutputDestination == EnumOutputDestination.File)
                return dataBytes;

            // network - size + datagram + size
            byte[] returnBytes = new byte[0];
            int pos = 0;
            int datalength = dataBytes.Length;
            byte[] datalengthBytes = RawSerializing.Serialize(datalength);

            int l1 = returnBytes.Length;
            // The buffer is sized once for length, datagram and trailing length, so the three
            // copies fill it exactly.
            Array.Resize<byte>(ref returnBytes, l1 + datalengthBytes.Length + dataBytes.Length + datalengthBytes.Length);

            // header
            Buffer.BlockCopy(datalengthBytes, 0, returnBytes, pos, datalengthBytes.Length);
            pos += datalengthBytes.Length;

            // datagram
            Buffer.BlockCopy(dataBytes, 0, returnBytes, pos, dataBytes.Length);
            pos += dataBytes.Length;

            // trailer
            Buffer.BlockCopy(datalengthBytes, 0, returnBytes, pos, datalengthBytes.Length);

            return returnBytes;
        }
        #endregion


        #region MakeOutPutData

        /// <summary>
        /// Per ping, it builds one sample datagram per channel in ChannelCollectorList order. In
        /// file mode each datagram goes straight to Output and the method returns null. In network
        /// mode all channels are concatenated, each framed by its length, and returned. Any missing
        /// or invalid channel aborts the ping with null; in file mode, channels written before the
        /// bad one stay written.
        /// </summary>
        public byte[] MakeOutPutData(PingInfo pingInfo)
        {
            byte[] outputData = new byte[0];
            int pos = 0;

            // pingData = Den informasjonen som kommer fra cache
            if (pingInfo == null) return null;

            // The counter advances before any validation, so pings that later return null still
            // count toward the every-tenth-ping configuration cadence.
            _pingNumber++;
            // Initial datagram Er rart!!!
            if (OutputDestination == EnumOutputDestination.File && _pingNumber % 10 == 0)
            {
                // Writes the configuration datagram ahead of this ping's samples on pings 0, 10,
                // 20 and so on. The string given here becomes the survey name.
                var initData = MakeInitData("Network");
                Output.WriteBufferToOutput(initData, pingInfo.PingTime, true);
            }

            // A 1-based index that follows the same list order CreateHeader uses for the
            // transducer records, so nChannel n refers to the n-th record.
            int channelNumber = 0;
            foreach (var channelCollector in PingCollector.ChannelCollectorList)
            {
                // Looks up the channel state that matches this ping's time. If any channel has
                // none, the whole ping is dropped rather than written with a gap.
                var channel = PingCollector.GeChannelInfoByChannelIDAndPingTime(channelCollector.ChannelId, pingInfo.PingTime);
                if (channel == null) return null;

                channelNumber++;

                // Datagram header + header + data + datagram header

                byte[] sampleBytes = WriteSampleDatagram(channel, pingInfo, channelNumber);
                byte[] dataSampleData = GetSampleData(channel);

                if (sampleBytes == null || dataSampleData == null) return null;

                // Zero or negative frequency, sample interval, pulse length, gain or absorption,
                // an empty channel id or negative beam widths drop the whole ping. Beam widths of
                // exactly zero are accepted.
                if (sampleBytes.Length == 0 || dataSampleData.Length == 0 ||
                       channel.Frequency <= 0 || channel.SampleInterval <= 0 || channel.PulseLength <= 0 ||
                       channel.Gain <= 0 || channel.ChannelId.Equals("") || channel.BeamWidthAlongship < 0 ||
                       channel.BeamWidthAthwartship < 0 || channel.Absortion <= 0)
                {
                    return null; // invalid ChannelInfo
                }

                // The depth sentence for the selected channel is written to Output in both modes,
                // ahead of that channel's sample datagram.
                if (channelCollector.ChannelId == SelectedChannel)
                {
                    WriteNmeaDepth(channel, pingInfo);
                }

                // In file mode there is no length framing: the 84-byte prefix and the samples form
                // one datagram per write. pos stays 0 on this path.
                if (OutputDestination == EnumOutputDestination.File)
                {
                    byte[] dataBytes = new byte[0];
                    int dataLength = sampleBytes.Length + dataSampleData.Length;

                    Array.Resize<byte>(ref dataBytes, dataLength);

                    Buffer.BlockCopy(sampleBytes, 0, dataBytes, pos, sampleBytes.Length);
                    Buffer.BlockCopy(dataSampleData, 0, dataBytes, sampleBytes.Length, dataSampleData.Length);
                    Output.WriteBufferToOutput(dataBytes, pingInfo.PingTime, true);
                }
                else
                {
                    // add datagram size to stream with size before AND after the data
                    int lOutPut = outputData.GetLength(0);

                    int iDataLength = sampleBytes.Length + dataSampleData.Length;
                    byte[] datalengthBytes = RawSerializing.Serialize(iDataLength);
                    int lResize = iDataLength + 2 * datalengthBytes.Length;

                    Array.Resize<byte>(ref outputData, lOutPut + lResize);


                    Buffer.BlockCopy(datalengthBytes, 0, outputData, pos, datalengthBytes.Length);
                    pos += datalengthBytes.Length;

                    Buffer.BlockCopy(sampleBytes, 0, outputData, pos, sampleBytes.Length);
                    pos += sampleBytes.Length;

                    Buffer.BlockCopy(dataSampleData, 0, outputData, pos, dataSampleData.Length);
                    pos += dataSampleData.Length;

                    Buffer.BlockCopy(datalengthBytes, 0, outputData, pos, datalengthBytes.Length);
                    pos += datalengthBytes.Length;
                }
            }

            // In file mode everything has already been written to Output, so the caller gets
            // nothing to send.
            if (OutputDestination == EnumOutputDestination.File)
                return null;

            return outputData;
        }

        #endregion

        #region MakeInitData
        /// <summary>
        /// Needs PingCollector.CurrentPingInfo for the time and the channel states. Files get the
        /// bare configuration datagram. The network gets it framed by its length on both sides, and
        /// _pingNumber is set to 0, which lets annotations and NMEA through.
        /// </summary>
        public byte[] MakeInitData(string filename)
        {
            byte[] outputData = new byte[0];
            int pos = 0;

            if (PingCollector == null || PingCollector.CurrentPingInfo == null) return null;

            byte[] configBytes = CreateHeader(PingCollector.CurrentPingInfo, filename);

            if (OutputDestination == EnumOutputDestination.File)
            {
                return configBytes;
            }
            else
            {
                _pingNumber = 0;

                // Write header
                int dataLength = configBytes.Length;
                byte[] datalengthBytes = RawSerializing.Serialize(dataLength);

                // Size before first datagram
                int lResize = dataLength + 2 * datalengthBytes.Length;

                // The buffer is sized for length + configuration + length, so the three copies
                // fill it exactly.
                Array.Resize<byte>(ref outputData, lResize);

                if (outputData != null)
                {
                    Buffer.BlockCopy(datalengthBytes, 0, outputData, pos, datalengthBytes.Length);
                    pos += datalengthBytes.Length;

                    Buffer.BlockCopy(configBytes, 0, outputData, pos, configBytes.Length);
                    pos += configBytes.Length;

                    Buffer.BlockCopy(datalengthBytes, 0, outputData, pos, datalengthBytes.Length);
                    pos += datalengthBytes.Length;

                    return outputData;
                }
                return null;
            }
        }
        #endregion

        #region MakeTerminationData
        /// <summary>
        /// Resets the counter to -1 in either destination, so annotations and NMEA return null
        /// until the next init or ping. The format has no closing datagram, so null is returned.
        /// </summary>
        public byte[] MakeTerminationData(EnumTerminationMode closingMode)
        {
            if (OutputDestination == EnumOutputDestination.File)
            {
                _pingNumber = -1;
            }

            _pingNumber = -1;

            // no termination data in EA400Raw
            
            BaseCollector.ShowDebugMessage(Debug, this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);

            return null;
        }

        #endregion

        #region MakeAnnotation

        /// <summary>
        /// Refused until a ping or network init has moved the counter to 0 or above. Encoding.ASCII
        /// replaces any non-ASCII character with '?'.
        /// </summary>
        public byte[] MakeAnnotation(string text, ulong pingTime)
        {
            if (_pingNumber < 0) return null;

            byte[] data = Encoding.ASCII.GetBytes(text);

            return MakeTextDatagram(data, pingTime, lTextDatagramType);
        }
        #endregion

        #region MakeNMEA

        /// <summary>
        /// The NMEA bytes are wrapped as they are, with no checksum or terminator added.
        /// </summary>
        public byte[] MakeNMEA(byte[] NMEAdata, ulong pingTime)
        {
            if (_pingNumber < 0) return null;

            return MakeTextDatagram(NMEAdata, pingTime, lNMEADatagramType);
        }

        #endregion

        #region private methods
        /// <summary>
        /// Builds an SDDPT sentence from the depth below the transducer and the transducer depth.
        /// For example, BottomDepth 25.5 and TransducerDepth 1.25 give "SDDPT,24.25,1.25,". The
        /// checksum from RelayCollector.GetCheckSum is computed over the text without '$' and '*',
        /// appended as two uppercase hex digits, and the sentence ends with a null character.
        /// </summary>
        private void WriteNmeaDepth(ChannelInfo channel, PingInfo pingInfo)
        {
            if (channel == null) return;

            // The invariant culture keeps '.' as the decimal separator whatever the machine
            // locale, because a comma would break the sentence's fields.
            CultureInfo culture = CultureInfo.InvariantCulture;

            string text = "SDDPT," +
                (channel.BottomDepth - channel.TransducerDepth).ToString("F2", culture) + ",";

            text += channel.TransducerDepth.ToString("F2", culture) + ",";
            string checkSum = RelayCollector.GetCheckSum(text).ToString("X2");

            text = "$" + text + "*" + checkSum + '\0';

            byte[] data = MakeTextDatagram(Encoding.ASCII.GetBytes(text), pingInfo.PingTime, lNMEADatagramType);
            
            // Written straight to Output even in network mode, so this datagram is never part of
            // MakeOutPutData's returned buffer.
            Output.WriteBufferToOutput(data, pingInfo.PingTime, true);
        }

        /// <summary>
        /// Lays out the datagram header, the configuration header and exactly eight transducer
        /// records, growing one array as it goes. Slots past the channel count, and channels with
        /// no state at the ping time, are serialized as default-valued records.
        /// </summary>
        private byte[] CreateHeader(PingInfo pingInfo, string fileName)
        {
            byte[] returnByteArray = new byte[0];
            int pos = 0;

            // Config Datagram Header
            StructDatagramHeader datagramHeader;
            datagramHeader = new StructDatagramHeader();

            // Config Header
            StructConfigurationHeader configurationHeader;
            configurationHeader = new StructConfigurationHeader();

            datagramHeader.lDatagramType = lConfigurationDatagramType;
            datagramHeader.ftTime = pingInfo.PingTime;

            // A ByValTStr field of 128 holds at most 127 characters plus the terminator, so longer
            // names leave the survey name unset.
            if (fileName.Length < 128)
                configurationHeader.cSurveyName = fileName;

            // Transect number
            configurationHeader.cTransectName = "1";
            configurationHeader.cSounderName = "EA440"; 
            configurationHeader.fMotionX = 0;
            configurationHeader.fMotionY = 0;
            configurationHeader.fMotionZ = 0;
            // This is the real number of channels, while the loop below always writes eight
            // records.
            configurationHeader.lTransducerCount = (uint)PingCollector.ChannelCollectorList.Count;

            // Serialize configuration
            byte[] bytesDatagramHeader = RawSerializing.Serialize(datagramHeader);
            byte[] bytesConfigHeader = RawSerializing.Serialize(configurationHeader);

            Array.Resize<byte>(ref returnByteArray, bytesDatagramHeader.Length + bytesConfigHeader.Length);

            Buffer.BlockCopy(bytesDatagramHeader, 0, returnByteArray, pos, bytesDatagramHeader.Length);
            pos += bytesDatagramHeader.Length;

            Buffer.BlockCopy(bytesConfigHeader, 0, returnByteArray, pos, bytesConfigHeader.Length);
            pos += bytesConfigHeader.Length;

            // write all transducers (but max 8)
            for (int i = 0; i < 8; i++)
            {
                var channelInfoConfigTransducer = new StructConfigurationTransducer();

                if (PingCollector.ChannelCollectorList.Count > i)
                {
                    ChannelCollector channelCollector = PingCollector.ChannelCollectorList.ElementAt(i);

                    var channel = channelCollector.GetChannelInfoForPingTime(pingInfo.PingTime);

                    if (channel != null)
                    {
                        channelInfoConfigTransducer.cChannelId = channel.ChannelId;
                        channelInfoConfigTransducer.lBeamType = (uint)channel.BeamType;
                        channelInfoConfigTransducer.fFrequency = (float)channel.Frequency;
                        channelInfoConfigTransducer.fGain = (float)channel.Gain;
                        channelInfoConfigTransducer.fEquivalentBeamAngle = (float)channel.EquivalentBeamAngle;
                        channelInfoConfigTransducer.fBeamWidthAlongship = (float)channel.BeamWidthAlongship;
                        channelInfoConfigTransducer.fBeamWidthAthwartship = (float)channel.BeamWidthAthwartship;
                        channelInfoConfigTransducer.fAngleSensitivityAlongship = (float)channel.AngleSensitivityAlongship;
                        channelInfoConfigTransducer.fAngleSensitivityAthwartship = (float)channel.AngleSensitivityAthwartship;
                        channelInfoConfigTransducer.fAngleOffsetAlongship = (float)channel.OffsetAlongship;
                        channelInfoConfigTransducer.fAngleOffsetAthwartship = (float)channel.OffsetAthwartship;
                        channelInfoConfigTransducer.fPosX = (float)channel.TransducerAlong;
                        channelInfoConfigTransducer.fPosY = (float)channel.TransducerAthwart;
                        channelInfoConfigTransducer.fPosZ = (float)channel.TransducerDown;
                        channelInfoConfigTransducer.fDirX = (float)channel.TransducerPitch;
                        channelInfoConfigTransducer.fDirY = (float)channel.TransducerRoll;
                        channelInfoConfigTransducer.fDirZ = (float)channel.TransducerAzimuth;
                    }
                }

                // Serialize channel
                byte[] bytesChannel = RawSerializing.Serialize(channelInfoConfigTransducer);            
                // The array grows by one record on each pass, and pos always marks its current
                // end.
                Array.Resize<byte>(ref returnByteArray, pos + bytesChannel.Length);
                Buffer.BlockCopy(bytesChannel, 0, returnByteArray, pos, bytesChannel.Length);
                pos += bytesChannel.Length;
            }

            return returnByteArray;
        }

        /// <summary>
        /// Returns the 84-byte prefix of a sample datagram; MakeOutPutData appends the samples
        /// themselves. Timing comes from the channel's ping time, and motion and environment come
        /// from the PingInfo. RX roll and pitch, offset and spare are written as zero.
        /// </summary>
        private byte[] WriteSampleDatagram(ChannelInfo channelInfo, PingInfo pingInfo, int channelNumber)
        {
            if (_pingNumber < 0) return null;

            StructDatagramHeader datagramHeader;
            datagramHeader = new StructDatagramHeader();

            StructSampleHeader sampleHeader;
            sampleHeader = new StructSampleHeader();

            datagramHeader.lDatagramType = lSampleDatagramType;
            datagramHeader.ftTime = channelInfo.PingTime; 

            sampleHeader.nChannel = (short) channelNumber;
            sampleHeader.fFrequency = (float) channelInfo.Frequency; 
            sampleHeader.fBandWidth = (float) channelInfo.BandWith;
            sampleHeader.fSoundVelocity = (float) pingInfo.SoundVelocity;
            sampleHeader.fTemperature = (float) pingInfo.Temperature;
            sampleHeader.fHeave = (float) pingInfo.Heave;
            sampleHeader.fTxRoll = (float) pingInfo.Roll;
            sampleHeader.fTxPitch = (float) pingInfo.Pitch;   
            sampleHeader.fRxRoll = 0; 
            sampleHeader.fRxPitch = 0;
            sampleHeader.fAbsorptionCoefficient = (float)channelInfo.Absortion;
            sampleHeader.fPulseLength = (float) channelInfo.PulseLength;
            sampleHeader.fSampleInterval = (float) channelInfo.SampleInterval;
            sampleHeader.fTransducerDepth = (float) channelInfo.TransducerDepth;
            sampleHeader.fTransmitPower = (float) channelInfo.TransmitPower;
            // Scaled by 100 and truncated toward zero into a short. For example, 1.237 gives
            // 123.7, which becomes 123.
            sampleHeader.VariableDraft = (short)(channelInfo.VariableDraft * 100);
            sampleHeader.spare2 = 0;
            sampleHeader.lOffset = 0;
            sampleHeader.nMode = 0;
            // Bit 0 of nMode marks that samples follow. lCount is half the byte length, so 2000
            // bytes give 1000 samples, and an odd trailing byte is not counted.
            var sampleData = GetSampleData(channelInfo);
            if (sampleData != null && sampleData.Length > 0)
            {
                sampleHeader.nMode |= 1;
                sampleHeader.lCount = (uint)sampleData.Length / 2; // 2 byte each
            }
            else
            {
                sampleHeader.lCount = 0;
            }

            byte[] returnByteArray = new byte[0];
            int pos = 0;

            byte[] datagramHeaderBytes = RawSerializing.Serialize(datagramHeader);
            byte[] sampleHeaderBytes = RawSerializing.Serialize(sampleHeader);

            Array.Resize<byte>(ref returnByteArray, sampleHeaderBytes.Length + datagramHeaderBytes.Length);

            Buffer.BlockCopy(datagramHeaderBytes, 0, returnByteArray, pos, datagramHeaderBytes.Length);
            pos += datagramHeaderBytes.Length;

            Buffer.BlockCopy(sampleHeaderBytes, 0, returnByteArray, pos, sampleHeaderBytes.Length);
            pos += sampleHeaderBytes.Length;

            return returnByteArray;
        }

        #endregion private methods

        #region IDataOutputMaker

        /// <summary>
        /// Returns null for a null ping and an empty array otherwise. It neither writes to Output
        /// nor touches _pingNumber.
        /// </summary>
        public byte[] WritepingData(PingInfo pingData)
        {
            if (pingData == null) return null;

            return new byte[0];
        }
        #endregion
    }
}
