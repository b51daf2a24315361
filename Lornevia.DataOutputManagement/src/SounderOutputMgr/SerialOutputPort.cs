/*
 * Sends bottom depth, optionally with bottom hardness and biomass, as ASCII telegrams to a
 * hardware port, acting as a COM component driven by the host's run control, persistence and
 * data-source notifications. AcquireServices and NotifyActiveSourceApplicationChanged locate the
 * parameter server and processing manager and subscribe to the transceiver channel list. Once
 * channels, a telegram format and a normal or replay mode are all present, SubscribeDepth and
 * ActivateChannel open a bottom-detection subscription, fetch the port's communication object and
 * create an NMEA protocol object. Each depth then reaches NotifyDataChanged, which formats it by
 * telegramFormat and sends it. For PSIMDHB, depth and biomass arrive separately and are paired by
 * timestamp between NotifyDataChanged and NotifyValueChanged. Subscription cookies use zero to
 * mean no subscription, and the notification and configuration handlers catch and log exceptions
 * rather than throw them.
 */
namespace Lornevia.DataOutputManagement.SounderOutputMgr
{
    using Lornevia.CommonAndInterfaces.InteropInterfaces;
    using Lornevia.CommonAndInterfaces.ManagedInterfaces;
    using Lornevia.CommonAndInterfaces.Interop;
    using Lornevia.CommonAndInterfaces.Interop.Communication;
    using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
    using Lornevia.CommonAndInterfaces.Interop.ProcessingManagement;
    using Lornevia.CommonAndInterfaces.Interop.Protocol;
    using Lornevia.CommonAndInterfaces.InteropInterfaces.RemoteCommandManagement;
    using Lornevia.CommonAndInterfaces.InteropInterfaces.SensorManagement;
    using Lornevia.CommonAndInterfaces.Utility;
    using Lornevia.CommonAndInterfaces.Utility.Logging;
    using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.InteropServices;
    using System.Text;

    /// <summary>
    /// Registered for COM under this ProgId and Guid so the host can create it by name; it both
    /// consumes depth data and exposes its own settings through the parameter provider interfaces.
    /// </summary>
    [ProgId("Lornevia.SounderOutputMgr.SerialOutputPort"), Guid("6C6FDB73-2E8D-4a7e-A338-C26CA9A6E120"), ComVisible(true)]
    public class SerialOutputPort : IObjectRunControl, IObjectInfo, IPersistState, IOperationControlObserver, IDataSourceObserver2, IDataSourceObserver, IParameterSubscriber2, IParameterProvider, IParameterProviderDN, IProcessedDataSubscriber
    {
        /// <summary>
        /// Same text as the remote IP parameter name registered in the constructor and as the key
        /// written into the LAN settings string by ReinitializeCommunication.
        /// </summary>
        public const string RemoteIPString = "REMOTE IP ADDRESS";
        private IParameterServerDN paramServer;
        private IProcessedDataPublisher processingMgr;
        private IOwnShipTransducerDepth ownShipManagerTransducerDepth;
        private IProtocol protocolObj;
        private string applicationName = "";
        private int biomassCookie;
        /// <summary>
        /// Limits how many more biomass subscription attempts the depth handler may make;
        /// ActivateChannel resets it to 10 and each failed SubscribeBiomass call decrements it.
        /// </summary>
        private int biomassSubscribeEfforts = 10;
        /// <summary>
        /// Cookie of the subscription to the data source's channel list; its notifications fill
        /// channelList and trigger SubscribeDepth.
        /// </summary>
        private int channelCookie;
        /// <summary>
        /// Position of the active channel in channelList, written by SubscribeDepth and the ME70
        /// angle selection; -1 until a search has run. Used as the channel number in the Lornevia,
        /// Atlas and PSIMDHB telegrams.
        /// </summary>
        private int channelIndex = -1;
        private string[] channelList;
        private ParameterProvider paramProv = new ParameterProvider();
        private StringParameter channelID = new StringParameter();
        private StringParameter port = new StringParameter();
        private StringParameter telegramFormat = new StringParameter();
        private StringParameter talkerId = new StringParameter();
        private StringParameter remoteIP = new StringParameter();
        /// <summary>
        /// Per-channel direction requests used only by the ME70 channel search; stays null until
        /// FindNewME70Channel first runs.
        /// </summary>
        private List<ChInfo> chanInfos;
        /// <summary>
        /// Counts sent telegrams so that NotifyDataChanged forces a garbage collection after every
        /// 10000 or so sends.
        /// </summary>
        private int collectTimer;
        private uint currentMode;
        private string dataSource = "Local";
        private string description;
        /// <summary>
        /// Cookie of the bottom-detection data subscription at the processing manager;
        /// SubscribeDepth and ActivateChannel treat any positive value as open.
        /// </summary>
        private int depthCookie;
        /// <summary>
        /// Depth of the last PSIMDHB ping not yet sent; FormatDHB sets it to -1, so a non-negative
        /// value means a depth is still waiting for its biomass.
        /// </summary>
        private double depthBackup;
        /// <summary>
        /// True when the configured port name starts with "Lan"; only then does
        /// ReinitializeCommunication push mode and remote address settings to the port.
        /// </summary>
        private bool lanCom;
        /// <summary>
        /// UTC times of the last stored depth and the last received biomass; PSIMDHB output is only
        /// formatted when both are equal, meaning both belong to the same ping.
        /// </summary>
        private DateTime lastDepthTime;
        private DateTime lastBiomassTime;
        private double frequency;
        /// <summary>
        /// One-shot request cookie for the channel frequency; NotifyValueChanged clears it when the
        /// value arrives.
        /// </summary>
        private int frequencyCookie;
        private double biomass;
        private double bhardnessBackup;
        private IntParameter commMethod = new IntParameter();
        private const string CommunicationModeString = "MODE";
        private ICommProcess commProcess;
        private int iD;
        private ServiceLocator loc;
        private string name = Lornevia.CommonAndInterfaces.Interop.EKDefinitions.EKText.DepthOutputString;
        private IntParameter reinitializeCommunication = new IntParameter();

