/*
 * Writes one space-separated text line per ping with the transducer position, bottom depth, UTC
 * date and time, and transducer depth for the selected channel. MustWaitForPosition is set to true
 * in the constructor. Depth subscriptions for SelectedChannel are opened and closed through
 * PingCollector, and the init, termination, annotation and NMEA hooks produce no bytes.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Text;
using Lornevia.DataOutputManagement.SounderOutputMgr.DataCollectors;
using Lornevia.DataOutputManagement.SounderOutputMgr.Output;
using Lornevia.DataOutputManagement.SounderOutputMgr.OutputBaseClasses;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

namespace Lornevia.DataOutputManagement.SounderOutputMgr.DataOutputMakers
{
    class XYZOutput : BaseOutput, IDataOutputMaker
    {
        public XYZOutput()
        {
            OutputTypeName = EnumOutputType.XYZ.ToString();
            FileExtension = EnumOutputType.XYZ.ToString();
            MustWaitForPosition = true;
        }

        /// <summary>
        /// Returns null when there is no ping or no channel data for SelectedChannel at that ping
        /// time.
        /// </summary>
        public byte[] MakeOutPutData(PingInfo pingInfo)
        {
            if (null == pingInfo)
                return null;
            DateTime pingTime = (DateTime.FromFileTime((long)pingInfo.PingTime)).ToUniversalTime();
            ChannelInfo channelInfo = PingCollector.GeChannelInfoByChannelIDAndPingTime(SelectedChannel, pingInfo.PingTime);
            if (channelInfo == null)
                return null;
            // Latitude and longitude are multiplied by 100 and padded to four integer digits with
            // seven decimals. For example, 59.123456 becomes "5912.3456000". The date pattern
            // ddMMyyy still prints a four-digit year in full (5 March 2024 gives "05032024"), and
            // the time prints as, for example, "142305.12". Depth uses two decimals and transducer
            // depth uses three.
            string telegram = string.Format(CultureInfo.InvariantCulture, "{0:0000.0000000} {1:0000.0000000} {2:F2} {3:ddMMyyy} {3:HHmmss.ff} {4:F3}{5}",
                                            (channelInfo.TransducerLatitude * 100.0), (channelInfo.TransducerLongitude * 100.0), (channelInfo.BottomDepth), pingTime, (channelInfo.TransducerDepth), Environment.NewLine);
            return Encoding.ASCII.GetBytes(telegram);
        }
        public byte[] MakeInitData(String filename)
        {
            BaseCollector.ShowDebugMessage(Debug, GetType().Name, MethodBase.GetCurrentMethod().Name);
            return null;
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

        #region BaseCollector OVERRIDES
        public override void OpenSubscriptions()
        {
            if (PingCollector == null)
                return;
            PingCollector.OpenDepthSubscriptions(SelectedChannel);
            base.OpenSubscriptions();
        }
        public override void CloseSubscriptions()
        {
            if (PingCollector == null)
                return;
            PingCollector.CloseDepthSubscriptions(SelectedChannel);
            base.CloseSubscriptions();
        }
        /// <summary>
        /// An empty or null SelectedChannel fails before the base checks, because MakeOutPutData
        /// needs a channel to look up.
        /// </summary>
        public override bool CheckSettings(BaseOutputConfiguration configuration)
        {
            if (String.IsNullOrEmpty(configuration.SelectedChannel))
                return false;
            return base.CheckSettings(configuration);
        }
        #endregion BaseCollector OVERRIDES
        
    }
}
