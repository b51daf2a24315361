/*
 * Turns the bottom detection for one selected channel into a single ASCII depth line per ping.
 * MakeOutPutData uses PingCollector to find the ChannelInfo for the ping's time, and
 * MakeDepthTelegram formats it according to OutputTypeName. The NMEA-style formats (DBS, DBT, DPT,
 * PSIMDHB) are wrapped as "$body*XX" plus a newline, while LorneviaAscii and Atlas get only a
 * newline. Depth subscriptions for SelectedChannel are opened and closed through PingCollector.
 * TalkerID lives in the DepthOutputConfiguration and is copied, loaded and saved along with the
 * base settings, and the init, termination, annotation and NMEA hooks produce no bytes.
 */
using System;
using System.Globalization;
using System.Reflection;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.DataOutputManagement.SounderOutputMgr.DataCollectors;
using Lornevia.DataOutputManagement.SounderOutputMgr.Output;
using Lornevia.DataOutputManagement.SounderOutputMgr.OutputBaseClasses;
using Lornevia.LanguageManagement.LanguageTexts.Properties;

namespace Lornevia.DataOutputManagement.SounderOutputMgr.DataOutputMakers
{
    /// <summary>
    /// Builds one depth sentence per ping; the format is chosen by OutputTypeName, e.g. DBS, DBT,
    /// DPT, LorneviaAscii, Atlas or PSIMDHB.
    /// </summary>
    class DepthOutput : BaseOutput, IDataOutputMaker
    {
        /// <summary>
        /// Reads and writes through SpecificOutputConfiguration, which the constructor sets to a
        /// DepthOutputConfiguration. If another configuration type is put there, both accessors
        /// throw InvalidCastException. The value is placed in front of the DBS, DBT and DPT
        /// sentence names.
        /// </summary>
        public string TalkerID
        {
            get { return ((DepthOutputConfiguration) SpecificOutputConfiguration).TalkerID; }
            set { ((DepthOutputConfiguration) SpecificOutputConfiguration).TalkerID = value; }
        }
        /// <summary>
        /// HardnessOption controls whether BottomReflectivity is written in LorneviaAscii and
        /// PSIMDHB, and BiomassOption controls whether PingBiomass is written in PSIMDHB. No other
        /// format reads either option.
        /// </summary>
        public Boolean BiomassOption = true;
        public Boolean HardnessOption = true;

        public DepthOutput()
        {
            OutputTypeName = Resources.DepthOutput_Generic;
            FileExtension = "bot";
            SpecificOutputConfiguration = new DepthOutputConfiguration();
        }

        /// <summary>
        /// A depth line needs a channel, so an empty or null SelectedChannel fails before the base
        /// checks run.
        /// </summary>
        public override bool CheckSettings(BaseOutputConfiguration configuration)
        {
            if (String.IsNullOrEmpty(configuration.SelectedChannel))
                return false;
            return base.CheckSettings(configuration);
        }


        #region BaseCollector OVERRIDES
        /// <summary>
        /// When PingCollector is null, neither the depth subscription nor the base subscriptions
        /// are opened. CloseSubscriptions follows the same order, doing its own step first and then
        /// the base.
        /// </summary>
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
        /// The source's SpecificOutputConfiguration must also be a DepthOutputConfiguration,
        /// otherwise the cast throws before the base copy runs.
        /// </summary>
        public override void CopyConfiguration(BaseOutputConfiguration srcBase)
        {
            ((DepthOutputConfiguration) SpecificOutputConfiguration).TalkerID = ((DepthOutputConfiguration)srcBase.SpecificOutputConfiguration).TalkerID;
            base.CopyConfiguration(srcBase);
        }

        #endregion

