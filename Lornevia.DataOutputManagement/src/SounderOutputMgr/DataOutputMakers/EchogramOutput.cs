/*
 * Builds one binary echogram datagram per selected channel for each ping and concatenates them.
 * Its settings live in an EchogramOutputConfiguration held as the base's
 * SpecificOutputConfiguration. The public property setters write to that configuration and, once
 * subscriptions are open, push the whole configuration to the PingCollector for every selected
 * channel. OpenSubscriptions and CloseSubscriptions pair echogram and depth subscriptions per
 * channel, so PingCollector and SelectedChannels must be set before opening. MakeOutPutData then
 * fetches each channel's data for the ping time and serializes a header followed by the surface
 * and bottom samples. The init, termination, annotation and NMEA makers produce nothing.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.DataOutputManagement.SounderOutputMgr.DataCollectors;
using Lornevia.DataOutputManagement.SounderOutputMgr.Output;
using Lornevia.DataOutputManagement.SounderOutputMgr.OutputBaseClasses;

#region EchogramOutput

namespace Lornevia.DataOutputManagement.SounderOutputMgr.DataOutputMakers
{
    public class EchogramOutput : BaseOutput, IDataOutputMaker
    {
        #region Properties

        /// <summary>
        /// Casts the base's specific configuration; the constructor installs an
        /// EchogramOutputConfiguration there, and every setting in this class depends on the cast.
        /// </summary>
        private EchogramOutputConfiguration EchogramOutputConfiguration
        {
            get { return (EchogramOutputConfiguration) SpecificOutputConfiguration; }
        }

        public PingCollector PingCollector { get; set; }
        public bool MustWaitForPosition { get; private set; }

        public bool MustWaitForHeading { get; private set; }

         #endregion

        /// <summary>
        /// Becomes true once OpenSubscriptions has opened at least one channel, and false after
        /// CloseSubscriptions; ChangeEchogramSubscriptions does nothing while it is false.
        /// </summary>
        protected bool _subscriptionStarted ;

        #region Constructors and Destructors

        public EchogramOutput()
        {
            OutputTypeName = EnumOutputType.Echogram.ToString();
            FileExtension = "dg";
            // Only the ConfigurationTypeId of any configuration already present is carried into
            // the new echogram configuration before it replaces the old one.
            EchogramOutputConfiguration newConfig = new EchogramOutputConfiguration();
            if (SpecificOutputConfiguration != null)
                newConfig.CopyBaseConfiguration(SpecificOutputConfiguration);
            SpecificOutputConfiguration = newConfig;
            // Defaults are written to the configuration directly rather than through the
            // properties, so no subscription change is attempted during construction.
            EchogramOutputConfiguration.TVG = EKText.SvString;
            EchogramOutputConfiguration.EchogramBottomCount = 150;
            EchogramOutputConfiguration.EchogramSurfaceCount = 500;
            EchogramOutputConfiguration.RangeBottom = 75;
            EchogramOutputConfiguration.RangeBottomStart = 0;
            EchogramOutputConfiguration.RangeSurface = 50;
            EchogramOutputConfiguration.RangeSurfaceStart = 0;

            UseChannelInName = false;
        }

        #endregion Constructors


        #region Public Methods

        public override void OpenSubscriptions()
        {
            if (PingCollector == null)
                return;
            if (PingCollector.ListOfChannelStrings == null)
                return;
            if (SelectedChannels == null)
                return;

            // ListOfChannelStrings is only checked for null; the channels actually opened come
            // from SelectedChannels, each getting an echogram subscription with the current
            // settings plus a depth subscription.
            foreach (string channeKey in SelectedChannels) // bottom 
            {
                PingCollector.OpenEchogramSubscriptions(channeKey,EchogramOutputConfiguration );
                PingCollector.OpenDepthSubscriptions(channeKey);
                _subscriptionStarted = true;
            }

            // The base is opened only after the per-channel subscriptions.
            base.OpenSubscriptions();
        }

        public override void CloseSubscriptions()
        { 
            if (PingCollector == null)
                return;
            if (PingCollector.ListOfChannelStrings == null)
                return;
            if (SelectedChannels == null)
                return;

            // Closes the same pair of subscriptions that OpenSubscriptions opened for each
            // selected channel.
            foreach (string channeKey in SelectedChannels) // bottom 
            {
                PingCollector.CloseEchogramSubscriptions(channeKey);
                PingCollector.CloseDepthSubscriptions(channeKey);
                _subscriptionStarted = false;
            }

            base.CloseSubscriptions();
        }
        
        /// <summary>
        /// A context that is not an IHierarchicalParameterStg2 yields null, which the
        /// configuration's LoadState ignores. Errors are reported and swallowed so the base state
        /// still loads.
        /// </summary>
        public override void LoadState(Object pUnkStateContext, bool bPartialLoad, Object pIUnkClientsEnum)
        {
            try
            {
                IHierarchicalParameterStg2 iStg = pUnkStateContext as IHierarchicalParameterStg2;
                EchogramOutputConfiguration.LoadState(iStg);
            }
            catch (Exception ex)
            {
                BaseCollector.ShowExceptionMessage(GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
            }
            base.LoadState(pUnkStateContext, bPartialLoad, pIUnkClientsEnum);
        }
        
        /// <summary>
        /// Same pattern as LoadState: a failure writing the echogram settings is reported, and the
        /// base state is still saved.
        /// </summary>
        public override void SaveState(Object pUnkStateContext, bool bPartialSave, Object pIUnkClientsEnum)
        {
            IHierarchicalParameterStg2 iStg = pUnkStateContext as IHierarchicalParameterStg2;
            try
            {
                EchogramOutputConfiguration.SaveState(iStg);
            }
            catch (Exception ex)
            {
                BaseCollector.ShowExceptionMessage(GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
            }
            base.SaveState(pUnkStateContext, bPartialSave, pIUnkClientsEnum);
        }

        /// <summary>
        /// Rejects a configuration with no selected channels before deferring to the base checks.
        /// </summary>
        public override bool CheckSettings(BaseOutputConfiguration configuration)
        {
            if (configuration.SelectedChannels == null)
                return false;
            if (configuration.SelectedChannels.Count <= 0)
                return false;
            return base.CheckSettings(configuration);
        }

        /// <summary>
        /// The source's specific configuration must be an EchogramOutputConfiguration or the cast
        /// throws. The values go straight into the configuration, so no subscription change is
        /// pushed here.
        /// </summary>
        public override void CopyConfiguration(BaseOutputConfiguration srcBase)
        {
            EchogramOutputConfiguration.CopyConfiguration((EchogramOutputConfiguration)srcBase.SpecificOutputConfiguration);
            base.CopyConfiguration(srcBase);
        }
        
        /// <summary>
        /// Channels with no data at this ping time, or whose datagram fails, add nothing. With no
        /// channels at all, the result is an empty array, or just the length prefix for a port.
        /// </summary>
        public virtual byte[] MakeOutPutData(PingInfo pingInfo)
        {
            if (pingInfo == null)
                return null;
            byte [] echogramData = new byte[0];
            foreach (string channelKey in SelectedChannels)
            {
                ChannelInfo channelInfo = PingCollector.GeChannelInfoByChannelIDAndPingTime(channelKey, pingInfo.PingTime);
                if (channelInfo != null)
                {
                    // WriteEchogramDatagram returns null after an exception, and then that channel
                    // adds nothing.
                    Byte[] channelData = WriteEchogramDatagram(channelInfo, pingInfo);
                    if (channelData == null)
                        continue;
                    // Appends this channel's datagram to the bytes gathered so far.
                    Int32 indx = echogramData.GetLength(0);
                    Array.Resize(ref echogramData, indx + channelData.Length);
                    Array.Copy(channelData, 0, echogramData, indx, channelData.Length);
                }
            }
            // For a port, a 4-byte length in host byte order is prepended. For example, two
            // 100-byte datagrams become 204 bytes, with the first four holding 200.
            if (OutputDestination == EnumOutputDestination.Port)
            {
                byte[] length = BitConverter.GetBytes(echogramData.Length);
                byte[] combined = new byte[length.Length + echogramData.Length];
                Array.Copy(length, 0, combined, 0, length.Length);
                Array.Copy(echogramData, 0, combined, length.Length, echogramData.Length);
                return combined;
            }
            else
            {
                return echogramData;
            }
        }

        /// <summary>
        /// Each of the remaining makers returns null, so this output contributes no init,
        /// termination, annotation or NMEA data.
        /// </summary>
        public byte[] MakeInitData(string filename)
        {
            return null;
        }

        public byte[] MakeTerminationData(EnumTerminationMode closingMode)
        {
            return null;
        }

        public byte[] MakeAnnotation(string text, ulong pingTime)
        {
            return null;
        }


        public byte[] MakeNMEA(byte[] nmeaData, ulong pingTime)
        {
            return null;
        }
        #endregion

        #region Protected Methods


        /// <summary>
        /// Creates the the Echogram Datagram data to be written on SounderOut Data File.
        /// </summary>
        /// <returns>echogram datagram data.</returns>
        protected virtual Byte[] WriteEchogramDatagram(ChannelInfo channelInfo, PingInfo pingInfo)
        {
            try
            {
                // PingTime is read as a Windows file time, converted to local time, then back to
                // UTC for the header.
                DateTime pingTimeUTC = DateTime.FromFileTime((Int64)channelInfo.PingTime).ToUniversalTime();
                // Header
                EthernetOutput.StructEchogramDg dataToWrite = new EthernetOutput.StructEchogramDg();
                // Only the first two characters are used. Channel 3 gives 'Q','3', while channel
                // 12 gives 'Q','1'.
                string chanelStr = "Q" + channelInfo.ChannelNumber;
                dataToWrite.Header = new byte[2];
                for (int i = 0; i < dataToWrite.Header.Length; i++)
                    dataToWrite.Header[i] = Convert.ToByte(chanelStr[i]);
                dataToWrite.Separator1 = ',';
                    
                //Ping time
                string pingTimeStr = pingTimeUTC.ToString("HHmmssff");
                dataToWrite.PingTime = new byte[8];
                for (int i = 0; i < dataToWrite.PingTime.Length; i++)
                    dataToWrite.PingTime[i] = Convert.ToByte(pingTimeStr[i]);
                dataToWrite.Separator2 = ',';

                // A TVG string matching none of the three leaves lTVGType as it was in the freshly
                // constructed struct.
                if (TVG == EKText.SvString)
                    dataToWrite.lTVGType = 0;
                else if (TVG == EKText.SpString)
                    dataToWrite.lTVGType = 1;
                else if (TVG == EKText.PrString)
                    dataToWrite.lTVGType = 2;
                
                dataToWrite.fDepth = (float)channelInfo.BottomDepth;
                // The pelagic span runs from the start to start plus range; the defaults 0 and 50
                // give 0 to 50.
                dataToWrite.fPelagicUpper = (float)RangeSurfaceStart;
                dataToWrite.fPelagicLower = (float)(RangeSurface +  RangeSurfaceStart);
                dataToWrite.lPelagicCount = (UInt32)EchogramSurfaceCount;
                // Bottom limits are stored negated; the defaults 0 and 75 give an upper of -0 and
                // a lower of -75.
                dataToWrite.fBottomUpper = -(float)RangeBottomStart;
                dataToWrite.fBottomLower = -(float)(RangeBottom + RangeBottomStart);
                dataToWrite.lBottomCount = (UInt32)EchogramBottomCount;

                // Two bytes per sample, so the default 500 surface and 150 bottom samples reserve
                // 1000 and 300 bytes after the header.
                int surfaceByteCount = EchogramSurfaceCount * 2;
                int bottomByteCount = EchogramBottomCount * 2;

                var serializedData = RawSerializing.Serialize(dataToWrite);
                var serializedArray = new byte[serializedData.Length + surfaceByteCount + bottomByteCount];

                // Copy the header to the newly created array  
                serializedData.CopyTo(serializedArray, 0);

                // Copy the echogram data to the newly created array  
                
                if (channelInfo.SurfaceEchogramData != null)
                    Array.Copy(channelInfo.SurfaceEchogramData, 0, serializedArray, serializedData.Length, surfaceByteCount);

                if (channelInfo.BottomEchogramData != null)
                    Array.Copy(channelInfo.BottomEchogramData, 0, serializedArray, serializedData.Length + surfaceByteCount, bottomByteCount);

                return serializedArray;
            }
            catch (Exception ex)
            {
                BaseCollector.ShowExceptionMessage(GetType().Name, MethodBase.GetCurrentMethod().Name, ex);
            }
            return null;
        }

        
        #endregion

        #region public Properties

        /// <summary>
        /// Each setter ignores an unchanged value, stores the new one, then pushes the
        /// configuration to the collector if subscriptions are open.
        /// </summary>
        public string TVG
        {
            get { return EchogramOutputConfiguration.TVG;}
            set 
            { 
                if (EchogramOutputConfiguration.TVG == value)
                    return;
                EchogramOutputConfiguration.TVG = value;
                ChangeEchogramSubscriptions();
            }
        }
        public int EchogramBottomCount
        {
            get { return EchogramOutputConfiguration.EchogramBottomCount; }
            set 
            {
                if (EchogramOutputConfiguration.EchogramBottomCount  == value)
                    return;
                EchogramOutputConfiguration.EchogramBottomCount = value; 
                ChangeEchogramSubscriptions();
            }
        }
        public int EchogramSurfaceCount
        {
            get { return EchogramOutputConfiguration.EchogramSurfaceCount; }
            set 
            {
                if (EchogramOutputConfiguration.EchogramSurfaceCount == value)
                    return;
                EchogramOutputConfiguration.EchogramSurfaceCount = value;
                ChangeEchogramSubscriptions();
            }
        }

        public double RangeBottom
        {
            get { return EchogramOutputConfiguration.RangeBottom; }
            set 
            {
                // Doubles are compared with a 0.001 tolerance, so setting 75.0004 over 75 is
                // ignored.
                if (Math. Abs (EchogramOutputConfiguration.RangeBottom - value) < 0.001)
                    return;
                EchogramOutputConfiguration.RangeBottom = value; 
                ChangeEchogramSubscriptions();
            }
        }
        public double RangeBottomStart
        {
            get { return EchogramOutputConfiguration.RangeBottomStart; }
            set
            {
                if (Math.Abs(EchogramOutputConfiguration.RangeBottomStart - value) < 0.001)
                    return;
                EchogramOutputConfiguration.RangeBottomStart = value; 
                ChangeEchogramSubscriptions();
            }
        }
        public double RangeSurface
        {
            get { return EchogramOutputConfiguration.RangeSurface; }
            set 
            {
                if (Math.Abs(EchogramOutputConfiguration.RangeSurface - value) < 0.001)
                    return;
                EchogramOutputConfiguration.RangeSurface = value; 
                ChangeEchogramSubscriptions();

            }
        }

        public double RangeSurfaceStart
        {
            get { return EchogramOutputConfiguration.RangeSurfaceStart; }
            set 
            {
                if (Math.Abs(EchogramOutputConfiguration.RangeSurfaceStart - value) < 0.001)
                    return;
                EchogramOutputConfiguration.RangeSurfaceStart = value; 
                ChangeEchogramSubscriptions();
            }
        }

        #endregion public Properties

  
        /// <summary>
        /// Sends the full current configuration, not just the changed field, to each selected
        /// channel's echogram subscription.
        /// </summary>
        void ChangeEchogramSubscriptions()
        {
            if (!_subscriptionStarted)
                return;
            if (PingCollector == null)
                return;
            if (PingCollector.ListOfChannelStrings == null)
                return;
            if (SelectedChannels == null)
                return;

            foreach (string channeKey in SelectedChannels) // bottom 
            {
                PingCollector.ChangeEchogramSubscriptions(channeKey, EchogramOutputConfiguration);
            }
        }
    }
}
#endregion