        /// <summary>
        /// Registers the seven settings with paramProv so the parameter provider methods below can
        /// read, set and subscribe to them. Defaults are channel and format "None", talker "SD",
        /// MODE 1 for broadcast and a reinitialize flag of 0.
        /// </summary>
        public SerialOutputPort()
        {
            this.paramProv.Add(this.channelID.Initialize(Lornevia.CommonAndInterfaces.Interop.EKDefinitions.EKText.ChannelIDString, "Channel used for depth output", "None"));
            this.paramProv.Add(this.port.Initialize("Port", "Channel used for depth output", "None"));
            this.paramProv.Add(this.telegramFormat.Initialize(Lornevia.CommonAndInterfaces.Interop.EKDefinitions.EKText.DepthTelegramFormatString, "Depth output telegram format", "None"));
            this.paramProv.Add(this.talkerId.Initialize("TalkerID", "Talker ID for NMEA messages", "SD"));
            this.paramProv.Add(this.remoteIP.Initialize("REMOTE IP ADDRESS", "Remote IP address for LAN (if changed since startup)", ""));
            this.paramProv.Add(this.commMethod.Initialize("MODE", "Point-to-point (0), broadcast (1)", 1));
            this.paramProv.Add(this.reinitializeCommunication.Initialize("ReinitializeCommunication", "Flag used to trigger an initialization of the communication", 0));
        }

        public bool BiomassOption { get; set; }

        public bool HardnessOption { get; set; }

        public void Start()
        {
        }

        /// <summary>
        /// Reads the persisted settings under the same keys SaveState writes, falling back to the
        /// constructor defaults. The remote IP and reinitialize flag are neither read here nor
        /// saved.
        /// </summary>
        public void LoadConfiguration(object pUnkConfigManager)
        {
            try
            {
                ParamStg stg = new ParamStg(pUnkConfigManager);
                this.channelID.Update(stg.GetStrValue(Lornevia.CommonAndInterfaces.Interop.EKDefinitions.EKText.ChannelIDString, "None"));
                this.telegramFormat.Update(stg.GetStrValue(Lornevia.CommonAndInterfaces.Interop.EKDefinitions.EKText.DepthTelegramFormatString, "None"));
                this.port.Update(stg.GetStrValue("Port", "None"));
                this.talkerId.Update(stg.GetStrValue("TalkerID", "SD"));
                // The current MODE value is passed as the fallback, so a storage without the key
                // keeps the default of 1.
                this.commMethod.Update(stg.GetLongValue("MODE", (int) this.commMethod.GetValue()));
                // lanCom is only ever set to true here; SetParameter_r recomputes it when the port
                // changes.
                if (this.port.GetValue().ToString().StartsWith("Lan"))
                {
                    this.lanCom = true;
                }
            }
            catch (Exception exception)
            {
                StringBuilder innerStr = new StringBuilder("DepthOutput: LoadState caught execption: ");
                innerStr.Append(exception);
                MsgLog.LogDebugMessage(innerStr.ToString());
            }
        }

        /// <summary>
        /// Locates the services this object needs from the run context. The message log is
        /// initialized first so later failures in this method can be logged, and the parameter
        /// server must be located before NotifyActiveSourceApplicationChanged, which uses it to
        /// subscribe to the channel list.
        /// </summary>
        public void AcquireServices(object pUnkRunContext)
        {
            try
            {
                this.loc = new ServiceLocator(pUnkRunContext);
                if (this.loc != null)
                {
                    MsgLog.Initialize(this.loc.LocateService(typeof(IStatusMessageSink3)));
                    this.paramServer = this.loc.LocateService(typeof(IParameterServerDN)) as IParameterServerDN;
                    IDataSourceManager manager = this.loc.LocateService(typeof(IDataSourceManager)) as IDataSourceManager;
                    if (manager != null)
                    {
                        manager.AddDataSourceObserver(this);
                        // Registers for data-source changes and runs the source-change handling
                        // once for the currently active source, so the processing manager and
                        // channel list are set up immediately.
                        this.NotifyActiveSourceApplicationChanged(manager.ActiveDataSource);
                    }
                    else
                    {
                        // Without a data-source manager the run context itself is treated as the
                        // server application.
                        this.NotifyActiveSourceApplicationChanged(pUnkRunContext);
                    }
                    IComponentIntegrator2 integrator = this.loc.LocateService(typeof(IComponentIntegrator2)) as IComponentIntegrator2;
                    if (integrator != null)
                    {
                        object globalConfig;
                        integrator.GetGlobalConfiguration(out globalConfig);
                        IStructuredParameterStorage storage = globalConfig as IStructuredParameterStorage;
                        if (storage != null)
                        {
                            // The application name is later compared case-insensitively with
                            // "ME70" in SubscribeDepth to decide whether a missing channel is
                            // replaced by angle-based selection.
                            this.applicationName = storage.GetStrValue("AppName");
                        }
                    }
                    // The transducer depth service is looked up by the own-ship manager type and
                    // then cast, so it is null when that service lacks the transducer depth
                    // interface.
                    this.ownShipManagerTransducerDepth = this.loc.LocateService(typeof(IOwnShipManagerM)) as IOwnShipTransducerDepth;
                }
            }
            catch (Exception)
            {
                MsgLog.LogDebugMessage("DepthOutput Exception in AcquireServices");
            }
        }

        /// <summary>
        /// Releasing services only stops depth output; the channel-list and biomass subscriptions
        /// are closed by Stop.
        /// </summary>
        public void ReleaseServices()
        {
            this.TerminateOperation();
        }

