/*
 * Produces XTF side-scan output for the selected channel. MakeInitData returns a file header
 * followed by a 768-byte block of channel records. Each call to MakeOutPutData then returns one
 * ping record: a ping header, and for every side-scan channel at that ping time a channel header
 * followed by two bytes per sample. A ping counter kept across calls numbers the records, and
 * MakeTerminationData resets it so the next file starts again at zero. Pings without position or
 * heading produce no record, and OpenSubscriptions asks the collector for depth data of the
 * selected channel and for side-scan samples of each listed channel.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Reflection;

using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.Utility;

using Lornevia.DataOutputManagement.SounderOutputMgr.OutputBaseClasses;
using Lornevia.DataOutputManagement.SounderOutputMgr.DataCollectors;

namespace Lornevia.DataOutputManagement.SounderOutputMgr.DataOutputMakers
{
    class TritonXtfOutput : BaseOutput, IDataOutputMaker
    {
        #region Constructor/Destructor

        /// <summary>
        /// The output is named and suffixed XTF, the channel is left out of the file name, and
        /// writing waits for both position and heading.
        /// </summary>
        public TritonXtfOutput() : base()
        {
            OutputTypeName    = EnumOutputType.XTF.ToString();
            FileExtension     = EnumOutputType.XTF.ToString();
            MustWaitForPosition = true;
            MustWaitForHeading = true;
            UseChannelInName   = false;
        }

        #endregion


        #region Constants and statics

        /// <summary>
        /// Knots per metre per second, so 5 m/s becomes about 9.72 knots.
        /// </summary>
        private const double METERSPERSECOND2KNOTS = 1.9438444924406046;

        #endregion

        #region IDataOutputMaker Members

        /// <summary>
        /// An output with no selected channel is rejected before the base checks run, because each
        /// ping record takes its bottom depth from that channel.
        /// </summary>
        public override bool CheckSettings(BaseOutputConfiguration configuration)
        {
            if (String.IsNullOrEmpty(configuration.SelectedChannel))
                return false;
            return base.CheckSettings(configuration);
        }

        /// <summary>
        /// Depth is subscribed only for the selected channel, and side-scan samples for every
        /// listed channel. When the channel list is null, the method returns after the depth
        /// subscription and before the base subscriptions are opened.
        /// </summary>
        public override void OpenSubscriptions()
        {
            if (PingCollector == null) return;
            PingCollector.OpenDepthSubscriptions(SelectedChannel);

            if (PingCollector.ListOfChannelStrings == null) return;

            foreach (string channelId in PingCollector.ListOfChannelStrings)
                PingCollector.OpenSampleDataSsSubscriptions(channelId, null);

            base.OpenSubscriptions();
        }

        /// <summary>
        /// Closes in the reverse order of OpenSubscriptions. A null collector or a null channel
        /// list returns before the base close runs.
        /// </summary>
        public override void CloseSubscriptions()
        {
            if (PingCollector == null) return;
            if (PingCollector.ListOfChannelStrings == null) return;

            foreach (string channelId in PingCollector.ListOfChannelStrings)
                PingCollector.CloseSampleDataSsSubscriptions(channelId);
            PingCollector.CloseDepthSubscriptions(SelectedChannel);

            base.CloseSubscriptions();
        }

        /// <summary>
        /// Starts at -1 so that the first record written gets ping number 0.
        /// </summary>
        int _iXTFPingNumber = -1;

        /// <summary>
        /// A record is skipped when latitude and longitude are both exactly 0, or when the heading
        /// is exactly 0; a heading of exactly 0 therefore also counts as missing.
        /// </summary>
        unsafe public byte[] MakeOutPutData(PingInfo pingInfo)
        {
            // skip the writing to file if one of the values are missing.
            if ((pingInfo.Latidude == 0 && pingInfo.Longitude == 0) || pingInfo.Heading == 0)
                return null;  // Navigation is mandatory

            try
            {
                // Index written into each channel header. It counts only side-scan channels, in
                // the order they are written.
                int channelCount = 0;
                UInt32 sizeOfXTF_PING_HEADER = 0;
                UInt32 sizeOfXTF_PING_CHAN_HEADER = 0;
                // The record size starts at the ping header's native size and grows, for each
                // side-scan channel, by one channel header plus two bytes per sample. E.g. two
                // channels of 1000 samples add 2 × (channel header size + 2000).
                sizeOfXTF_PING_HEADER = (uint)sizeof(XTFPINGHEADER);
                sizeOfXTF_PING_CHAN_HEADER = (uint)sizeof(XTFPINGCHANHEADER);

                // calculate memory need for Ping record
                foreach(ChannelCollector chCollector in PingCollector.ChannelCollectorList)
                {
                    // Sizing walks the channel collectors, while filling walks
                    // ListOfChannelsWithGlobalNumber. Both must select the same side-scan
                    // channels, or the copies below will not match the allocated size.
                    ChannelInfo tcInfo = chCollector.GetChannelInfoForPingTime(pingInfo.PingTime);
                    if (tcInfo != null && tcInfo.EchogramType == EKText.SideScanString)
                        sizeOfXTF_PING_HEADER = sizeOfXTF_PING_HEADER + sizeOfXTF_PING_CHAN_HEADER + (2 * tcInfo.NrOfSamples);
                }

                // Allocate memory and make a XTFPINGHEADER.
                byte[] xtfPingHeader = new byte[sizeOfXTF_PING_HEADER];
                // The counter is incremented before the selected-channel check, so a ping rejected
                // there still uses up a number.
                _iXTFPingNumber++;
                // The selected channel supplies the bottom depth that becomes the sensor's primary
                // altitude. With no channel info for this ping time, no record is made.
                ChannelInfo channelInfo = PingCollector.GeChannelInfoByChannelIDAndPingTime(SelectedChannel, pingInfo.PingTime);
                if (channelInfo == null)
                    return null;

                XTFPINGHEADER xtfHeader = WriteXtfPingHeader(pingInfo, sizeOfXTF_PING_HEADER, channelInfo.BottomDepth);

                // The length of the serialized header sets where the channel data starts.
                byte[] xtfheaderByteArr = RawSerializing.Serialize(xtfHeader);
                if (xtfheaderByteArr == null) return null;
                Buffer.BlockCopy(xtfheaderByteArr, 0, xtfPingHeader, 0, xtfheaderByteArr.Length);
                int offset = xtfheaderByteArr.Length;
                foreach (KeyValuePair<string, int> pair in PingCollector.ListOfChannelsWithGlobalNumber)
                {
                    ChannelInfo tcInfo = PingCollector.GeChannelInfoByChannelIDAndPingTime(pair.Key, pingInfo.PingTime);
                    if (tcInfo != null && tcInfo.EchogramType == EKText.SideScanString)
                    {
                        // Each channel's header and samples are copied back to back. When the
                        // sample data is missing, offset does not advance, so later channels move
                        // up and the unused tail of the buffer stays zero.
                        byte[] xtfChanHeader = WriteXtfChannelHeader(tcInfo, channelCount, pingInfo.SoundVelocity);
                        if (xtfChanHeader != null)
                        {

                            Buffer.BlockCopy(xtfChanHeader, 0, xtfPingHeader, offset, xtfChanHeader.Length);

                            offset += xtfChanHeader.Length;
                        }

                        byte[] xtfData = WriteXtfData(tcInfo);
                        if (xtfData != null)
                        {
                            Buffer.BlockCopy(xtfData, 0, xtfPingHeader, offset, xtfData.Length);
                            offset += xtfData.Length;
                        }

                        channelCount++;
                    }
                }
                // The returned buffer always has the precomputed size, however much was copied
                // into it.
                return xtfPingHeader;
            }
            catch (Exception err)
            {
                // Any exception is reported, and the ping then yields no record.
                BaseCollector.ShowExceptionMessage(GetType().Name, MethodBase.GetCurrentMethod().Name, err);
            }
            return null;
        }

        /// <summary>
        /// The collector supplies the sensor offsets and channel info, so without a collector no
        /// header is produced.
        /// </summary>
        public byte[] MakeInitData(string fileName)
        {
            if (PingCollector == null) return null;
            BaseCollector.ShowDebugMessage(Debug, GetType().Name, MethodBase.GetCurrentMethod().Name);
            return CreateXtfFileHeader(PingCollector, fileName);
        }

        public byte[] MakeTerminationData(Output.EnumTerminationMode closingMode)
        {
            // Resetting the counter makes the next file number its pings from 0 again. No closing
            // data is written.
            _iXTFPingNumber = -1;
            BaseCollector.ShowDebugMessage(Debug, GetType().Name, MethodBase.GetCurrentMethod().Name);
            return null;
        }

        /// <summary>
        /// XTF output writes no annotation records or NMEA records, so both of these makers return
        /// null.
        /// </summary>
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

        /// <summary>
        /// Make the xtf file header followed by a 768 bytes channel info block
        /// </summary>
        /// <param name="pingCollector"></param>
        /// <param name="fileName"></param>
        /// <returns>Byte array with the file header and the channel info block</returns>
        private byte[] CreateXtfFileHeader(PingCollector pingCollector, string fileName)
        {
            // Navigation units are metres. The origin and the yaw, pitch and roll offsets are
            // zero, and the GPS and motion sensor offsets come from the collector.
            XTFFILEHEADER fileHeader = new XTFFILEHEADER();

            fileHeader.FileFormat = (byte)EnumFileFormat.RETFORMAT_XTFV123;
            fileHeader.SystemType = (byte)EnumSystemType.ST_SYS100;
            fileHeader.SonarType = (byte)EnumSonarType.ST_SIDESCAN;
            fileHeader.NavUnits = (byte)EnumNavigationUnits.NU_METERS;
            fileHeader.NavigationLatency = 0;
            fileHeader.OriginY = 0f;
            fileHeader.OriginX = 0f;
            fileHeader.NavOffsetY = (float)pingCollector.GPSOffsetY;
            fileHeader.NavOffsetX = (float)pingCollector.GPSOffsetX;
            fileHeader.NavOffsetZ = (float)pingCollector.GPSOffsetZ;
            fileHeader.NavOffsetYaw = 0f;
            fileHeader.MRUOffsetY = (float)pingCollector.MotionOffsetY;
            fileHeader.MRUOffsetX = (float)pingCollector.MotionOffsetX;
            fileHeader.MRUOffsetZ = (float)pingCollector.MotionOffsetZ;
            fileHeader.MRUOffsetYaw = 0f;
            fileHeader.MRUOffsetPitch = 0f;
            fileHeader.MRUOffsetRoll = 0f;

            // Fixed 768-byte channel block. Records are laid end to end, and any part they do not
            // fill stays zero.
            byte[] chInfosByteArr = new byte[768];
            int byteArrInd = 0;
            int countOfCh = 0;
            foreach (KeyValuePair<string, int> pair in PingCollector.ListOfChannelsWithGlobalNumber)
            {
                // Channel records are added only when a current ping exists, because channel info
                // is looked up by that ping's time; otherwise the header declares zero channels.
                if (pingCollector.CurrentPingInfo != null)
                {
                    ChannelInfo chInfo = PingCollector.GeChannelInfoByChannelIDAndPingTime(pair.Key, pingCollector.CurrentPingInfo.PingTime);
                    if (chInfo != null && chInfo.EchogramType == EKText.SideScanString)
                    {
                        CHANINFO chaninfo = new CHANINFO();

                        // Side 0 marks port and side 1 starboard; any other value leaves the
                        // channel type at its default.
                        if (chInfo.SideScanSide == 0) chaninfo.TypeOfChannel = (byte)EnumChanneltype.CT_PORTSIDE;
                        if (chInfo.SideScanSide == 1) chaninfo.TypeOfChannel = (byte)EnumChanneltype.CT_STARBOARDSIDE;
                        // Sub-channel numbers start at 0 and follow the same list order and
                        // side-scan filter as the channel headers in MakeOutPutData.
                        chaninfo.SubChannelNumber = (byte)countOfCh;
                        chaninfo.CorrectionFlags = (byte)EnumSensorCorrectionFlags.SCF_CORRECT_RPH;
                        chaninfo.UniPolar = (byte)EnumChannelsPolarityFlags.ST_UNIPOLAR;
                        chaninfo.BytesPerSample = (byte)EnumBytesPerSampleFlags.ST_2BYTES;
                        // The Reserved field carries the channel's sample count.
                        chaninfo.Reserved = chInfo.NrOfSamples;
                        chaninfo.ChannelName = chInfo.ChannelId;
                        chaninfo.VoltScale = 100f;
                        chaninfo.Frequency = (float)chInfo.Frequency;
                        chaninfo.HorizBeamAngle = (float)chInfo.BeamWidthAlongship;
                        chaninfo.TiltAngle = 30f;
                        chaninfo.BeamWidth = (float)chInfo.BeamWidthAthwartship;
                        chaninfo.OffsetX = (float)chInfo.TransducerAlong;
                        chaninfo.OffsetY = (float)chInfo.TransducerAthwart;
                        chaninfo.OffsetZ = (float)chInfo.TransducerDepth;
                        chaninfo.SampleFormat = (byte)EnumSampleFormatFlags.ST_SAMPLEFORMAT_NATIVE;
                        countOfCh++;

                        byte[] chaninfoByteArr = RawSerializing.Serialize(chaninfo);
                        Buffer.BlockCopy(chaninfoByteArr, 0, chInfosByteArr, byteArrInd, chaninfoByteArr.Length);
                        byteArrInd += chaninfoByteArr.Length;
                    }
                }
            }

            // The channel count covers only the side-scan channels actually written into the
            // block.
            fileHeader.NumberOfSonarChannels = (ushort)countOfCh;

            // Serialize and combine the structs
            byte[] headerByteArr = RawSerializing.Serialize(fileHeader);
            // The result is the serialized header followed by the whole 768-byte block, whatever
            // the channel count.
            byte[] returnVal = new byte[headerByteArr.Length + chInfosByteArr.Length];
            System.Buffer.BlockCopy(headerByteArr, 0, returnVal, 0, headerByteArr.Length);
            System.Buffer.BlockCopy(chInfosByteArr, 0, returnVal, headerByteArr.Length, chInfosByteArr.Length);

            return returnVal;
        }


        /// <summary>
        /// Counts the side-scan channels at this ping time for NumChansToFollow, and keeps the
        /// first one found to supply the sensor position.
        /// </summary>
        private XTFPINGHEADER WriteXtfPingHeader(PingInfo pingInfo, UInt32 nBytes, double bottomDepth)
        {
            int sidescanChannels = 0;
            ChannelInfo sideScanChInfo = null;
            foreach (ChannelCollector chCollector in PingCollector.ChannelCollectorList)
            {
                ChannelInfo tchannelInfo = PingCollector.GeChannelInfoByChannelIDAndPingTime(chCollector.ChannelId, pingInfo.PingTime);
                if (tchannelInfo != null && tchannelInfo.EchogramType == EKText.SideScanString)
                {
                    sidescanChannels++;
                    if (sideScanChInfo == null)
                        sideScanChInfo = tchannelInfo;
                }
            }

            XTFPINGHEADER xtfPingHeader = new XTFPINGHEADER();
            xtfPingHeader.MagicNumber = 64206; // hex 0xFACE
            xtfPingHeader.HeaderType = (byte)EnumSonarHeaderType.ST_REGULAR_HEADER;
            xtfPingHeader.SubChannelNumber = 0;
            xtfPingHeader.NumChansToFollow = (ushort)sidescanChannels;
            xtfPingHeader.Reserved1 = 0;
            xtfPingHeader.Reserved1a = 0;

            // The record size is split into low and high 16-bit halves; e.g. 70000 gives 4464 and
            // 1.
            xtfPingHeader.NumBytesThisRecord1 = (ushort)(nBytes & 0xFFFF);
            xtfPingHeader.NumBytesThisRecord2 = (ushort)((nBytes >> 16) & 0xFFFF);

            // PingTime is read as a Windows file time. FromFileTime yields local time, which is
            // converted back to UTC, so every date field below is UTC.
            DateTime pingTime = DateTime.FromFileTime((long)pingInfo.PingTime).ToUniversalTime();
            xtfPingHeader.Year = (ushort)pingTime.Year;
            xtfPingHeader.Day = (byte)pingTime.Day;
            xtfPingHeader.Month = (byte)pingTime.Month;
            xtfPingHeader.JulianDay = (ushort)pingTime.DayOfYear;
            xtfPingHeader.Hour = (byte)pingTime.Hour;
            xtfPingHeader.Minute = (byte)pingTime.Minute;
            xtfPingHeader.Second = (byte)pingTime.Second;
            // Hundredths of a second are the milliseconds divided by 10 and truncated, so 457 ms
            // gives 45.
            xtfPingHeader.HSeconds = (byte)(pingTime.Millisecond / 10);
            xtfPingHeader.EventNumber = 0;
            xtfPingHeader.PingNumber = (uint)_iXTFPingNumber;
            // This field holds half the sound velocity, so 1500 becomes 750, while
            // ComputedSoundVelocity below keeps the full value.
            xtfPingHeader.SoundVelocity = (float)pingInfo.SoundVelocity / 2f;
            xtfPingHeader.OceanTide = 0f;
            xtfPingHeader.Reserved2 = 0;
            xtfPingHeader.ConductivityFreq = 0f;
            xtfPingHeader.TemperatureFreq = 0f;
            xtfPingHeader.PressureFreq = 0f;
            xtfPingHeader.PressureTemp = 0f;
            xtfPingHeader.Conductivity = 0f;
            xtfPingHeader.WaterTemperature = (float)pingInfo.Temperature;
            xtfPingHeader.Pressure = 0f;
            xtfPingHeader.ComputedSoundVelocity = (float)pingInfo.SoundVelocity;
            xtfPingHeader.MagX = 0f;
            xtfPingHeader.MagY = 0f;
            xtfPingHeader.MagZ = 0f;
            xtfPingHeader.AuxVal1 = 0f;
            xtfPingHeader.AuxVal2 = 0f;
            xtfPingHeader.AuxVal3 = 0f;
            xtfPingHeader.AuxVal4 = 0f;
            xtfPingHeader.AuxVal5 = 0f;
            xtfPingHeader.AuxVal6 = 0f;
            xtfPingHeader.SpeedLog = 0f;
            xtfPingHeader.Turbidity = 0f;
            // Speed is cast to float before it is converted to knots, and the same value fills
            // both ShipSpeed and SensorSpeed.
            double sensorSpeedInKnots = (float)pingInfo.VesselSpeed * METERSPERSECOND2KNOTS;
            xtfPingHeader.ShipSpeed = (float)sensorSpeedInKnots;
            xtfPingHeader.ShipGyro = (float)pingInfo.Heading;
            // Latitude goes into the Y coordinate and longitude into the X coordinate.
            xtfPingHeader.ShipYcoordinate = pingInfo.Latidude;
            xtfPingHeader.ShipXcoordinate = pingInfo.Longitude;
            xtfPingHeader.ShipAltitude = 0;
            xtfPingHeader.ShipDepth = 0;
            xtfPingHeader.FixTimeHour = (byte)pingTime.Hour;
            xtfPingHeader.FixTimeMinute = (byte)pingTime.Minute;
            xtfPingHeader.FixTimeSecond = (byte)pingTime.Second;
            xtfPingHeader.FixTimeHsecond = (byte)(pingTime.Millisecond / 10);
            xtfPingHeader.SensorSpeed = (float)sensorSpeedInKnots;
            xtfPingHeader.KP = 0f;

            // The sensor position is the first side-scan channel's transducer position. It falls
            // back to the vessel position when no side-scan channel has info at this ping time.
            if (sideScanChInfo != null)
            {
                xtfPingHeader.SensorYcoordinate = sideScanChInfo.TransducerLatitude;
                xtfPingHeader.SensorXcoordinate = sideScanChInfo.TransducerLongitude;
            }
            else
            {
                xtfPingHeader.SensorYcoordinate = pingInfo.Latidude;
                xtfPingHeader.SensorXcoordinate = pingInfo.Longitude;
            }
            xtfPingHeader.SonarStatus = 0;
            xtfPingHeader.RangeToFish = 0;
            xtfPingHeader.BearingToFish = 0;
            xtfPingHeader.CableOut = 0;
            xtfPingHeader.Layback = 0f;
            xtfPingHeader.CableTension = 0f;
            xtfPingHeader.SensorDepth = 0f;
            // The primary altitude is the selected channel's bottom depth, passed in by
            // MakeOutPutData.
            xtfPingHeader.SensorPrimaryAltitude = (float)bottomDepth;
            xtfPingHeader.SensorAuxAltitude = 0f;
            xtfPingHeader.SensorPitch = (float)pingInfo.Pitch;
            xtfPingHeader.SensorRoll = (float)pingInfo.Roll;
            xtfPingHeader.SensorHeading = (float)pingInfo.Heading;
            xtfPingHeader.Heave = (float)pingInfo.Heave;
            xtfPingHeader.Yaw = 0f;
            xtfPingHeader.AttitudeTimeTag = 0;
            xtfPingHeader.DOT = 0f;
            xtfPingHeader.NavFixMilliseconds = 0;
            // The computer clock fields repeat the ping time.
            xtfPingHeader.ComputerClockHour = xtfPingHeader.Hour;
            xtfPingHeader.ComputerClockMinute = xtfPingHeader.Minute;
            xtfPingHeader.ComputerClockSecond = xtfPingHeader.Second;
            xtfPingHeader.ComputerClockHsec = xtfPingHeader.HSeconds;
            xtfPingHeader.FishPositionDeltaX = 0;
            xtfPingHeader.FishPositionDeltaY = 0;
            xtfPingHeader.FishPositionErrorCode = 0;

            return xtfPingHeader;
        }

        /// <summary>
        /// Slant range is the sample count times the distance per sample, SampleInterval ×
        /// soundVelocity / 2. E.g. 0.0001 s at 1500 m/s is 0.075 m, so 1000 samples give 75 m and a
        /// duration of 0.1 s.
        /// </summary>
        private byte[] WriteXtfChannelHeader(ChannelInfo channelInfo, int iChannelIndex, double soundVelocity)
        {
            XTFPINGCHANHEADER xtfPingChanHeader = new XTFPINGCHANHEADER();
            xtfPingChanHeader.ChannelNumber = (ushort)iChannelIndex;
            xtfPingChanHeader.DownsampleMethod = 4;

            // find slantRange
            float fsampleRange = (float)channelInfo.SampleInterval * (float)soundVelocity / 2.0f;
            xtfPingChanHeader.SlantRange = channelInfo.NrOfSamples * fsampleRange; // In meters.
            xtfPingChanHeader.TimeDuration = (float)channelInfo.NrOfSamples * (float)channelInfo.SampleInterval;
            xtfPingChanHeader.SecondsPerPing = 0;
            xtfPingChanHeader.ProcessingFlags = (byte)EnumProcessingFlags.PF_SLANTRANGE;
            // Frequency is divided by 1000 and truncated, so 38500 becomes 38.
            xtfPingChanHeader.Frequency = (ushort)(channelInfo.Frequency / 1000.0);
            xtfPingChanHeader.InitialGainCode = 0;
            xtfPingChanHeader.GainCode = 0;
            xtfPingChanHeader.BandWidth = (ushort)channelInfo.BandWith;
            xtfPingChanHeader.ContactNumber = 0;
            xtfPingChanHeader.ContactClassification = 0;
            xtfPingChanHeader.ContactSubNumber = 0;
            xtfPingChanHeader.ContactType = 0;
            xtfPingChanHeader.NumSamples = channelInfo.NrOfSamples;
            xtfPingChanHeader.ContactTimeOffTrack = 0;
            xtfPingChanHeader.ContactCloseNumber = 0;
            xtfPingChanHeader.Reserved2 = 0;
            xtfPingChanHeader.FixedVSOP = 0;

            return RawSerializing.Serialize(xtfPingChanHeader);
        }

        /// <summary>
        /// Returns null when the channel has no side-scan samples, and the caller then leaves the
        /// data bytes out.
        /// </summary>
        private byte[] WriteXtfData(ChannelInfo channelInfo)
        {
            if (channelInfo.SsSampleData == null)
                return null;

            // memory for save SS triton sample data base in native xtf format
            uint fileLength = channelInfo.NrOfSamples * 2; // with 2 bytes
            byte[] returnBuffer = new byte[fileLength];

            for (int iSampleIndex = 0; iSampleIndex < channelInfo.NrOfSamples; iSampleIndex++)
            {
                float Sv;
                // Port samples are written in reverse, so the last sample comes first, while
                // starboard keeps the sample order.
                if (channelInfo.SideScanSide == 0) // Port
                {
                    Sv = (float)channelInfo.SsSampleData[channelInfo.NrOfSamples - iSampleIndex - 1];
                }
                else
                {
                    Sv = (float)channelInfo.SsSampleData[iSampleIndex];
                }
                // Each value is mapped to 0..65535 as follows: e raised to Sv/10, times 75, square
                // root, divided by 100, capped at 1. E.g. Sv 0 gives sqrt(75)/100 ≈ 0.0866 and
                // then 5675, while Sv 50 passes the cap and gives 65535.
                float outValue = (float)Math.Exp(Sv / 10);

                float temp = (float)Math.Sqrt(outValue * 75.0f);
                float temp2 = temp / 100.0f;

                // limit to 100% - 0dB
                if (temp2 > 1)
                    temp2 = 1;

                // scale back to integer
                ushort ssSample = (ushort)((temp2) * 65535.0);

                // add ss sample value , convert X endian Little Endian
                byte[] ssSampleByteArr = RawSerializing.Serialize(ssSample);
                // Only the first two serialized bytes of each sample are stored.
                returnBuffer[iSampleIndex * 2] = (ssSampleByteArr[0]);
                returnBuffer[iSampleIndex * 2 + 1] = (ssSampleByteArr[1]);
            }
            return returnBuffer;
        }
    }
}
