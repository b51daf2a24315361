/*
 * Produces one ASCII HYMAS depth telegram per ping from the bottom and transducer depths of up to
 * four channels. Depth subscriptions are opened and closed for every channel the PingCollector
 * lists. MakeOutPutData hands the ping to MakeHymasTelegram and encodes the resulting string as
 * ASCII. The init and termination makers only log a debug message, and all four non-ping makers
 * return null.
 */
using System;
using System.Reflection;
using System.Text;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.DataOutputManagement.SounderOutputMgr.DataCollectors;
using Lornevia.DataOutputManagement.SounderOutputMgr.Output;
using Lornevia.DataOutputManagement.SounderOutputMgr.OutputBaseClasses;
using System.Globalization;

namespace Lornevia.DataOutputManagement.SounderOutputMgr.DataOutputMakers
{
    //Hymas Output
    //  Generates Messages Every Ping
    //  Format: $,<Time>,<Bottom Depth>,<Transducer Depth>,...,<Sound Velocity>
    //    <Time> HH:MM:SS.SS 
    //    <Bottom Depth> and <Transducer Depth> in Centimeters, for up to four channels

    class HymasOutput : BaseOutput, IDataOutputMaker
    {
    public HymasOutput()
        {
            OutputTypeName = EnumDepthTelegramType.Hymas.ToString();
            FileExtension = EnumDepthTelegramType.Hymas.ToString();
        }

        #region Public Methods
        
        public override void OpenSubscriptions()
        {
            if (PingCollector == null)
                return;

            // Every channel the collector lists gets a depth subscription, not only selected
            // channels.
            foreach (string bootomKey in PingCollector.ListOfChannelStrings)
                PingCollector.OpenDepthSubscriptions(bootomKey);

            base.OpenSubscriptions();
        }

        public override void CloseSubscriptions()
        {
            if (PingCollector == null)
                return;

            if (PingCollector.ListOfChannelStrings == null)
                return;

            foreach (string bootomKey in PingCollector.ListOfChannelStrings)
                PingCollector.CloseDepthSubscriptions(bootomKey);

            base.CloseSubscriptions();
        }

        /// <summary>
        /// Returns null when there is no ping or no collector, since MakeHymasTelegram then yields
        /// null.
        /// </summary>
        public byte[] MakeOutPutData(PingInfo pingInfo)
        {
            if (pingInfo == null)
                return null;
            String HymasTelegram = MakeHymasTelegram(pingInfo);
            if (HymasTelegram != null)
            {
                return Encoding.ASCII.GetBytes(HymasTelegram);
            }
            return null;
        }

        public byte[] MakeInitData(string filename)
        {
            BaseCollector.ShowDebugMessage(Debug, GetType().Name, MethodBase.GetCurrentMethod().Name);
            return null;
        }

        public byte[] MakeTerminationData(EnumTerminationMode closingMode)
        {
            BaseCollector.ShowDebugMessage(Debug, GetType().Name, MethodBase.GetCurrentMethod().Name);
            return null;
        }

        public byte[] MakeAnnotation(String filename, ulong pingTime)
        {
            return null;
        }


        public byte[] MakeNMEA(byte[] NMEAdata, ulong pingTime)
        {
            return null;
        }
     #endregion

        #region Public Properties

        public PingCollector PingCollector { get; set; }
        public bool MustWaitForPosition { get; private set; }

        public bool MustWaitForHeading { get; private set; }

        #endregion Public Properties

        #region Private Methods

        /// <summary>
        /// Assembles a HYMAS depth telegram from bottom and transducer depth
        /// Output format: $,Time,Bottom Depth,Transducer Depth,...,Sound Velocity
        /// Time=HH:MM:SS.SS
        /// </summary>
        /// <returns>HYMAS depth telegram string </returns>
        private String MakeHymasTelegram(PingInfo pingInfo)
        {
            // Invariant culture keeps '.' as the decimal separator regardless of the host locale.
            CultureInfo iv = CultureInfo.InvariantCulture;
            if (pingInfo == null)
                return null;
            if (PingCollector == null)
                return null;
          
            var bottomdepth = new Double[4];
            var transducerdepth = new Double[4];

            int index = 0;
            // 99999 marks a slot with no channel, so the telegram always has four depth pairs.
            for (index = 0; index < 4; index++)
            {
                bottomdepth[index] = 99999;
                transducerdepth[index] = 99999;
            }

            int indx = 0;

            // Slots fill in the collector's enumeration order, counting only channels that have
            // data for this ping. A fifth or later channel is counted but not written.
            foreach (var pair in PingCollector.ListOfChannelsWithGlobalNumber)
            {
                ChannelInfo  channelInfo = PingCollector.GeChannelInfoByChannelIDAndPingTime(pair.Key, pingInfo.PingTime);
                if (channelInfo != null)
                {
                    if (indx < 4)
                    {
                        // Depths are scaled by 100; 12.34 becomes 1234 once formatted with F0.
                        bottomdepth[indx] = channelInfo.BottomDepth * 100.0;
                        transducerdepth[indx] = channelInfo.TransducerDepth * 100.0;
                    }
                    indx++;
                }

            }

            String telegramStr = "$,";
            DateTime pingTimeUTC = DateTime.FromFileTime((Int64)pingInfo.PingTime).ToUniversalTime();

            // The time has two fractional digits, for example "13:05:09.47,".
            telegramStr = telegramStr + pingTimeUTC.ToString("HH:mm:ss.ff" ) +  ",";
       
            // Writes bottom then transducer depth for each slot, each followed by a comma, so the
            // sound velocity follows the last comma.
            for (index = 0; index < 4; index++)
            {
                String bottomstr = String.Format(iv, "{0:F0},", bottomdepth[index]);
		        telegramStr += bottomstr;
                String transduderstr = String.Format(iv, "{0:F0},", transducerdepth[index]);
                telegramStr += transduderstr;
            }
            // Sound velocity uses its default invariant formatting, not a fixed number of
            // decimals.
            telegramStr += pingInfo.SoundVelocity.ToString(iv);

            // The telegram ends with the platform's newline sequence.
            telegramStr += Environment.NewLine;

            return telegramStr;
        }

        #endregion Private Methods

    }
}