        /// <summary>
        /// Closes the channel-list and biomass subscriptions and zeroes their cookies. The depth
        /// subscription is left to TerminateOperation. Parameter names are rebuilt from the current
        /// dataSource and channelID, which must match those used when subscribing.
        /// </summary>
        public void Stop()
        {
            int result = 4;
            if ((this.paramServer != null) && (this.channelCookie != 0))
            {
                string parameterName = this.dataSource + "/" + Lornevia.CommonAndInterfaces.Interop.EKDefinitions.EKText.TransceiverMgrString + "/" + Lornevia.CommonAndInterfaces.Interop.EKDefinitions.EKText.ChannelsString;
                this.paramServer.CloseSubscriptionNC_r(parameterName, this.channelCookie, out result);
                this.channelCookie = 0;
            }
            if ((this.paramServer != null) && (this.biomassCookie != 0))
            {
                string biomassParameterName = this.dataSource + @"/WindowManager/" + Lornevia.CommonAndInterfaces.Interop.ParameterText.ScreenManagement2.ModeControlString + @"/" + ((string) this.channelID) + @"/" + Lornevia.CommonAndInterfaces.Interop.ParameterText.ScreenManagement2.UpperEchogramString + "/PingBiomass";
                this.paramServer.CloseSubscriptionNC_r(biomassParameterName, this.biomassCookie, out result);
                this.biomassCookie = 0;
            }
        }

        /// <summary>
        /// This object has no owner, class id, meta object or sub-objects; these members return
        /// null or zero.
        /// </summary>
        public void EnumSubObjects(out object ppIUnkEnum)
        {
            ppIUnkEnum = null;
        }

        public object Owner
        {
            get
            {
                return null;
            }
        }

        public string CLSID
        {
            get
            {
                return null;
            }
        }

        public string Description
        {
            get
            {
                return this.description;
            }
            set
            {
                this.description = value;
            }
        }

        public int ID
        {
            get
            {
                return this.iD;
            }
            set
            {
                this.iD = value;
            }
        }

