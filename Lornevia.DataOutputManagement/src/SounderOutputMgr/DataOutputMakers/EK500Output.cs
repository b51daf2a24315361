/*
 * Builds the EK500 Ethernet datagrams of one ping from the channel data that the ping collector
 * holds. The configuration is an EK500 one that replaces the echogram configuration the base
 * created, and it holds one switch per datagram kind. The power and Sv switches also decide which
 * sample subscriptions OpenSubscriptions and CloseSubscriptions add to the base's. MakeOutPutData
 * walks the selected channels and appends each switched-on datagram as raw bytes, with the two
 * header bytes and the eight time digits formed from ASCII text.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.DataOutputManagement.SounderOutputMgr.DataCollectors;
using Lornevia.DataOutputManagement.SounderOutputMgr.OutputBaseClasses;

namespace Lornevia.DataOutputManagement.SounderOutputMgr.DataOutputMakers
{
    /// <summary>
    /// EK500 datagram output: for each ping and selected channel the datagrams its configuration
    /// switches on, in the layouts the Ethernet output sends: depth (D), echogram (Q), power
    /// samples (W) and Sv samples (V). Sample data goes out in blocks of at most 1454 bytes.
    /// </summary>
    public class EK500Output : EchogramOutput
    {
        /// <summary>
        /// 1454 bytes; for example, 3000 sample bytes go out as blocks of 1454, 1454 and 92 at
        /// offsets 0, 1454 and 2908.
        /// </summary>
        private const int MaxSampleBlockBytes = 0x5ae;

        private EK500OutputConfiguration EK500OutputConfiguration
        {
            // Casts the base's configuration, which the constructor sets to an EK500
            // configuration.
            get { return (EK500OutputConfiguration)SpecificOutputConfiguration; }
        }

        public EK500Output()
        {
            OutputTypeName = EnumOutputType.EK500.ToString();
            FileExtension = "ek5";
            // Keeps the echogram defaults the base set, in an EK500 configuration.
            var newConfig = new EK500OutputConfiguration();
            newConfig.CopyBaseConfiguration((EchogramOutputConfiguration)SpecificOutputConfiguration);
            // The replaced configuration's type id is carried over.
            newConfig.ConfigurationTypeId = SpecificOutputConfiguration.ConfigurationTypeId;
            SpecificOutputConfiguration = newConfig;
        }

        public override void OpenSubscriptions()
        {
            // The base subscriptions open first, then the sample ones; CloseSubscriptions removes
            // them in the reverse order.
            base.OpenSubscriptions();
            // Without a collector, its channel list or a selection, only the base subscriptions
            // are opened.
            if (PingCollector == null || PingCollector.ListOfChannelStrings == null || SelectedChannels == null)
                return;
            foreach (string channelKey in SelectedChannels)
            {
                if (EK500OutputConfiguration.Power)
                    PingCollector.OpenSampleDataPowerSubscriptions(channelKey);
                if (EK500OutputConfiguration.Sv)
                    PingCollector.OpenSampleDataSvSubscriptions(channelKey, EK500OutputConfiguration);
            }
        }

        public override void CloseSubscriptions()
        {
            if (PingCollector != null && PingCollector.ListOfChannelStrings != null && SelectedChannels != null)
            {
                foreach (string channelKey in SelectedChannels)
                {
                    if (EK500OutputConfiguration.Power)
                        PingCollector.CloseSampleDataPowerSubscriptions(channelKey);
                    if (EK500OutputConfiguration.Sv)
                        PingCollector.CloseSampleDataSvSubscriptions(channelKey);
                }
            }
            base.CloseSubscriptions();
        }

        public override void CopyConfiguration(BaseOutputConfiguration srcBase)
        {
            // A source whose configuration is not an EK500 one passes null here.
            EK500OutputConfiguration.CopyConfiguration(srcBase.SpecificOutputConfiguration as EK500OutputConfiguration);
            base.CopyConfiguration(srcBase);
        }

        public override void LoadState(object pUnkStateContext, bool bPartialLoad, object pIUnkClientsEnum)
        {
            try
            {
                // A failure in the EK500 part is reported and the base state is still loaded;
                // SaveState does the same.
                EK500OutputConfiguration.LoadState(pUnkStateContext as IHierarchicalParameterStg2);
            }
            catch (Exception ex)
            {
                BaseCollector.ShowExceptionMessage(GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
            }
            base.LoadState(pUnkStateContext, bPartialLoad, pIUnkClientsEnum);
        }

        public override void SaveState(object pUnkStateContext, bool bPartialSave, object pIUnkClientsEnum)
        {
            try
            {
                EK500OutputConfiguration.SaveState(pUnkStateContext as IHierarchicalParameterStg2);
            }
            catch (Exception ex)
            {
                BaseCollector.ShowExceptionMessage(GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
            }
            base.SaveState(pUnkStateContext, bPartialSave, pIUnkClientsEnum);
        }

        /// <summary>
        /// The switched-on datagrams of every selected channel for this ping, one after the other;
        /// null when none was made.
        /// </summary>
        public override byte[] MakeOutPutData(PingInfo pingInfo)
        {
            if (pingInfo == null || PingCollector == null || SelectedChannels == null)
                return null;
            var data = new List<byte>();
            foreach (string channelKey in SelectedChannels)
            {
                // A selected channel with no data at this ping time is skipped.
                ChannelInfo channelInfo = PingCollector.GeChannelInfoByChannelIDAndPingTime(channelKey, pingInfo.PingTime);
                if (channelInfo == null)
                    continue;
                // Within a channel the order is depth, echogram, power, Sv; the channels follow
                // the order of the selection.
                if (EK500OutputConfiguration.Depth)
                    data.AddRange(WriteDepthDatagram(channelInfo));
                if (EK500OutputConfiguration.Echogram)
                {
                    byte[] echogram = WriteEchogramDatagram(channelInfo, pingInfo);
                    // An echogram that could not be made is left out, and the channel's other
                    // datagrams still go.
                    if (echogram != null)
                        data.AddRange(echogram);
                }
                if (EK500OutputConfiguration.Power && channelInfo.PowerSampleData != null)
                    data.AddRange(WriteSampleDatagrams(channelInfo, channelInfo.PowerSampleData, "W"));
                if (EK500OutputConfiguration.Sv && channelInfo.SvSampleData != null)
                    data.AddRange(WriteSampleDatagrams(channelInfo, channelInfo.SvSampleData, "V"));
            }
            // Null rather than an empty array when nothing was made, for example when no channel
            // had data or every switch is off.
            return data.Count > 0 ? data.ToArray() : null;
        }

        /// <summary>
        /// "D" and the channel number (two header bytes), the UTC ping time as "HHmmssff", then
        /// depth and reflectivity.
        /// </summary>
        private static byte[] WriteDepthDatagram(ChannelInfo channelInfo)
        {
            var dg = new EthernetOutput.StructDepthDg();
            dg.Header = Header("D", channelInfo.ChannelNumber);
            dg.Separator1 = ',';
            dg.PingTime = PingTime(channelInfo.PingTime);
            dg.Separator2 = ',';
            dg.fDepth = (float)channelInfo.BottomDepth;
            dg.fSs = (float)channelInfo.BottomReflectivity;
            // Transducer number 1 and slope 0 are fixed; only the depth and the reflectivity come
            // from the channel.
            dg.lTransducerNumber = 1;
            dg.fSlopeAthwartShip = 0f;
            return RawSerializing.Serialize(dg);
        }

        /// <summary>
        /// The samples in blocks of at most 1454 bytes, each behind its own header; the top bit of
        /// the block number marks the last block.
        /// </summary>
        private static byte[] WriteSampleDatagrams(ChannelInfo channelInfo, byte[] sampleData, string dgType)
        {
            var data = new List<byte>();
            var dg = new EthernetOutput.StructSampleDg();
            dg.Header = Header(dgType, channelInfo.ChannelNumber);
            dg.Separator1 = ',';
            dg.PingTime = PingTime(channelInfo.PingTime);
            dg.Separator2 = ',';
            // Empty sample data skips the loop and gives an empty array, without even a header.
            int remaining = sampleData.Length;
            int srcOffset = 0;
            while (remaining > 0)
            {
                // Full blocks are sent until the rest fits; the last block takes what remains and
                // is marked.
                if (remaining > MaxSampleBlockBytes)
                {
                    dg.nNoOfBytes = MaxSampleBlockBytes;
                }
                else
                {
                    dg.nNoOfBytes = (ushort)remaining;
                    // For example, a last block numbered 2 goes out as 0x8002.
                    dg.nBlockNumber = (ushort)(dg.nBlockNumber | 0x8000);
                }
                // Each header is serialized before its block, with that block's byte count, offset
                // and number.
                data.AddRange(RawSerializing.Serialize(dg));
                var block = new byte[dg.nNoOfBytes];
                Array.Copy(sampleData, srcOffset, block, 0, block.Length);
                data.AddRange(block);
                remaining -= dg.nNoOfBytes;
                srcOffset += dg.nNoOfBytes;
                // nOffset gives the block's position in the whole sample array.
                dg.nOffset += dg.nNoOfBytes;
                dg.nBlockNumber++;
            }
            return data.ToArray();
        }

        private static byte[] Header(string type, int channelNumber)
        {
            // Only the type letter and the first character of the number are kept, so channel 3
            // gives 'D','3'.
            string text = type + channelNumber;
            return new[] { Convert.ToByte(text[0]), Convert.ToByte(text[1]) };
        }

        private static byte[] PingTime(ulong pingTime)
        {
            // The file time counts 100-ns ticks from 1601; it is shown in UTC as hours down to
            // hundredths, so 13:05:42.37 gives "13054237", and each digit is sent as its ASCII
            // byte.
            string text = DateTime.FromFileTime((long)pingTime).ToUniversalTime().ToString("HHmmssff");
            var bytes = new byte[8];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = Convert.ToByte(text[i]);
            return bytes;
        }
    }
}