        #region IDataOutputMaker IMPLEMENTATION
        /// <summary>
        /// Returns null when there is no ping, no channel data at that ping time, or no telegram
        /// for the current OutputTypeName, so no bytes are written for that ping.
        /// </summary>
        public virtual byte[] MakeOutPutData(PingInfo pingInfo)
        {
            if (null == pingInfo)
                return null;
            ChannelInfo channelInfo = PingCollector.GeChannelInfoByChannelIDAndPingTime(SelectedChannel, pingInfo.PingTime);
            if (channelInfo == null)
                return null;
            String depthTelegram = MakeDepthTelegram(channelInfo);
            
            if (depthTelegram != null)
            {
                return System.Text.Encoding.ASCII.GetBytes(depthTelegram);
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
        #endregion IDataOutputMaker IMPLEMENTATION

        #region PRIVATE UTILITIES
        private string MakeDepthTelegram(ChannelInfo channel)
        {
            if (channel == null)
                return null;
            // LorneviaAscii takes its timestamp from CurrentPingInfo, not from the channel, so a
            // missing current ping stops every format.
            if (PingCollector == null || PingCollector.CurrentPingInfo == null)
                return null;
            Boolean nmeaFormat = true;                
            String depthTelgram = "";
            var curren = CultureInfo.InvariantCulture; 
            // Any OutputTypeName not listed below returns null. Each case sets depthTelgram to the
            // sentence body only, and the framing is added after the switch.
            switch (OutputTypeName)
            {
                // DBS reports BottomDepth in feet, metres and fathoms. For example, 30.48 m gives
                // "DBS,100.00,f,30.48,M,16.67,F".
                case "DBS":
                    double depthFeet = channel.BottomDepth/0.3048;
                    depthTelgram = TalkerID + "DBS," 
                                    + depthFeet.ToString("F2", curren) + ",f,"
                                    + channel.BottomDepth.ToString("F2", curren) + ",M,";
                    double depthFathom = channel.BottomDepth/1.8288;
                    depthTelgram += depthFathom.ToString("F2", curren) + ",F";
                    break;
                // DBT subtracts TransducerDepth from BottomDepth. For example, BottomDepth 12.0
                // and TransducerDepth 2.0 give 10.00 m, 32.81 f and 5.47 F.
                case "DBT":
                    double depthMeters = channel.BottomDepth - channel.TransducerDepth;
                    depthFeet = depthMeters/0.3048;
                    depthTelgram = TalkerID + "DBT," 
                                    + depthFeet.ToString("F2", curren) + ",f,"
                                    + depthMeters.ToString("F2", curren) + ",M,";
                    depthFathom =  depthMeters/1.8288;
                    depthTelgram += depthFathom.ToString("F2", curren) + ",F";
                    break;
                // DPT writes the depth below the transducer followed by TransducerDepth as the
                // offset. With the same numbers as above the body is "DPT,10.00,2.00".
                case "DPT":
                    depthMeters = channel.BottomDepth - channel.TransducerDepth;
                    double depthOffset = channel.TransducerDepth;
                    depthTelgram = TalkerID + "DPT," + depthMeters.ToString("F2", curren) + ",";
                    depthTelgram += depthOffset.ToString("F2", curren);
                    break;
                case "LorneviaAscii":
                    nmeaFormat = false;
                    depthTelgram = "D" + channel.ChannelNumber + ",";
                    // FromFileTime reads PingTime as a Windows FILETIME in local time, and
                    // ToUniversalTime turns it into UTC before it is formatted as HHmmssff.
                    DateTime pingTime = (DateTime.FromFileTime((long)PingCollector.CurrentPingInfo.PingTime)).ToUniversalTime();
                    depthTelgram += pingTime.ToString("HHmmssff") + ",";
                    // The number of decimals shrinks as the depth grows: 45.3 becomes "045.30",
                    // 1234.56 becomes "1234.6" and 12345.6 becomes "12346".
                    if( channel.BottomDepth < 1000.0)
                        depthTelgram += channel.BottomDepth.ToString("000.00", curren);
                    else if (channel.BottomDepth < 10000.0)
                        depthTelgram += channel.BottomDepth.ToString("F1", curren);
                    else
                        depthTelgram += channel.BottomDepth.ToString("F0", curren);
                    // When hardness is off, a 0 is written in that position so the fields after it
                    // stay in the same place.
                    if (HardnessOption)
                        depthTelgram += "," + channel.BottomReflectivity.ToString("F0", curren) + ",  1,  0";
                    else
                        depthTelgram += ",0,  1,  0";
                    break;
                case "Atlas":
                    nmeaFormat = false;
                    var intChannelNumber = Convert.ToInt32(channel.ChannelNumber);
                    // Only channels 1 and 2 have a prefix ("DB" and "DA"). Every other channel
                    // returns null, so that ping gives no output. For example, 45.3 m on channel 1
                    // gives "DB00045.30 m".
                    switch (intChannelNumber)
                    {
                        case 1:
                            depthTelgram = "DB" + channel.BottomDepth.ToString("00000.00", curren) + " m";
                            break;
                        case 2:
                            depthTelgram = "DA" + channel.BottomDepth.ToString("00000.00", curren) + " m";
                            break;
                        default:
                            return null;
                    }
                    break;
                case "PSIMDHB":
                    pingTime = (DateTime.FromFileTime((long)channel.PingTime)).ToUniversalTime();
                    String psimdhb = "PSIMDHB," + pingTime.ToString("HHmmssff") + "," + channel.ChannelNumber.ToString() + ",";
                    // Frequency is divided by 1000 to give kHz, so 38000 becomes "38".
                    psimdhb += (channel.Frequency / 1000.0).ToString("F0") + ",KHZ," + channel.BottomDepth.ToString("F2", curren) + ",M,";
                    // When either option is off, its field is left empty but the commas are still
                    // added, so the field positions in PSIMDHB do not change.
                    if(HardnessOption)
                        psimdhb += channel.BottomReflectivity.ToString("F0", curren);
                    psimdhb += ",";
                    if (BiomassOption)
                        psimdhb += channel.PingBiomass.ToString("F1",curren);
                    psimdhb += ",,,";
                    depthTelgram = psimdhb;
                    break;
                default:
                    return null;
            }
            // The checksum is computed on the body before "$" and "*" are added and is written as
            // two uppercase hex digits.
            if (nmeaFormat)
            {
                var checkSum = RelayCollector.GetCheckSum(depthTelgram);
                var checkSumString = checkSum.ToString("X2");
                depthTelgram = "$" + depthTelgram + "*" + checkSumString + Environment.NewLine;
            }
        else
                depthTelgram += Environment.NewLine;

            return depthTelgram;
        }
        #endregion PRIVATE UTILITIES

        #region SaveLoadState
        /// <summary>
        /// TalkerID is read after the base state, with "" as the default. Exceptions are reported
        /// and not rethrown, so a failed load leaves the earlier TalkerID in place.
        /// </summary>
        public override void LoadState(Object pUnkStateContext, Boolean bPartialLoad, Object pIUnkClientsEnum)
        {
            base.LoadState(pUnkStateContext, bPartialLoad, pIUnkClientsEnum);
            try
            {
                var pIUnkObject = pUnkStateContext as IHierarchicalParameterStg2;
                if (pIUnkObject == null)
                    return;
                TalkerID = pIUnkObject.GetValue("TalkerID", "");
            }
            catch (Exception ex)
            {
                BaseCollector.ShowExceptionMessage(GetType().Name, MethodInfo.GetCurrentMethod().Name, ex);
            }
        }
        public override void SaveState(Object pUnkStateContext, Boolean bPartialSave, Object pIUnkClientsEnum)
        {
            base.SaveState(pUnkStateContext, bPartialSave, pIUnkClientsEnum);
            // A storage object of another type saves only the base state. The "TalkerID" key has
            // to match the key used in LoadState.
            var pIUnkObject = pUnkStateContext as IHierarchicalParameterStg2;
            if (pIUnkObject == null)
                return;
            try
            {
                pIUnkObject.SetValue("TalkerID", TalkerID);
            }
            catch (Exception ex)
            {
                BaseCollector.ShowExceptionMessage(GetType().Name, MethodInfo.GetCurrentMethod().Name, ex);
            }
        }
        #endregion SaveLoadState
    }
}