        public object MetaObject
        {
            get
            {
                return null;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        public int SubObjectsCount
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Records normal or replay mode before subscribing, because SubscribeDepth returns early
        /// unless one of those mode bits is set.
        /// </summary>
        public void StartOperation(bool bReplay, string bstrFiles)
        {
            if (bReplay)
            {
                this.currentMode = OperationModes.OM_REPLAY;
            }
            else
            {
                this.currentMode = OperationModes.OM_NORMAL;
            }
            if (this.depthCookie == 0)
            {
                this.SubscribeDepth((string) this.channelID, true);
            }
        }

        /// <summary>
        /// Clearing the mode first means the following SubscribeDepth call only closes
        /// subscriptions and drops the port and protocol objects; it cannot reopen anything.
        /// </summary>
        public void TerminateOperation()
        {
            this.currentMode = 0;
            if (this.depthCookie > 0)
            {
                this.SubscribeDepth((string) this.channelID, false);
            }
        }

        /// <summary>
        /// Nothing is restored here; settings come from LoadConfiguration.
        /// </summary>
        public void LoadState(object pUnkStateContext, bool bPartialLoad, object pIUnkClientsEnum)
        {
        }

        /// <summary>
        /// Writes the five persisted settings. A context that does not implement
        /// IStructuredParameterStorage2 makes storage null, and the resulting exception is logged.
        /// </summary>
        public void SaveState(object pUnkStateContext, bool bPartialSave, object pIUnkClientsEnum)
        {
            try
            {
                IStructuredParameterStorage2 storage = pUnkStateContext as IStructuredParameterStorage2;
                storage.SetStrValue(Lornevia.CommonAndInterfaces.Interop.EKDefinitions.EKText.ChannelIDString, (string) this.channelID);
                storage.SetStrValue(Lornevia.CommonAndInterfaces.Interop.EKDefinitions.EKText.DepthTelegramFormatString, (string) this.telegramFormat);
                storage.SetStrValue("Port", (string) this.port);
                storage.SetStrValue("TalkerID", (string) this.talkerId);
                storage.SetLongValue("MODE", (int) this.commMethod);
            }
            catch (Exception exception)
            {
                StringBuilder innerStr = new StringBuilder("DepthOutput: SaveState caught execption: ");
                innerStr.Append(exception);
                MsgLog.LogDebugMessage(innerStr.ToString());
            }
        }

        /// <summary>
        /// Only records the new source name; subscriptions are rebuilt in
        /// NotifyActiveSourceApplicationChanged.
        /// </summary>
        public void NotifyActiveSourceChanged(string bstrServerApplication)
        {
            this.dataSource = bstrServerApplication;
        }

        /// <summary>
        /// Moves all subscriptions to a new data source. Old subscriptions are closed first while
        /// dataSource still holds the old name, because the biomass and channel-list parameter
        /// names are built from it. The processing manager is then located from the new source,
        /// falling back to the run context's locator, and depth and channel-list subscriptions are
        /// reopened.
        /// </summary>
        public void NotifyActiveSourceApplicationChanged(object serverApplication)
        {
            try
            {
                int result = 4;
                // An empty channel closes the depth and biomass subscriptions and drops the port
                // and protocol objects, then returns at the channel length check without
                // reopening.
                this.SubscribeDepth("", false);
                if ((this.paramServer != null) && (this.channelCookie != 0))
                {
                    string parameterName = this.dataSource + "/" + Lornevia.CommonAndInterfaces.Interop.EKDefinitions.EKText.TransceiverMgrString + "/" + Lornevia.CommonAndInterfaces.Interop.EKDefinitions.EKText.ChannelsString;
                    this.paramServer.CloseSubscription_r(parameterName, this.channelCookie, this, out result);
                    this.channelCookie = 0;
                }
                this.processingMgr = null;
                ServiceLocator locator = new ServiceLocator(serverApplication);
                if (locator != null)
                {
                    this.processingMgr = locator.LocateService(typeof(IProcessingManager)) as IProcessedDataPublisher;
                    IRemoteApplication application = serverApplication as IRemoteApplication;
                    if (application != null)
                    {
                        // For a remote application its unique name becomes the prefix of every
                        // parameter path built afterwards.
                        this.dataSource = application.UniqueName;
                    }
                }
                if ((this.processingMgr == null) && (this.loc != null))
                {
                    this.processingMgr = this.loc.LocateService(typeof(IProcessingManager)) as IProcessedDataPublisher;
                }
                // The depth subscription is attempted before the channel list is subscribed, so it
                // only succeeds here if channelList is already filled; otherwise the channel-list
                // notification retries it.
                if ((this.processingMgr != null) && (((string) this.telegramFormat) != "None"))
                {
                    this.SubscribeDepth((string) this.channelID, true);
                }
                if (this.paramServer != null)
                {
                    string parameterName = this.dataSource + "/" + Lornevia.CommonAndInterfaces.Interop.EKDefinitions.EKText.TransceiverMgrString + "/" + Lornevia.CommonAndInterfaces.Interop.EKDefinitions.EKText.ChannelsString;
                    this.paramServer.Subscribe_r(parameterName, this, out this.channelCookie, out result);
                    if ((this.channelCookie == 0) || (result < 0))
                    {
                        MsgLog.LogDebugMessage("SerialOutputPort: Subscription on " + parameterName + "failed. Returned " + result);
                    }
                }
            }
            catch (Exception)
            {
                MsgLog.LogWarningMessage("SerialOutputPort: Subscription failed");
            }
        }

        public void NotifyActiveSourceAccessLevelChanged(object serverApplication)
        {
        }

        public void NotifyAttributeChanged(int lCookie, string bstrAttribName, object vAttribValue, object pIUnkParam)
        {
        }

        /// <summary>
        /// Dispatches parameter notifications by cookie: biomass values, the channel list, the
        /// one-shot frequency reply and the ME70 channel direction replies. Any other cookie is
        /// ignored.
        /// </summary>
        public void NotifyValueChanged(int lCookie, object vPar, ulong dwlTime, object pIUnkParam)
        {
            try
            {
                bool angleReceived;
                if (lCookie == this.biomassCookie)
                {
                    this.biomass = (double)vPar;
                    // dwlTime is a Windows file time; converting to UTC gives the same form as
                    // lastDepthTime so the two can be compared exactly.
                    this.lastBiomassTime = DateTime.FromFileTime((long)dwlTime).ToUniversalTime();
                    // A biomass value is sent at once only if the depth of the same ping is
                    // already stored; otherwise it waits in biomass for NotifyDataChanged to pick
                    // it up.
                    if ((this.lastBiomassTime == this.lastDepthTime) && (this.protocolObj != null))
                    {
                        string s = this.FormatDHB();
                        byte[] sendBuf = Encoding.ASCII.GetBytes(s);
                        // ASCII yields one byte per character, so s.Length is the byte count and
                        // the first element is passed by reference as the buffer start.
                        this.protocolObj.SendFormated(ref sendBuf[0], s.Length, this.commProcess);
                    }
                    return;
                }
                if (lCookie == this.channelCookie)
                {
                    this.channelList = (string[])vPar;
                    if ((this.channelList != null) && (this.channelList.Length != 0))
                    {
                        // A fresh channel list lets SubscribeDepth check and, if needed, replace
                        // the configured channel.
                        this.SubscribeDepth((string) this.channelID, true);
                    }
                    return;
                }
                if (lCookie == this.frequencyCookie)
                {
                    this.frequency = (double)vPar;
                    this.frequencyCookie = 0;
                    return;
                }
                angleReceived = false;
                // Matches the cookie against pending ME70 direction requests; a matched entry gets
                // its cookie cleared to mark the answer as received.
                foreach (ChInfo chInfo in this.chanInfos)
                {
                    if (lCookie == chInfo.cookie)
                    {
                        chInfo.cookie = 0;
                        angleReceived = true;
                        chInfo.yAngle = (double)vPar;
                    }
                }
                if (angleReceived)
                {
                    // The selection waits until an entry exists for every channel and no request
                    // is still pending.
                    if (this.chanInfos.Count < this.channelList.GetLength(0))
                    {
                        return;
                    }
                    bool pending = false;
                    foreach (ChInfo chInfo in this.chanInfos)
                    {
                        if (chInfo.cookie != 0)
                        {
                            pending = true;
                        }
                    }
                    if (pending)
                    {
                        return;
                    }
                    // Picks the channel whose vertical direction angle is exactly zero, or else
                    // the one with the smallest absolute angle. For example, angles of -10, 5 and
                    // 30 select the 5 degree channel. Entries left at the default 90 never win,
                    // since the comparison is strict.
                    string channel = null;
                    double smallestAngle = 90.0;
                    foreach (ChInfo chInfo in this.chanInfos)
                    {
                        if (chInfo.yAngle == 0.0)
                        {
                            channel = chInfo.channelId;
                            break;
                        }
                        if (Math.Abs(chInfo.yAngle) < smallestAngle)
                        {
                            channel = chInfo.channelId;
                            smallestAngle = Math.Abs(chInfo.yAngle);
                        }
                    }
                    if (channel != null)
                    {
                        this.channelID.Update(channel);
                        this.channelIndex = Array.IndexOf(this.channelList, channel);
                        this.ActivateChannel(channel);
                    }
                }
            }
            catch (Exception exception)
            {
                MsgLog.LogDebugMessage("DepthOutput: Exception in NotifyValueChanged. " + exception.Message);
            }
        }

        /// <summary>
        /// Handles each bottom-detection record: deserializes it, looks up the transducer depth for
        /// the same channel and time, builds the telegram for the selected format and sends it.
        /// Unknown formats and an absent protocol object send nothing.
        /// </summary>
        public void NotifyDataChanged(int lCookie, int nBufLength, byte[] pBuf)
        {
            try
            {
                if (lCookie == this.depthCookie)
                {
                    object rawData = RawSerializing.Deserialize(pBuf, typeof(StructBottomDepth));
                    StructBottomDepth depth = (StructBottomDepth)rawData;
                    double transducerDepth = this.ownShipManagerTransducerDepth.GetTransducerDepthBelowSurface((string) this.channelID, depth.Time, true);
                    IFormatProvider provider = CultureInfo.InvariantCulture;
                    if (this.protocolObj != null)
                    {
                        string s = null;
                        switch ((string) this.telegramFormat)
                        {
                            case "DBS":
                                {
                                    // Depth below surface in feet, metres and fathoms using 0.3048
                                    // m per foot and 1.8288 m per fathom. For example, 18.288 m
                                    // gives 60.00,f,18.29,M,10.00,F after the talker id and
                                    // "DBS,".
                                    double feet = depth.BottomDepth / 0.3048;
                                    s = (string) this.talkerId + "DBS," + feet.ToString("F2", provider) + ",f,";
                                    s = s + depth.BottomDepth.ToString("F2", provider) + ",M,";
                                    double fathoms = depth.BottomDepth / 1.8288;
                                    s = s + fathoms.ToString("F2", provider) + ",F";
                                    break;
                                }
                            case "DBT":
                                {
                                    // Depth below the transducer is the surface depth minus the
                                    // transducer depth below the surface, then converted to the
                                    // same three units as DBS.
                                    double depthBelowTransducer = depth.BottomDepth - transducerDepth;
                                    double feet = depthBelowTransducer / 0.3048;
                                    s = (string) this.talkerId + "DBT," + feet.ToString("F2", provider) + ",f,";
                                    s = s + depthBelowTransducer.ToString("F2", provider) + ",M,";
                                    double fathoms = depthBelowTransducer / 1.8288;
                                    s = s + fathoms.ToString("F2", provider) + ",F";
                                    break;
                                }
                            case "DPT":
                                {
                                    double depthBelowTransducer = depth.BottomDepth - transducerDepth;
                                    // DPT carries depth below the transducer followed by the
                                    // transducer depth as the offset field, both in metres.
                                    s = (string) this.talkerId + "DPT," + depthBelowTransducer.ToString("F2", provider) + ",";
                                    s = s + transducerDepth.ToString("F2", provider);
                                    break;
                                }
                            case "PSIMDHB":
                                {
                                    // A non-negative depthBackup means the previous ping's depth
                                    // never got its biomass. It is flushed with whatever biomass
                                    // is held before the new depth overwrites it.
                                    if (this.depthBackup >= 0.0)
                                    {
                                        double pendingBiomass = this.biomass;
                                        string flushed = this.FormatDHB();
                                        byte[] flushBuf = Encoding.ASCII.GetBytes(flushed);
                                        this.protocolObj.SendFormated(ref flushBuf[0], flushed.Length, this.commProcess);
                                        // FormatDHB zeroes biomass, but if the held biomass
                                        // already belongs to the new ping, it is restored so it
                                        // can be paired with this depth.
                                        if (this.lastBiomassTime == DateTime.FromFileTime((long)depth.Time).ToUniversalTime())
                                        {
                                            this.biomass = pendingBiomass;
                                        }
                                        // Retries the biomass subscription once per depth while
                                        // attempts remain.
                                        if ((this.biomassCookie == 0) && (this.biomassSubscribeEfforts > 0))
                                        {
                                            this.SubscribeBiomass((string) this.channelID);
                                        }
                                    }
                                    this.lastDepthTime = DateTime.FromFileTime((long)depth.Time).ToUniversalTime();
                                    this.depthBackup = depth.BottomDepth;
                                    this.bhardnessBackup = depth.Reflectivity;
                                    // If the biomass of this ping already arrived, the telegram is
                                    // built now; otherwise the method returns and
                                    // NotifyValueChanged sends it when the biomass comes in.
                                    if (this.lastDepthTime == this.lastBiomassTime)
                                    {
                                        s = this.FormatDHB();
                                    }
                                    if (s != null)
                                    {
                                        break;
                                    }
                                    return;
                                }
                            case "Lornevia":
                                {
                                    // Channel number is one-based. Depth keeps at least six
                                    // characters with two decimals below 1000 m, for example 5.2
                                    // becomes 005.20, one decimal below 10000 m, for example
                                    // 1234.5, and none above. Hardness is appended when enabled,
                                    // else 0, followed by fixed trailing fields.
                                    s = "D" + (this.channelIndex + 1).ToString(provider) + ",";
                                    DateTime time = DateTime.FromFileTime((long)depth.Time).ToUniversalTime();
                                    s = s + time.ToString("HHmmssff") + ",";
                                    if (depth.BottomDepth < 1000.0)
                                    {
                                        s = s + depth.BottomDepth.ToString("000.00", provider);
                                    }
                                    else if (depth.BottomDepth < 10000.0)
                                    {
                                        s = s + depth.BottomDepth.ToString("F1", provider);
                                    }
                                    else
                                    {
                                        s = s + depth.BottomDepth.ToString("F0", provider);
                                    }
                                    if (this.HardnessOption)
                                    {
                                        s = s + "," + depth.Reflectivity.ToString("F0", provider) + ",  1,  0";
                                    }
                                    else
                                    {
                                        s = s + ",0,  1,  0";
                                    }
                                    break;
                                }
                            case "Atlas":
                                {
                                    // Only the first two channels are reported: index 0 as DB and
                                    // index 1 as DA, with depth padded to eight characters with
                                    // two decimals, for example 12.3 becomes 00012.30. Other
                                    // channels send nothing.
                                    if (this.channelIndex == 0)
                                    {
                                        s = "DB" + depth.BottomDepth.ToString("00000.00", provider) + " m";
                                    }
                                    else
                                    {
                                        if (this.channelIndex != 1)
                                        {
                                            return;
                                        }
                                        s = "DA" + depth.BottomDepth.ToString("00000.00", provider) + " m";
                                    }
                                    break;
                                }
                            default:
                                return;
                        }
                        byte[] sendBuf = Encoding.ASCII.GetBytes(s);
                        // The Lornevia and Atlas telegrams are written raw. The NMEA formats and
                        // PSIMDHB go through the NMEA protocol object for framing.
                        if ((this.telegramFormat == "Lornevia") || (this.telegramFormat == "Atlas"))
                        {
                            // Raw send writes the ASCII bytes unchanged; the count equals the
                            // character count because ASCII uses one byte per character.
                            this.commProcess.Send(ref sendBuf[0], s.Length);
                        }
                        else
                        {
                            this.protocolObj.SendFormated(ref sendBuf[0], s.Length, this.commProcess);
                        }
                        this.collectTimer++;
                        // 0x2710 is 10000, so a full garbage collection is forced once the counter
                        // passes it, and the count starts again.
                        if (this.collectTimer > 0x2710)
                        {
                            this.collectTimer = 0;
                            GC.Collect();
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                MsgLog.LogDebugMessage("DepthOutput: Exception in Sending telegram" + exception.Message);
            }
        }

        /// <summary>
        /// Builds a PSIMDHB sentence from the stored ping: time, zero-based channel index,
        /// frequency in kHz, depth in metres, then hardness and biomass only when their options are
        /// on, leaving their fields empty otherwise. It also resets depthBackup to -1 and biomass
        /// to 0, marking the ping as sent, so each call consumes the stored values.
        /// </summary>
        private string FormatDHB()
        {
            IFormatProvider provider = CultureInfo.InvariantCulture;
            string str = "PSIMDHB," + this.lastDepthTime.ToString("HHmmssff") + "," + this.channelIndex.ToString() + ",";
            str = str + (this.frequency / 1000.0).ToString("F0") + ",KHZ," + this.depthBackup.ToString("F2", provider) + ",M,";
            if (this.HardnessOption)
            {
                str = str + this.bhardnessBackup.ToString("F0", provider);
            }
            str = str + ",";
            if (this.BiomassOption)
            {
                str = str + this.biomass.ToString("F1", provider);
            }
            str = str + ",,,";
            this.depthBackup = -1.0;
            this.biomass = 0.0;
            return str;
        }

        /// <summary>
        /// Most of the parameter provider members below forward unchanged to paramProv, which holds
        /// the seven registered parameters; only SetParameter_r adds behaviour.
        /// </summary>
        public void SetParameterAttribute_r(string parameterName, string attributeName, object attributeValue, out int result)
        {
            this.paramProv.SetParameterAttribute_r(parameterName, attributeName, attributeValue, out result);
        }

        public void SerializeParameterInfo_r(string parameterName, object storage, out int result)
        {
            this.paramProv.SerializeParameterInfo_r(parameterName, storage, out result);
        }

        public void GetParameter_r(string parameterName, out object parameterValue, out int result)
        {
            this.paramProv.GetParameter_r(parameterName, out parameterValue, out result);
        }

        public void SubscribeEx1_r(string parameterName, object notificationCallback, out int cookie, out object parameterValue, out int result)
        {
            this.paramProv.SubscribeEx1_r(parameterName, notificationCallback, out cookie, out parameterValue, out result);
        }

        public void GetNextParameter_r(out string parameterName, out int result)
        {
            this.paramProv.GetNextParameter_r(out parameterName, out result);
        }

        public void SetParameterByTime_r(string parameterName, object parameterValue, ulong time, out int result)
        {
            this.paramProv.SetParameterByTime_r(parameterName, parameterValue, time, out result);
        }

        public void CloseSubscriptionEx_r(string parameterName, int cookie, out int result)
        {
            this.paramProv.CloseSubscriptionEx_r(parameterName, cookie, out result);
        }

        public void GetParameterAttribute_r(string parameterName, string attributeName, out object attribute, out int result)
        {
            this.paramProv.GetParameterAttribute_r(parameterName, attributeName, out attribute, out result);
        }

        public void GetParameterCount_r(out int count, out int result)
        {
            this.paramProv.GetParameterCount_r(out count, out result);
        }

        public void EnumParameters_r(out object enumerator, out int result)
        {
            this.paramProv.EnumParameters_r(out enumerator, out result);
        }

        public void GetParameterByTime_r(string parameterName, ulong time, out object parameterValue, out int result)
        {
            this.paramProv.GetParameterByTime_r(parameterName, time, out parameterValue, out result);
        }

        public void FindParameter_r(string parameterName, out object Parameter, out int result)
        {
            this.paramProv.FindParameter_r(parameterName, out Parameter, out result);
        }

        /// <summary>
        /// Applies settings with side effects on the depth subscription. Cases that return early
        /// skip the final store, and cases that do not return fall through to it. result is 0
        /// unless an exception sets it to -3.
        /// </summary>
        public void SetParameter_r(string parameterName, object parameterValue, out int result)
        {
            result = 0;
            try
            {
                if (parameterName == Lornevia.CommonAndInterfaces.Interop.EKDefinitions.EKText.DepthTelegramFormatString)
                {
                    string format = (string) parameterValue;
                    // A format other than "None" is stored before subscribing because
                    // SubscribeDepth reads telegramFormat and would stop while it is still "None".
                    if ((format != "None") && (this.depthCookie == 0))
                    {
                        this.paramProv.SetParameter_r(parameterName, parameterValue, out result);
                        this.SubscribeDepth((string) this.channelID, true);
                        return;
                    }
                    if ((format == "None") && (this.depthCookie > 0))
                    {
                        this.SubscribeDepth((string) this.channelID, false);
                    }
                }
                if (parameterName == Lornevia.CommonAndInterfaces.Interop.EKDefinitions.EKText.ChannelIDString)
                {
                    string newChannel = (string) parameterValue;
                    // Subscribes with the passed channel before the value reaches paramProv at the
                    // end of the method.
                    this.SubscribeDepth(newChannel, true);
                }
                if (parameterName == "TalkerID")
                {
                    string talker = (string) parameterValue;
                    // A talker id that is not exactly two characters is dropped without storing
                    // and without an error result.
                    if (talker.Length != 2)
                    {
                        return;
                    }
                }
                // The port change closes output and drops the port objects, stores the new name,
                // recomputes lanCom from it and reopens, so ActivateChannel fetches the
                // communication object of the new port.
                if (parameterName == "Port")
                {
                    this.SubscribeDepth((string) this.channelID, false);
                    this.paramProv.SetParameter_r(parameterName, parameterValue, out result);
                    this.lanCom = this.port.GetValue().ToString().StartsWith("Lan");
                    this.SubscribeDepth((string) this.channelID, true);
                    return;
                }
                // The flag acts as a trigger: it is reset to 0 instead of storing the incoming
                // value, and the LAN settings are pushed again.
                if (this.reinitializeCommunication.IsEqualName(parameterName))
                {
                    this.reinitializeCommunication.Set(0);
                    this.ReinitializeCommunication();
                    return;
                }
                this.paramProv.SetParameter_r(parameterName, parameterValue, out result);
            }
            catch (Exception exception)
            {
                result = -3;
                MsgLog.LogDebugMessage("SerialOutputPort: SetParameter_r catched exception: " + exception.ToString());
            }
        }

        public void SubscribeEx_r(string parameterName, object notificationCallback, int cookie, out int result)
        {
            this.paramProv.SubscribeEx_r(parameterName, notificationCallback, cookie, out result);
        }

        public void GetFirstParameter_r(out string parameterName, out int result)
        {
            this.paramProv.GetFirstParameter_r(out parameterName, out result);
        }

        public void GetErrorInformation(out string info)
        {
            this.paramProv.GetErrorInformation(out info);
        }

        /// <summary>
        /// Convenience wrappers for managed callers that discard the result code.
        /// </summary>
        public object GetParameter(string name)
        {
            object parameterValue = null;
            int result = 0;
            this.GetParameter_r(name, out parameterValue, out result);
            return parameterValue;
        }

        public void SetParameter(string name, object val)
        {
            int result = 0;
            this.SetParameter_r(name, val, out result);
        }

        /// <summary>
        /// Central subscription switch. It always closes existing depth and biomass subscriptions
        /// first; with open false it also drops the protocol and port objects. Reopening then
        /// requires a channel of at least five characters, a non-empty channel list, a format other
        /// than "None" or empty, and normal or replay mode. The default "None" has four characters,
        /// so an unset channel stops here.
        /// </summary>
        private void SubscribeDepth(string channel, bool open)
        {
            try
            {
                if (this.processingMgr == null)
                {
                    return;
                }
                try
                {
                    int result = 4;
                    if (this.depthCookie > 0)
                    {
                        // The biomass parameter name is built from the current channelID, so it
                        // must still name the channel that was subscribed.
                        this.processingMgr.CloseDataSubscription(this.depthCookie);
                        this.depthCookie = 0;
                    }
                    if ((this.paramServer != null) && (this.biomassCookie != 0))
                    {
                        string biomassParameterName = this.dataSource + @"/WindowManager/" + Lornevia.CommonAndInterfaces.Interop.ParameterText.ScreenManagement2.ModeControlString + @"/" + ((string) this.channelID) + @"/" + Lornevia.CommonAndInterfaces.Interop.ParameterText.ScreenManagement2.UpperEchogramString + "/PingBiomass";
                        this.paramServer.CloseSubscriptionNC_r(biomassParameterName, this.biomassCookie, out result);
                        this.biomassCookie = 0;
                    }
                }
                catch (Exception exception)
                {
                    // The depth cookie is zeroed even if closing failed, so a later open is not
                    // blocked.
                    this.depthCookie = 0;
                    MsgLog.LogDebugMessage("SerialOutputPort: Close subscriptions in SubscribeDepth catched execption: " + exception.ToString());
                }
                if (!open)
                {
                    this.protocolObj = null;
                    this.commProcess = null;
                }
                if ((channel == null) || (channel.Length < 5))
                {
                    return;
                }
                if (this.channelList == null)
                {
                    return;
                }
                if (this.channelList.Length == 0)
                {
                    return;
                }
                if ((((string) this.telegramFormat) == "None") || (((string) this.telegramFormat) == ""))
                {
                    return;
                }
                if ((this.currentMode & (OperationModes.OM_NORMAL | OperationModes.OM_REPLAY)) == 0)
                {
                    return;
                }
                bool found = false;
                // Sets channelIndex to the position of channel in the list as a side effect of the
                // search, even when open is false.
                this.channelIndex = -1;
                foreach (string channelName in this.channelList)
                {
                    this.channelIndex++;
                    if (channelName == channel)
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    // For ME70 a missing channel starts the asynchronous search for the most
                    // vertical beam; NotifyValueChanged completes it.
                    if ((this.applicationName.ToUpper() == "ME70") && (this.paramServer != null))
                    {
                        this.FindNewME70Channel();
                    }
                    else
                    {
                        MsgLog.LogWarningMessage("Channel ID for depth output not found. Serial line output stopped.");
                        // The configured channel is only cleared when it is the one that was not
                        // found, which stops later attempts until a new channel is set.
                        if (channel == ((string) this.channelID))
                        {
                            this.channelID.Update(null);
                        }
                    }
                }
                else if (open)
                {
                    this.ActivateChannel(channel);
                }
            }
            catch (Exception ex)
            {
                MsgLog.LogDebugMessage("SerialOutputPort: SubscribeDepth catched execption: " + ex.ToString());
            }
        }

        /// <summary>
        /// Opens the bottom-detection subscription for one channel, built from
        /// BottomdetectionString and ChannelIDString joined by a comma and an equals sign, then
        /// obtains the port's communication object and the protocol object. Without a communication
        /// object the subscription is closed again, so a positive depthCookie afterwards implies a
        /// usable port.
        /// </summary>
        private void ActivateChannel(string channel)
        {
            string subscription = Lornevia.CommonAndInterfaces.Interop.EKDefinitions.EKText.BottomdetectionString + ",";
            subscription = subscription + Lornevia.CommonAndInterfaces.Interop.EKDefinitions.EKText.ChannelIDString + "=" + channel;
            if (this.depthCookie != 0)
            {
                MsgLog.LogDebugMessage("Depth subscription already exists");
            }
            this.processingMgr.OpenSubscription(subscription, this, out this.depthCookie);
            IHWPortManager manager = this.loc.LocateService(typeof(IHWPortManager)) as IHWPortManager;
            if (((manager != null) && (this.depthCookie > 0)) && (this.commProcess == null))
            {
                object commObject = null;
                object portSettings = null;
                manager.GetHWPortProperties((string) this.port, out commObject, out portSettings);
                this.commProcess = commObject as ICommProcess;
                portSettings = null;
                // LAN ports get their mode and remote address pushed right after the communication
                // object is obtained.
                if (this.lanCom)
                {
                    this.ReinitializeCommunication();
                }
                if (this.protocolObj == null)
                {
                    // The NMEA protocol object is created by ProgID and kept across reopenings
                    // until SubscribeDepth drops it with open false.
                    Type type = Type.GetTypeFromProgID("Lornevia.Protocol.NmeaProtocol");
                    object protocolInstance = Activator.CreateInstance(type);
                    this.protocolObj = protocolInstance as IProtocol;
                }
            }
            if ((this.commProcess == null) && (this.depthCookie > 0))
            {
                this.processingMgr.CloseDataSubscription(this.depthCookie);
                this.depthCookie = 0;
            }
            if ((this.paramServer != null) && (this.depthCookie > 0))
            {
                int result = 4;
                // PSIMDHB also needs the channel frequency, requested once by cookie, and the
                // per-ping biomass subscription; the attempt counter is reset so the depth handler
                // can retry up to 10 times.
                if ((((string) this.telegramFormat) == "PSIMDHB") && (this.biomassCookie == 0))
                {
                    this.biomassSubscribeEfforts = 10;
                    this.paramServer.GetParameter_r(this.dataSource + "/" + Lornevia.CommonAndInterfaces.Interop.EKDefinitions.EKText.TransceiverMgrString + "/" + channel + "/" + Lornevia.CommonAndInterfaces.Interop.EKDefinitions.EKText.FrequencyString, this, ref this.frequencyCookie, ref result);
                    this.SubscribeBiomass(channel);
                }
            }
        }

        /// <summary>
        /// Subscribes to the per-ping biomass of a channel under the data source's window manager
        /// path. On failure the cookie is forced to zero and the attempt counter is decremented.
        /// Returns the parameter server's result code.
        /// </summary>
        private int SubscribeBiomass(string channel)
        {
            int result = 0;
            string parameterName = this.dataSource + @"/WindowManager/" + Lornevia.CommonAndInterfaces.Interop.ParameterText.ScreenManagement2.ModeControlString + @"/" + channel + @"/" + Lornevia.CommonAndInterfaces.Interop.ParameterText.ScreenManagement2.UpperEchogramString + "/PingBiomass";
            this.paramServer.Subscribe_r(parameterName, this, out this.biomassCookie, out result);
            if ((this.biomassCookie == 0) || (result < 0))
            {
                if (this.biomassSubscribeEfforts < 1)
                {
                    MsgLog.LogDebugMessage("SerialOutputPort: Subscription failed: " + parameterName + " Returned " + result);
                }
                this.biomassCookie = 0;
                this.biomassSubscribeEfforts--;
            }
            else
            {
                MsgLog.LogDebugMessage("SerialOutputPort: Subscription OK: " + parameterName + " Remaining tries " + this.biomassSubscribeEfforts);
            }
            return result;
        }

        /// <summary>
        /// Starts the ME70 channel search by requesting each channel's vertical direction angle
        /// from the parameter server with this object as callback. A request that fails immediately
        /// gets cookie 0, so it does not hold up the selection and keeps its default angle of 90.
        /// </summary>
        private void FindNewME70Channel()
        {
            int length = this.channelList.GetLength(0);
            if (this.chanInfos != null)
            {
                this.chanInfos.Clear();
            }
            else
            {
                this.chanInfos = new List<ChInfo>();
            }
            int result = 4;
            for (int i = 0; i < length; i++)
            {
                ChInfo item = new ChInfo();
                item.channelId = this.channelList[i];
                string parameterName = this.dataSource + "/" + Lornevia.CommonAndInterfaces.Interop.EKDefinitions.EKText.TransceiverMgrString + "/" + item.channelId + "/" + Lornevia.CommonAndInterfaces.Interop.EKDefinitions.EKText.DirectionYString;
                this.paramServer.GetParameter_r(parameterName, this, ref item.cookie, ref result);
                if (result < 0)
                {
                    item.cookie = 0;
                }
                this.chanInfos.Add(item);
            }
        }

        /// <summary>
        /// Pushes communication settings to a LAN port through ICommControl; other ports are left
        /// untouched. MODE 1 gives "MODE:BROADCAST". Any other value gives "MODE:p-p" followed by
        /// ";REMOTE IP ADDRESS:" and the configured address when remoteIP's text is not empty. The
        /// leading separator is trimmed before the string is applied.
        /// </summary>
        private void ReinitializeCommunication()
        {
            try
            {
                ICommControl commProcess = this.commProcess as ICommControl;
                if (this.lanCom && (commProcess != null))
                {
                    string startArgument = "";
                    if (((int) this.commMethod.GetValue()) == 1)
                    {
                        startArgument = startArgument + ";MODE:BROADCAST";
                    }
                    else
                    {
                        startArgument = startArgument + ";MODE:p-p";
                    }
                    if ((((int) this.commMethod.GetValue()) != 1) && (this.remoteIP.ToString().Length > 0))
                    {
                        startArgument = startArgument + ";REMOTE IP ADDRESS:";
                        startArgument = startArgument + ((string) this.remoteIP.GetValue());
                    }
                    startArgument = startArgument.TrimStart(new char[] { ';' });
                    commProcess.ChangeSettings(startArgument);
                }
            }
            catch (Exception exception)
            {
                StringBuilder innerStr = new StringBuilder("SerialOutput: ReinitializeCommunication catched execption: ");
                innerStr.Append(exception);
                MsgLog.LogDebugMessage(innerStr.ToString());
            }
        }

        /// <summary>
        /// One channel's pending or answered direction request in the ME70 search.
        /// </summary>
        private class ChInfo
        {
            public int cookie;
            public string channelId;
            /// <summary>
            /// Starts at 90 so an unanswered channel is never chosen, since selection requires an
            /// angle strictly below 90.
            /// </summary>
            public double yAngle = 90.0;
        }
    }
}
