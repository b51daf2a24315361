/*
 * Turns echosounder data into EK500-style datagrams and sends them by UDP to a configured address.
 * It also writes each datagram as a length-prefixed record to a file while the sounder storage
 * manager's save flag is the int 1. Start, when the licence flag allows it, creates the socket and
 * a listener thread for text parameter requests on UDP port 2000, and StartOperation then asks the
 * parameter server for the channel list. The channel callback rebuilds the Channel objects and
 * subscribes to the storage save flag, whose callback runs CheckOpenCloseSubscriptions to open or
 * close the subscriptions that the save flags select. Incoming values and buffers are matched to a
 * channel by cookie in NotifyValueChanged and NotifyDataChanged, and each Send method ends in
 * SendBuffer, while SetParameter_r compares old and new values so that only the affected
 * subscriptions are reopened, changed or closed.
 */
namespace Lornevia.DataOutputManagement.SounderOutputMgr
{
    using Lornevia.CommonAndInterfaces;
    using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
    using Lornevia.CommonAndInterfaces.Interop.OwnShip;
    using Lornevia.CommonAndInterfaces.Interop.ProcessingManagement;
    using Lornevia.CommonAndInterfaces.Interop.SounderStorageManagement;
    using Lornevia.CommonAndInterfaces.Interop.TransceiverManagement;
    using Lornevia.CommonAndInterfaces.InteropInterfaces;
    using Lornevia.CommonAndInterfaces.InteropInterfaces.RemoteCommandManagement;
    using Lornevia.CommonAndInterfaces.ManagedInterfaces;
    using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
    using Lornevia.CommonAndInterfaces.Utility;
    using Lornevia.CommonAndInterfaces.Utility.Logging;
    using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Threading;

    /// <summary>
    /// COM clients find and create this class through the GUID and ProgId. Changing either one
    /// leaves earlier registrations and stored references pointing at something that no longer
    /// exists.
    /// </summary>
    [Guid("F180C57D-200E-4956-9659-489A2EEA68CF"), ComVisible(true), ProgId("Lornevia.SounderOutputMgr.EthernetOutput")]
    public class EthernetOutput : IObjectRunControl, IObjectInfo, IParameterSubscriber2, IPersistState, IOperationControlObserver, IDataSourceObserver, IProcessedDataSubscriber, IParameterProvider, IParameterProviderDN, IOptionProvider
    {
        /// <summary>
        /// Starts as the EKText name and is read and replaced only through the Name property.
        /// Nothing else in the class uses it.
        /// </summary>
        private string objectName = EKText.EthernetOutputString;
        /// <summary>
        /// Set by StartParameterRequestThread and cleared by Stop. While it is non-null, a later
        /// Start does not create a second listener, even if the thread has already left its receive
        /// loop after an error.
        /// </summary>
        private Thread parameterRequestThread;
        private CultureInfo cultureInfo = CultureInfo.InvariantCulture;
        /// <summary>
        /// First segment of every parameter-server path used to open and close subscriptions, for
        /// example prefix + "/" + TransceiverMgr + "/" + channel id. NotifyActiveSourceChanged
        /// replaces it, and the close methods rebuild their paths from the current value.
        /// </summary>
        private string serverApplicationPrefix = "Local";
        /// <summary>
        /// Created by InitializeCommunication and replaced on every re-initialisation. SendBuffer
        /// sends nothing while it is null, which is the case until Start runs with the licence flag
        /// set.
        /// </summary>
        private Socket udpSocket;
        /// <summary>
        /// Destination for every SendTo. It is built from destIPAddress and destPort only in
        /// InitializeCommunication, so later changes to those parameters take effect only after a
        /// re-initialisation.
        /// </summary>
        private IPEndPoint remoteEndPoint;
        /// <summary>
        /// Latest sound velocity in m/s, 0 until the first update arrives. It converts the sample
        /// interval into metres and answers "Sound Velocity" requests. While it is 0, sample
        /// interval datagrams are held back.
        /// </summary>
        private double soundVelocity;
        /// <summary>
        /// Only stored. The navigation datagram reads it when a longitude update arrives, so it
        /// holds whatever latitude came last.
        /// </summary>
        private double latitude;
        private double longitude;
        /// <summary>
        /// Heave and roll are only stored. The pitch callback sends all three together, so a motion
        /// datagram uses the most recent heave and roll, whichever ping they came from.
        /// </summary>
        private double heave;
        private double roll;
        private double pitch;
        /// <summary>
        /// Each cookie identifies one parameter-server subscription and is compared against the
        /// incoming lCookie in NotifyValueChanged. 0 means no subscription, and every close method
        /// resets its cookie to 0 after closing.
        /// </summary>
        private int distanceCookie;
        private int soundVelocityCookie;
        private int latitudeCookie;
        private int longitudeCookie;
        private int heaveCookie;
        private int rollCookie;
        private int pitchCookie;
        /// <summary>
        /// Cookie for the storage manager's save flag. Its callback reruns
        /// CheckOpenCloseSubscriptions, so turning file saving on or off opens or closes the data
        /// subscriptions.
        /// </summary>
        private int saveSounderStorageCookie;
        /// <summary>
        /// Cookie for the channel list request made in GetChannels. The value it delivers is an
        /// array of channel id strings, from which channelList is rebuilt.
        /// </summary>
        private int channelsCookie;
        /// <summary>
        /// These names appear verbatim in the parameter datagram text after the menu path. The
        /// switch statements and the request parser match the same text as literals, so a constant
        /// that no longer equals its case label reaches the default branch, which logs "Unknown
        /// parameter" and sends nothing.
        /// </summary>
        public const string EK500AbsorptionCoefficient = "Absorption Coef.";
        public const string EK500AlongshipOffset = "Alongship Offset";
        public const string EK500AthwartshipOffset = "Athw.ship Offset";
        public const string EK500AngleSensitivityAlong = "Angle Sens.Along";
        public const string EK500AngleSensitivtyAthwart = "Angle Sens.Athw.";
        public const string EK500BandWidth = "Bandwidth";
        public const string EK500BeamWidthAlong = "3 dB Beamw.Along";
        public const string EK500BeamWidthAthwart = "3 dB Beamw.Athw.";
        public const string EK500ChannelMode = "Mode";
        public const string EK500Frequency = "Frequency";
        public const string EK500TSTransducerGain = "TS Transd. Gain";
        public const string EK500MaxPower = "Max. Power";
        public const string EK500PulseLength = "Pulse Length";
        public const string EK500SvTransducerGain = "Sv Transd. Gain";
        public const string EK500SampleInterval = "Sample Interval";
        public const string EK500TransducerDepth = "Transducer Depth";
        public const string EK500TransducerType = "Transducer Type";
        public const string EK500TwoWayBeamAngle = "2-Way Beam Angle";
        /// <summary>
        /// TS detection names used by SendParameterTSDetectionDatagram and by the "/TS" request
        /// branch of the listener thread.
        /// </summary>
        public const string EK500TSDetectionMinValue = "Min. Value";
        public const string EK500TSDetectionMinEchoLength = "Min. Echo Length";
        public const string EK500TSDetectionMaxEchoLength = "Max. Echo Length";
        public const string EK500TSDetectionMaxGainComp = "Max. Gain Comp.";
        public const string EK500TSDetectionMaxPhaseDev = "Max. Phase Dev.";
        public const string EK500SoundVelocity = "Sound Velocity";
        /// <summary>
        /// Channel order defines the channel number: list index 0 is channel 1 in every datagram
        /// and in request matching. NotifyValueChanged clears and refills the list whenever a new
        /// channel array arrives.
        /// </summary>
        private List<Channel> channelList = new List<Channel>();
        /// <summary>
        /// Holds every parameter registered in the constructor. The IParameterProvider members
        /// forward to it, and SetParameter_r adds its own side effects around the provider's set.
        /// </summary>
        private ParameterProvider paramProv = new ParameterProvider();
        /// <summary>
        /// Each save flag enables one datagram type. Changing a flag through SetParameter_r opens
        /// or closes the matching subscriptions, and most Send methods also check their flag before
        /// building anything.
        /// </summary>
        private BoolParameter saveDepthDatagram = new BoolParameter();
        private BoolParameter saveEchogramDatagram = new BoolParameter();
        private BoolParameter saveEchoTraceDatagram = new BoolParameter();
        private BoolParameter saveMotionSensorDatagram = new BoolParameter();
        private BoolParameter saveNavigationDatagram = new BoolParameter();
        private BoolParameter saveSampleDataAngleDatagram = new BoolParameter();
        private BoolParameter saveSampleDataPowerDatagram = new BoolParameter();
        private BoolParameter saveSampleDataComplexDatagram = new BoolParameter();
        private BoolParameter saveSampleDataSvDatagram = new BoolParameter();
        private BoolParameter saveSampleDataSpDatagram = new BoolParameter();
        private BoolParameter saveParameterDatagram = new BoolParameter();
        private BoolParameter saveVesselLogDatagram = new BoolParameter();
        /// <summary>
        /// Gates only the UDP send in SendBuffer. It also takes part in
        /// CheckOpenCloseSubscriptions, where output stays subscribed while either this flag or
        /// file saving is on.
        /// </summary>
        private BoolParameter enableEK500EthernetOutput = new BoolParameter();
        /// <summary>
        /// The surface range and start are used by the surface echogram, echo trace and all five
        /// sample-data subscriptions. The bottom range and start are used only by the bottom
        /// echogram.
        /// </summary>
        private IntParameter rangeSurface = new IntParameter();
        private IntParameter rangeSurfaceStart = new IntParameter();
        private IntParameter rangeBottom = new IntParameter();
        private IntParameter rangeBottomStart = new IntParameter();
        /// <summary>
        /// Pixel counts passed to the echogram subscriptions as the number of values for each
        /// layer. The Channel buffers hold 1500 bytes, which is 750 two-byte values.
        /// </summary>
        private IntParameter echogramSurfaceCount = new IntParameter();
        private IntParameter echogramBottomCount = new IntParameter();
        /// <summary>
        /// TVG type text for the echogram subscriptions. SendEchogramDatagram compares it with the
        /// EKText Sv, Sp and Pr strings to choose the numeric type.
        /// </summary>
        private StringParameter echogramTVG = new StringParameter();
        /// <summary>
        /// Echo trace thresholds, formatted into the TS detection subscription string and reported
        /// in the TS detection parameter datagrams.
        /// </summary>
        private DoubleParameter echoTraceMinEchoLength = new DoubleParameter();
        private DoubleParameter echoTraceMaxEchoLength = new DoubleParameter();
        private DoubleParameter echoTraceMinTsValue = new DoubleParameter();
        private DoubleParameter echoTraceMaxPhaseDev = new DoubleParameter();
        private DoubleParameter echoTraceMaxGainComp = new DoubleParameter();
        private DoubleParameter echoTraceMinSpacing = new DoubleParameter();
        /// <summary>
        /// Destination port and address for UDP output. They are read only by
        /// InitializeCommunication when the socket is created.
        /// </summary>
        private IntParameter destPort = new IntParameter();
        private StringParameter destIPAddress = new StringParameter();
        /// <summary>
        /// Checked against the list of available addresses in StartParameterRequestThread and saved
        /// and loaded with the other settings. The socket created in InitializeCommunication does
        /// not bind to it.
        /// </summary>
        private StringParameter localIPAddress = new StringParameter();
        /// <summary>
        /// Mode value 1 turns on the socket's broadcast option. Any other value leaves the option
        /// off.
        /// </summary>
        private IntParameter communicationMode = new IntParameter();
        /// <summary>
        /// Write-only trigger. Any write through SetParameter_r resets it to 0 and re-creates the
        /// socket.
        /// </summary>
        private IntParameter reinitializeCommunication = new IntParameter();
        /// <summary>
        /// Debug level. 0 is silent apart from warnings, any non-zero value logs lifecycle events
        /// and exceptions, and 2 also logs every datagram sent.
        /// </summary>
        private IntParameter debug = new IntParameter();
        /// <summary>
        /// Licence flag. It starts true, SetParameter_r refuses external writes to it, and
        /// VerifyOptionState sets it from the options manager.
        /// </summary>
        private BoolParameter allowEOutput = new BoolParameter();
        /// <summary>
        /// Services located in AcquireServices. Each one is null when the lookup fails or returns
        /// an object without the requested interface.
        /// </summary>
        private IParameterServerDN parameterServer;
        private IProcessedDataPublisher processedDataServer;
        /// <summary>
        /// Located under ITransceiverManager but used as a data publisher. Angle, power and complex
        /// sample data come from it, while Sv and Sp samples, bottom detection, echograms and echo
        /// traces come from processedDataServer.
        /// </summary>
        private IProcessedDataPublisher transceiverDataServer;
        private IOwnShipSubscription ownShip;
        private ISounderStorageManager sounderStorageManager;
        private ITransceiverManager transceiverManager;
        private IComponentIntegrator integrator;
        private IOptionsManager optionManager;
        /// <summary>
        /// Looked up under the IOwnShipManagerM service type and cast to IOwnShipTransducerDepth.
        /// When that cast fails it stays null and transducer depth is reported as 0.
        /// </summary>
        private IOwnShipTransducerDepth ownShipManagerTransducerDepth;
        /// <summary>
        /// Output file for saved datagrams. SendBuffer opens it lazily and Close closes it, so one
        /// file spans from the first datagram after saving starts until the next Close.
        /// </summary>
        private FileStream fsEK500;

        /// <summary>
        /// Registers every parameter with paramProv under its EKText name, with placeholder values
        /// such as port 1 and ranges of 0. The usable defaults, such as port 2020 and a surface
        /// range of 500, come from LoadState, so these values apply only until a state load has
        /// run.
        /// </summary>
        public EthernetOutput()
        {
            this.paramProv.Add(this.enableEK500EthernetOutput.Initialize(EKText.EnableEK500EthernetOutputString, "Enable output of EK500 Datagram(s) on Ethernet", false));
            this.paramProv.Add(this.saveDepthDatagram.Initialize(EKText.SaveDepthDatagramString, "Save Depth Datagram(s)", false));
            this.paramProv.Add(this.saveEchogramDatagram.Initialize(EKText.SaveEchogramDatagramString, "Save Echogram Datagram(s)", false));
            this.paramProv.Add(this.saveEchoTraceDatagram.Initialize(EKText.SaveEchoTraceDatagramString, "Save EchoTrace Datagram(s)", false));
            this.paramProv.Add(this.saveMotionSensorDatagram.Initialize(EKText.SaveMotionSensorDatagramString, "Save Motion Sensor Datagram", false));
            this.paramProv.Add(this.saveNavigationDatagram.Initialize(EKText.SaveNavigationDatagramString, "Save Navigation Datagram", false));
            this.paramProv.Add(this.saveParameterDatagram.Initialize(EKText.SaveParameterDatagramString, "Save Parameter Datagram(s)", false));
            this.paramProv.Add(this.saveSampleDataAngleDatagram.Initialize(EKText.SaveSampleDataAngleDatagramString, "Save Sample Angle Datagram(s)", false));
            this.paramProv.Add(this.saveSampleDataPowerDatagram.Initialize(EKText.SaveSampleDataPowerDatagramString, "Save Sample Power Datagram(s)", false));
            this.paramProv.Add(this.saveSampleDataComplexDatagram.Initialize(EKText.SaveSampleDataComplexDatagramString, "Save Sample Complex Datagram(s)", false));
            this.paramProv.Add(this.saveSampleDataSvDatagram.Initialize(EKText.SaveSampleDataSvDatagramString, "Save Sample Sv Datagram(s)", false));
            this.paramProv.Add(this.saveSampleDataSpDatagram.Initialize(EKText.SaveSampleDataSpDatagramString, "Save Sample Sp Datagram(s)", false));
            this.paramProv.Add(this.saveVesselLogDatagram.Initialize(EKText.SaveVesselLogDatagramString, "Save VesselLog Datagram", false));
            this.paramProv.Add(this.rangeSurface.Initialize(EKText.RangeSurfaceString, "Range relative Surface", 0));
            this.paramProv.Add(this.rangeSurfaceStart.Initialize(EKText.RangeSurfaceStartString, "Start of Range relative Surface", 0));
            this.paramProv.Add(this.rangeBottom.Initialize(EKText.RangeBottomString, "Range relative Bottom", 0));
            this.paramProv.Add(this.rangeBottomStart.Initialize(EKText.RangeBottomStartString, "Start Range relative Bottom", 0));
            this.paramProv.Add(this.echogramSurfaceCount.Initialize(EKText.EchogramSurfaceCountString, "No.of Echogram Surface Values", 0));
            this.paramProv.Add(this.echogramBottomCount.Initialize(EKText.EchogramBottomCountString, "No.of Echogram Bottom Values", 0));
            this.paramProv.Add(this.echogramTVG.Initialize(EKText.EchogramTVGTypeString, "Echogram TVG type (Sv, Sp, Pr)", ""));
            this.paramProv.Add(this.echoTraceMinEchoLength.Initialize(EKText.MinEchoLengthString, EK500TSDetectionMinEchoLength, 0.0));
            this.paramProv.Add(this.echoTraceMaxEchoLength.Initialize(EKText.MaxEchoLengthString, EK500TSDetectionMaxEchoLength, 0.0));
            this.paramProv.Add(this.echoTraceMinTsValue.Initialize(EKText.MinTSValueString, "Min. TS Detection Value", 0.0));
            this.paramProv.Add(this.echoTraceMaxPhaseDev.Initialize(EKText.MaxPhaseDeviationString, "Max. Phase Deviation", 0.0));
            this.paramProv.Add(this.echoTraceMaxGainComp.Initialize(EKText.MaxGainCompensationString, "Max. Gain Compensation", 0.0));
            this.paramProv.Add(this.echoTraceMinSpacing.Initialize(EKText.MinSpacingString, "Min. Spacing", 0.0));
            this.paramProv.Add(this.destPort.Initialize(EKText.DestPortString, "description of destPort", 1));
            this.paramProv.Add(this.destIPAddress.Initialize(EKText.DestIPAddressString, "description of destIPAddress", ""));
            this.paramProv.Add(this.localIPAddress.Initialize(EKText.LocalIPAddressString, "description of localIPAddress", ""));
            this.paramProv.Add(this.communicationMode.Initialize(EKText.CommunicationModeString, "0 = point-to-point, 1 = broadcast", 1));
            this.paramProv.Add(this.reinitializeCommunication.Initialize(EKText.ReinitializeCommunicationString, "Flag for trigger an initialization of the communication", 0));
            // The licence flag starts true, so Start launches communication whenever
            // VerifyOptionState has not yet set it to false.
            this.paramProv.Add(this.allowEOutput.Initialize("AllowEOutput", "Accepted licence for output", true));
            this.paramProv.Add(this.debug.Initialize("Debug", "Enable output of debug messages", 0));
        }

        /// <summary>
        /// Reports no sub-objects, which agrees with SubObjectsCount returning 0.
        /// </summary>
        public void EnumSubObjects(out object ppIUnkEnum)
        {
            ppIUnkEnum = null;
        }

        /// <summary>
        /// With the licence flag false, neither the socket nor the listener is created, so
        /// SendBuffer only writes files and no parameter requests are answered.
        /// </summary>
        public void Start()
        {
            if ((int) this.debug != 0)
            {
                MsgLog.LogDebugMessage("EthernetOutput.Start");
            }
            if ((bool)this.allowEOutput)
            {
                this.StartParameterRequestThread();
            }
        }

        /// <summary>
        /// Brings the stored local address into line with the addresses the remote command manager
        /// reports, then creates the UDP socket and the listener thread. The socket is initialised
        /// even when the address check cannot run.
        /// </summary>
        private void StartParameterRequestThread()
        {
            // The remote command manager is located through the integrator. If IsProviderOK
            // reports false, the address check is skipped and localIPAddress keeps its stored
            // value.
            ParamProv paramProv = new ParamProv(ServiceLocator.LocateService(this.integrator, typeof(IRemoteCommandManager)));
            if (paramProv.IsProviderOK())
            {
                // A null list also skips the check. The local address changes only when a non-null
                // list does not contain it.
                string stringParameter = paramProv.GetStringParameter(EKText.AvailableIPAddressesString);
                if (stringParameter != null)
                {
                    // The available addresses are a comma-separated list. Empty entries never
                    // count as a match.
                    string[] strArray = stringParameter.Split(new char[] { ',' });
                    if (strArray.Length != 0)
                    {
                        bool flag = false;
                        foreach (string address in strArray)
                        {
                            if ((address.Length > 0) && (address == this.localIPAddress.Value))
                            {
                                flag = true;
                                break;
                            }
                        }
                        // If the stored local address is no longer available, the first listed
                        // address is used instead.
                        if (!flag)
                        {
                            MsgLog.LogDebugMessage("Local IP Address changed from " + this.localIPAddress.Value + " to " + strArray[0]);
                            this.localIPAddress.Set(strArray[0]);
                        }
                    }
                }
            }
            // The socket is rebuilt on every Start, so address, port and mode changes made since
            // the last start take effect here.
            this.InitializeCommunication();
            // The request thread is created once per Start. Stop releases it, so the next Start
            // creates a new one.
            if (this.parameterRequestThread == null)
            {
                this.parameterRequestThread = new Thread(new ThreadStart(this.ParameterRequestThread));
                this.parameterRequestThread.Name = "EK500 parameter request thread";
                // A background thread does not keep the process alive at exit.
                this.parameterRequestThread.IsBackground = true;
                this.parameterRequestThread.Start();
            }
        }

        /// <summary>
        /// Ends subscriptions, closes the file and aborts the listener. The UDP socket is not
        /// closed here and stays in udpSocket until the next InitializeCommunication replaces it.
        /// </summary>
        public void Stop()
        {
            if ((int)this.debug != 0)
            {
                MsgLog.LogDebugMessage("EthernetOutput.Stop");
            }
            this.Close();
            if (this.parameterRequestThread != null)
            {
                // Abort raises a ThreadAbortException in the receive loop, and that handler closes
                // the listening client.
                this.parameterRequestThread.Abort();
                this.parameterRequestThread = null;
            }
        }

        /// <summary>
        /// Nothing is read here. Stored settings arrive through LoadState instead.
        /// </summary>
        public void LoadConfiguration(object pUnkConfigManager)
        {
        }

        /// <summary>
        /// Locates the services the datagrams are made from and registers with the options
        /// manager, which verifies the output licence (allowEOutput) through VerifyOptionState.
        /// </summary>
        public void AcquireServices(object pUnkRunContext)
        {
            try
            {
                // Every lookup uses 'as', so a missing service or one of the wrong type leaves its
                // field null. The subscription, send and file code checks the fields it uses for
                // null before calling them.
                ServiceLocator locator = new ServiceLocator(pUnkRunContext);
                this.integrator = locator.LocateService(typeof(IComponentIntegrator)) as IComponentIntegrator;
                this.parameterServer = locator.LocateService(typeof(IParameterServerDN)) as IParameterServerDN;
                // The processing manager is located under its own service type but used only
                // through its publisher interface, for opening and closing data subscriptions.
                this.processedDataServer = locator.LocateService(typeof(IProcessingManager)) as IProcessedDataPublisher;
                this.transceiverDataServer = locator.LocateService(typeof(ITransceiverManager)) as IProcessedDataPublisher;
                this.ownShip = locator.LocateService(typeof(IOwnShipSubscription)) as IOwnShipSubscription;
                this.sounderStorageManager = locator.LocateService(typeof(ISounderStorageManager)) as ISounderStorageManager;
                this.transceiverManager = locator.LocateService(typeof(ITransceiverManager)) as ITransceiverManager;
                this.ownShipManagerTransducerDepth = locator.LocateService(typeof(IOwnShipManagerM)) as IOwnShipTransducerDepth;
                this.optionManager = locator.LocateService(typeof(IOptionsManager)) as IOptionsManager;
                if (this.optionManager != null)
                {
                    this.optionManager.RegisterOptionProvider(this);
                }
                if ((int)this.debug != 0)
                {
                    MsgLog.LogDebugMessage("EthernetOutput.AcquireServices");
                }
            }
            catch (Exception exception)
            {
                // One try covers all lookups, so an exception stops the remaining ones. Fields
                // that come later in the list keep their previous values, and the options manager
                // is then not registered.
                MsgLog.LogDebugMessage("EthernetOutput Exception in AcquireServices: " + exception.Message);
            }
        }

        /// <summary>
        /// Only the options registration is undone. The other service references stay set until
        /// AcquireServices runs again.
        /// </summary>
        public void ReleaseServices()
        {
            if (this.optionManager != null)
            {
                this.optionManager.UnRegisterOptionProvider(this);
                this.optionManager = null;
            }
            if ((int)this.debug != 0)
            {
                MsgLog.LogDebugMessage("EthernetOutput.ReleaseServices");
            }
        }

        /// <summary>
        /// Save flags load before ranges and thresholds. A subscription opened by a flag is
        /// therefore reissued through ChangeDataSubscription when a later range or threshold value
        /// differs from the current one. With an empty channel list, the subscription methods loop
        /// over nothing and only the stored values change.
        /// </summary>
        public void LoadState(object punkStateContext, bool partialLoad, object clientsEnum)
        {
            try
            {
                ParamStg stg = new ParamStg(punkStateContext);
                int result = 0;
                // The other values go through SetParameter_r, so that changed flags open or close
                // their subscriptions as they load.
                this.SetParameter_r(this.saveDepthDatagram.Name, stg.GetBoolValue(this.saveDepthDatagram.Name, false), out result);
                this.SetParameter_r(this.saveEchogramDatagram.Name, stg.GetBoolValue(this.saveEchogramDatagram.Name, false), out result);
                this.SetParameter_r(this.saveEchoTraceDatagram.Name, stg.GetBoolValue(this.saveEchoTraceDatagram.Name, false), out result);
                this.SetParameter_r(this.saveMotionSensorDatagram.Name, stg.GetBoolValue(this.saveMotionSensorDatagram.Name, false), out result);
                this.SetParameter_r(this.saveNavigationDatagram.Name, stg.GetBoolValue(this.saveNavigationDatagram.Name, false), out result);
                this.SetParameter_r(this.saveParameterDatagram.Name, stg.GetBoolValue(this.saveParameterDatagram.Name, false), out result);
                this.SetParameter_r(this.saveSampleDataAngleDatagram.Name, stg.GetBoolValue(this.saveSampleDataAngleDatagram.Name, false), out result);
                this.SetParameter_r(this.saveSampleDataPowerDatagram.Name, stg.GetBoolValue(this.saveSampleDataPowerDatagram.Name, false), out result);
                this.SetParameter_r(this.saveSampleDataComplexDatagram.Name, stg.GetBoolValue(this.saveSampleDataComplexDatagram.Name, false), out result);
                this.SetParameter_r(this.saveSampleDataSvDatagram.Name, stg.GetBoolValue(this.saveSampleDataSvDatagram.Name, false), out result);
                this.SetParameter_r(this.saveSampleDataSpDatagram.Name, stg.GetBoolValue(this.saveSampleDataSpDatagram.Name, false), out result);
                this.SetParameter_r(this.saveVesselLogDatagram.Name, stg.GetBoolValue(this.saveVesselLogDatagram.Name, false), out result);
                this.SetParameter_r(this.enableEK500EthernetOutput.Name, stg.GetBoolValue(this.enableEK500EthernetOutput.Name, false), out result);
                // The stored defaults are a surface range of 500 from 0, a bottom range of 15 from
                // -10, and 500 surface and 150 bottom echogram values.
                this.SetParameter_r(this.rangeSurface.Name, stg.GetLongValue(this.rangeSurface.Name, 500), out result);
                this.SetParameter_r(this.rangeSurfaceStart.Name, stg.GetLongValue(this.rangeSurfaceStart.Name, 0), out result);
                this.SetParameter_r(this.rangeBottom.Name, stg.GetLongValue(this.rangeBottom.Name, 15), out result);
                this.SetParameter_r(this.rangeBottomStart.Name, stg.GetLongValue(this.rangeBottomStart.Name, -10), out result);
                this.SetParameter_r(this.echogramSurfaceCount.Name, stg.GetLongValue(this.echogramSurfaceCount.Name, 500), out result);
                this.SetParameter_r(this.echogramBottomCount.Name, stg.GetLongValue(this.echogramBottomCount.Name, 150), out result);
                // The TVG type falls back to the EKText Sv string, which SendEchogramDatagram maps
                // to type 0.
                this.SetParameter_r(this.echogramTVG.Name, stg.GetStrValue(this.echogramTVG.Name, EKText.SvString), out result);
                this.SetParameter_r(this.echoTraceMinEchoLength.Name, stg.GetDoubleValue(this.echoTraceMinEchoLength.Name, EKDefaults.MinEchoLengthDefault), out result);
                this.SetParameter_r(this.echoTraceMaxEchoLength.Name, stg.GetDoubleValue(this.echoTraceMaxEchoLength.Name, EKDefaults.MaxEchoLengthDefault), out result);
                this.SetParameter_r(this.echoTraceMinTsValue.Name, stg.GetDoubleValue(this.echoTraceMinTsValue.Name, EKDefaults.MinTSValueDefault), out result);
                this.SetParameter_r(this.echoTraceMaxPhaseDev.Name, stg.GetDoubleValue(this.echoTraceMaxPhaseDev.Name, EKDefaults.MaxPhaseDevDefault), out result);
                this.SetParameter_r(this.echoTraceMaxGainComp.Name, stg.GetDoubleValue(this.echoTraceMaxGainComp.Name, EKDefaults.MaxGainCompDefault), out result);
                this.SetParameter_r(this.echoTraceMinSpacing.Name, stg.GetDoubleValue(this.echoTraceMinSpacing.Name, EKDefaults.MinSpacingDefault), out result);
                // The network settings are set directly, bypassing SetParameter_r, so loading them
                // opens no subscriptions. Their stored defaults are port 2020 and loopback.
                this.destPort.Set(stg.GetLongValue(this.destPort.Name, 0x7e4));
                this.destIPAddress.Set(stg.GetStrValue(this.destIPAddress.Name, IPAddress.Loopback.ToString()));
                // The current local address is the default, so a missing stored value keeps it.
                this.localIPAddress.Set(stg.GetStrValue(this.localIPAddress.Name, (string)this.localIPAddress));
                // The loaded network values are only stored here. The socket keeps its old
                // endpoint until Start or a reinitializeCommunication write calls
                // InitializeCommunication.
                this.communicationMode.Set(stg.GetLongValue(this.communicationMode.Name, 1));
            }
            catch (Exception ex)
            {
                // One try covers every read, so an exception leaves all later parameters at their
                // current values and is logged only when debug is on.
                if ((int)this.debug != 0)
                {
                    MsgLog.LogDebugMessage(ex.ToString());
                }
            }
        }

        /// <summary>
        /// Writes the same names that LoadState reads. The licence flag, the debug level and the
        /// re-initialise trigger are not stored, so they start from their constructor values in
        /// each session.
        /// </summary>
        public void SaveState(object punkStateContext, bool partialSave, object clientsEnum)
        {
            try
            {
                ParamStg stg = new ParamStg(punkStateContext);
                stg.SetBoolValue(this.saveDepthDatagram.Name, (bool)this.saveDepthDatagram);
                stg.SetBoolValue(this.saveEchogramDatagram.Name, (bool)this.saveEchogramDatagram);
                stg.SetBoolValue(this.saveEchoTraceDatagram.Name, (bool)this.saveEchoTraceDatagram);
                stg.SetBoolValue(this.saveMotionSensorDatagram.Name, (bool)this.saveMotionSensorDatagram);
                stg.SetBoolValue(this.saveNavigationDatagram.Name, (bool)this.saveNavigationDatagram);
                stg.SetBoolValue(this.saveParameterDatagram.Name, (bool)this.saveParameterDatagram);
                stg.SetBoolValue(this.saveSampleDataAngleDatagram.Name, (bool)this.saveSampleDataAngleDatagram);
                stg.SetBoolValue(this.saveSampleDataPowerDatagram.Name, (bool)this.saveSampleDataPowerDatagram);
                stg.SetBoolValue(this.saveSampleDataComplexDatagram.Name, (bool)this.saveSampleDataComplexDatagram);
                stg.SetBoolValue(this.saveSampleDataSvDatagram.Name, (bool)this.saveSampleDataSvDatagram);
                stg.SetBoolValue(this.saveSampleDataSpDatagram.Name, (bool)this.saveSampleDataSpDatagram);
                stg.SetBoolValue(this.saveVesselLogDatagram.Name, (bool)this.saveVesselLogDatagram);
                stg.SetBoolValue(this.enableEK500EthernetOutput.Name, (bool)this.enableEK500EthernetOutput);
                stg.SetLongValue(this.rangeSurface.Name, (int)this.rangeSurface);
                stg.SetLongValue(this.rangeSurfaceStart.Name, (int)this.rangeSurfaceStart);
                stg.SetLongValue(this.rangeBottom.Name, (int)this.rangeBottom);
                stg.SetLongValue(this.rangeBottomStart.Name, (int)this.rangeBottomStart);
                stg.SetLongValue(this.echogramSurfaceCount.Name, (int)this.echogramSurfaceCount);
                stg.SetLongValue(this.echogramBottomCount.Name, (int)this.echogramBottomCount);
                stg.SetStrValue(this.echogramTVG.Name, (string)this.echogramTVG);
                stg.SetDoubleValue(this.echoTraceMinEchoLength.Name, (double)this.echoTraceMinEchoLength);
                stg.SetDoubleValue(this.echoTraceMaxEchoLength.Name, (double)this.echoTraceMaxEchoLength);
                stg.SetDoubleValue(this.echoTraceMinTsValue.Name, (double)this.echoTraceMinTsValue);
                stg.SetDoubleValue(this.echoTraceMaxPhaseDev.Name, (double)this.echoTraceMaxPhaseDev);
                stg.SetDoubleValue(this.echoTraceMaxGainComp.Name, (double)this.echoTraceMaxGainComp);
                stg.SetDoubleValue(this.echoTraceMinSpacing.Name, (double)this.echoTraceMinSpacing);
                stg.SetLongValue(this.destPort.Name, (int)this.destPort);
                stg.SetStrValue(this.destIPAddress.Name, (string)this.destIPAddress);
                stg.SetStrValue(this.localIPAddress.Name, (string)this.localIPAddress);
                stg.SetLongValue(this.communicationMode.Name, (int)this.communicationMode);
            }
            catch (Exception exception)
            {
                if ((int)this.debug != 0)
                {
                    MsgLog.LogDebugMessage(exception.ToString());
                }
            }
        }

        /// <summary>
        /// Only the prefix is replaced. Existing subscriptions stay as they are, and later open and
        /// close calls build their paths from the new prefix.
        /// </summary>
        public void NotifyActiveSourceChanged(string bstrServerApplication)
        {
            this.serverApplicationPrefix = bstrServerApplication;
        }

        /// <summary>
        /// Attribute notifications are accepted and ignored.
        /// </summary>
        public void NotifyAttributeChanged(int lCookie, string bstrAttribName, object vAttribValue, object pIUnkParam)
        {
        }

        /// <summary>
        /// Scalar cookies are checked first and each returns at once. Anything left is compared
        /// with every cookie of every channel. flag records whether any branch matched, and is used
        /// only for the "Cookie not found" debug message.
        /// </summary>
        public void NotifyValueChanged(int lCookie, object vPar, ulong dwlTime, object pIUnkParam)
        {
            try
            {
                bool flag = false;
                if (lCookie == this.channelsCookie)
                {
                    flag = true;
                    // The value must be an array. Elements that are not strings become null
                    // channel ids through 'as', and subscription paths are built from them as they
                    // are.
                    Array array = (Array)vPar;
                    // The channel list is rebuilt from the new channel IDs. Cookies held by the
                    // previous Channel objects are dropped with them, and are not closed here.
                    this.channelList.Clear();
                    for (int i = 0; i < array.Length; i++)
                    {
                        string id = array.GetValue(i) as string;
                        Channel item = new Channel(id);
                        this.channelList.Add(item);
                    }
                    // Opening the storage subscription here makes its callback run
                    // CheckOpenCloseSubscriptions once the channels are known.
                    this.OpenSounderStorageSubscription();
                    return;
                }
                // The vessel distance arrives as a double, and the cast throws for any other boxed
                // type. The outer catch then swallows that exception.
                if (lCookie == this.distanceCookie)
                {
                    flag = true;
                    if (dwlTime > 0L)
                    {
                        // A zero time suppresses the vessel log datagram.
                        this.SendVesselLogDatagram(dwlTime, (double)vPar);
                    }
                    return;
                }
                if (lCookie == this.heaveCookie)
                {
                    flag = true;
                    this.heave = (double)vPar;
                    return;
                }
                if (lCookie == this.rollCookie)
                {
                    flag = true;
                    this.roll = (double)vPar;
                    return;
                }
                if (lCookie == this.pitchCookie)
                {
                    flag = true;
                    this.pitch = (double)vPar;
                    if (dwlTime > 0L)
                    {
                        // Motion is sent on each pitch update, using the latest stored heave and
                        // roll. A zero time suppresses the send.
                        this.SendMotionSensorDatagram(dwlTime, this.heave, this.roll, this.pitch);
                    }
                    return;
                }
                if (lCookie == this.latitudeCookie)
                {
                    flag = true;
                    this.latitude = (double)vPar;
                    return;
                }
                if (lCookie == this.longitudeCookie)
                {
                    flag = true;
                    this.longitude = (double)vPar;
                    if (dwlTime > 0L)
                    {
                        // Navigation is sent on each longitude update, using the latest stored
                        // latitude. The latitude must therefore arrive before the longitude of the
                        // same fix.
                        this.SendNavigationDatagram(dwlTime, this.latitude, this.longitude);
                    }
                    return;
                }
                // Unlike the other scalar values, the velocity datagram is sent even when the time
                // is 0. Sample interval updates held back earlier while the velocity was 0 are not
                // resent here.
                if (lCookie == this.soundVelocityCookie)
                {
                    flag = true;
                    this.soundVelocity = (double)vPar;
                    this.SendParameterSoundVelocityDatagram(dwlTime, "PE", this.soundVelocity);
                    return;
                }
                if (lCookie == this.saveSounderStorageCookie)
                {
                    flag = true;
                    this.CheckOpenCloseSubscriptions();
                    return;
                }
                foreach (Channel channel in this.channelList)
                {
                    // The list position gives the channel index used in the datagram text. The
                    // datagram shows it 1-based.
                    int channelIndex = this.channelList.IndexOf(channel);
                    // Each branch stores the new value on the channel before sending, because
                    // SendParameterTransceiverDatagram formats the channel's stored fields rather
                    // than the incoming value.
                    if (lCookie == channel.absorptionCoefficientCookie)
                    {
                        flag = true;
                        channel.absorptionCoefficient = (double)vPar;
                        // Absorption, bandwidth, power and pulse length are only reported when
                        // they are positive. Zero or negative updates are stored but not sent.
                        if (channel.absorptionCoefficient > 0.0)
                        {
                            this.SendParameterTransceiverDatagram(dwlTime, channelIndex, "PE", EK500AbsorptionCoefficient);
                        }
                        continue;
                    }
                    if (lCookie == channel.angleOffsetAlongshipCookie)
                    {
                        flag = true;
                        channel.angleOffsetAlongship = (double)vPar;
                        this.SendParameterTransceiverDatagram(dwlTime, channelIndex, "PE", EK500AlongshipOffset);
                        continue;
                    }
                    if (lCookie == channel.angleOffsetAthwartshipCookie)
                    {
                        flag = true;
                        channel.angleOffsetAthwartship = (double)vPar;
                        this.SendParameterTransceiverDatagram(dwlTime, channelIndex, "PE", EK500AthwartshipOffset);
                        continue;
                    }
                    if (lCookie == channel.angleSensitivityAlongshipCookie)
                    {
                        flag = true;
                        channel.angleSensitivityAlongship = (double)vPar;
                        this.SendParameterTransceiverDatagram(dwlTime, channelIndex, "PE", EK500AngleSensitivityAlong);
                        continue;
                    }
                    if (lCookie == channel.angleSensitivityAthwartshipCookie)
                    {
                        flag = true;
                        channel.angleSensitivityAthwartship = (double)vPar;
                        this.SendParameterTransceiverDatagram(dwlTime, channelIndex, "PE", EK500AngleSensitivtyAthwart);
                        continue;
                    }
                    if (lCookie == channel.bandWidthCookie)
                    {
                        flag = true;
                        channel.bandWidth = (double)vPar;
                        if (channel.bandWidth > 0.0)
                        {
                            this.SendParameterTransceiverDatagram(dwlTime, channelIndex, "PE", EK500BandWidth);
                        }
                        continue;
                    }
                    if (lCookie == channel.beamWidthAlongshipCookie)
                    {
                        flag = true;
                        channel.beamWidthAlongship = (double)vPar;
                        this.SendParameterTransceiverDatagram(dwlTime, channelIndex, "PE", EK500BeamWidthAlong);
                        continue;
                    }
                    if (lCookie == channel.beamWidthAthwartshipCookie)
                    {
                        flag = true;
                        channel.beamWidthAthwartship = (double)vPar;
                        this.SendParameterTransceiverDatagram(dwlTime, channelIndex, "PE", EK500BeamWidthAthwart);
                        continue;
                    }
                    if (lCookie == channel.equivalentBeamAngleCookie)
                    {
                        flag = true;
                        channel.equivalentBeamAngle = (double)vPar;
                        this.SendParameterTransceiverDatagram(dwlTime, channelIndex, "PE", EK500TwoWayBeamAngle);
                        continue;
                    }
                    if (lCookie == channel.frequencyCookie)
                    {
                        flag = true;
                        channel.frequency = (double)vPar;
                        this.SendParameterTransceiverDatagram(dwlTime, channelIndex, "PE", EK500Frequency);
                        continue;
                    }
                    if (lCookie == channel.gainCookie)
                    {
                        flag = true;
                        channel.gain = (double)vPar;
                        this.SendParameterTransceiverDatagram(dwlTime, channelIndex, "PE", EK500TSTransducerGain);
                        continue;
                    }
                    if (lCookie == channel.modeCookie)
                    {
                        flag = true;
                        // Convert.ToInt16 accepts any convertible boxed type. A value outside the
                        // short range throws and is swallowed by the outer catch, and the channel
                        // keeps its previous mode index.
                        channel.modeIndex = Convert.ToInt16(vPar);
                        // An out-of-range mode index falls back to 0, so the mode name lookup can
                        // never index outside the array.
                        if ((channel.modeIndex < 0) || (channel.modeIndex >= channel.mode.Length))
                        {
                            channel.modeIndex = 0;
                        }
                        this.SendParameterTransceiverDatagram(dwlTime, channelIndex, "PE", EK500ChannelMode);
                        continue;
                    }
                    if (lCookie == channel.powerCookie)
                    {
                        flag = true;
                        channel.power = (double)vPar;
                        if (channel.power > 0.0)
                        {
                            this.SendParameterTransceiverDatagram(dwlTime, channelIndex, "PE", EK500MaxPower);
                        }
                        continue;
                    }
                    if (lCookie == channel.pulseDurationCookie)
                    {
                        flag = true;
                        channel.pulseDuration = (double)vPar;
                        if (channel.pulseDuration > 0.0)
                        {
                            this.SendParameterTransceiverDatagram(dwlTime, channelIndex, "PE", EK500PulseLength);
                        }
                        continue;
                    }
                    if (lCookie == channel.saCorrectionCookie)
                    {
                        flag = true;
                        channel.saCorrection = (double)vPar;
                        this.SendParameterTransceiverDatagram(dwlTime, channelIndex, "PE", EK500SvTransducerGain);
                        continue;
                    }
                    if (lCookie == channel.sampleIntervalCookie)
                    {
                        flag = true;
                        channel.sampleInterval = (double)vPar;
                        // The sample interval is reported as a distance, which needs a sound
                        // velocity. No datagram is sent until the velocity is positive.
                        if ((channel.sampleInterval > 0.0) && (this.soundVelocity > 0.0))
                        {
                            this.SendParameterTransceiverDatagram(dwlTime, channelIndex, "PE", EK500SampleInterval);
                        }
                        continue;
                    }
                    if (lCookie == channel.transducerNameCookie)
                    {
                        flag = true;
                        // A null transducer name is stored as null, and the datagram then ends
                        // right after the '=' sign.
                        channel.transducerName = (string)vPar;
                        this.SendParameterTransceiverDatagram(dwlTime, channelIndex, "PE", EK500TransducerType);
                    }
                }
                // The loop does not stop at a match, so one notification is compared against every
                // channel before this check runs.
                if (!flag && ((int)this.debug != 0))
                {
                    MsgLog.LogDebugMessage("EthernetOutput.NotifyValueChanged: Cookie not found:" + lCookie);
                }
            }
            catch (Exception exception)
            {
                if ((int)this.debug != 0)
                {
                    MsgLog.LogDebugMessage(exception.ToString());
                }
            }
        }

        /// <summary>
        /// Replay and live operation start the same way. Everything that follows comes from the
        /// channel list callback that this request triggers.
        /// </summary>
        public void StartOperation(bool bReplay, string bstrFiles)
        {
            this.GetChannels();
            if ((int)this.debug != 0)
            {
                MsgLog.LogDebugMessage("EthernetOutput.StartOperation");
            }
        }

        /// <summary>
        /// Subscriptions and the output file end here. channelList, the socket and the listener
        /// thread are kept, so a later StartOperation rebuilds the channels over the same socket.
        /// </summary>
        public void TerminateOperation()
        {
            if ((int)this.debug != 0)
            {
                MsgLog.LogDebugMessage("EthernetOutput.TerminateOperation");
            }
            this.Close();
        }

        /// <summary>
        /// Matches the buffer to one of each channel's data cookies. Every branch reads the 8-byte
        /// FILETIME at the front and passes the rest to a Send method. A buffer too short for a
        /// branch's reads throws, and the outer catch drops that datagram.
        /// </summary>
        public void NotifyDataChanged(int lCookie, int nBufLength, byte[] pBuf)
        {
            try
            {
                ulong pingTime;
                foreach (Channel channel in this.channelList)
                {
                    // IndexOf scans the list, so the channel number is found again for every
                    // channel on every buffer. It is still the 0-based position, so 1 is added for
                    // the datagram.
                    int nChannelNumber = this.channelList.IndexOf(channel);
                    if (lCookie == channel.bottomDetectionCookie)
                    {
                        pingTime = 0L;
                        unsafe
                        {
                            fixed (byte* bufferStart = pBuf)
                            {
                                // Every data buffer starts with an 8-byte FILETIME ping time. The
                                // bottom detection payload then holds the depth at offset 8 and
                                // the reflectivity at offset 16, so it needs at least 24 bytes.
                                pingTime = (ulong)(*((long*)bufferStart));
                                channel.bottomDepth = *((double*)(bufferStart + 8));
                                channel.bottomReflectivity = *((double*)(bufferStart + 0x10));
                            }
                        }
                        // The datagram channel number is 1-based, while the list index is 0-based.
                        this.SendDepthDatagram(nChannelNumber + 1, pingTime, channel.bottomDepth, channel.bottomReflectivity);
                        continue;
                    }
                    if (lCookie == channel.echogramSurfaceCookie)
                    {
                        // The surface echogram is copied into a fixed 1500-byte array. The payload
                        // after the 8-byte time must fit in it.
                        channel.surfaceEchogramSize = pBuf.Length - 8;
                        unsafe
                        {
                            fixed (byte* bufferStart = pBuf)
                            {
                                channel.echogramPingTime = (ulong)(*((long*)bufferStart));
                            }
                        }
                        // Array.Copy throws when the payload is larger than 1500 bytes. The catch
                        // then skips the send, and surfaceEchogramSize keeps the oversized value
                        // until the next buffer replaces it.
                        Array.Copy(pBuf, 8, channel.surfaceEchogram, 0, channel.surfaceEchogramSize);
                        // Only the surface echogram triggers a send. The bottom part and the
                        // bottom depth are the latest values stored from their own callbacks,
                        // which can belong to an earlier ping.
                        this.SendEchogramDatagram(nChannelNumber + 1, channel.echogramPingTime, (string)this.echogramTVG, channel.bottomDepth, (int)this.rangeSurface, (int)this.rangeSurfaceStart, channel.surfaceEchogram, channel.surfaceEchogramSize, (int)this.rangeBottom, (int)this.rangeBottomStart, channel.bottomEchogram, channel.bottomEchogramSize);
                        continue;
                    }
                    if (lCookie == channel.echogramBottomCookie)
                    {
                        // A bottom payload over 1500 bytes throws in the copy below in the same
                        // way. bottomEchogramSize then holds a size that was never copied, and the
                        // next surface send uses it.
                        channel.bottomEchogramSize = pBuf.Length - 8;
                        unsafe
                        {
                            fixed (byte* bufferStart = pBuf)
                            {
                                // The bottom buffer also writes echogramPingTime, but the surface
                                // branch sets it again before sending, so the echogram datagram
                                // carries the surface buffer's time.
                                channel.echogramPingTime = (ulong)(*((long*)bufferStart));
                            }
                        }
                        // The bottom echogram is only stored here. It goes out with the next
                        // surface echogram.
                        Array.Copy(pBuf, 8, channel.bottomEchogram, 0, channel.bottomEchogramSize);
                        continue;
                    }
                    if (lCookie == channel.echoTraceCookie)
                    {
                        pingTime = 0L;
                        // The whole payload after the time is copied as it arrives.
                        // SendEchoTraceDatagram adds the channel and time header before it.
                        int bstrTableLength = pBuf.Length - 8;
                        unsafe
                        {
                            fixed (byte* bufferStart = pBuf)
                            {
                                pingTime = (ulong)(*((long*)bufferStart));
                            }
                        }
                        byte[] traceBuffer = new byte[bstrTableLength];
                        Array.Copy(pBuf, 8, traceBuffer, 0, bstrTableLength);
                        this.SendEchoTraceDatagram(nChannelNumber + 1, pingTime, traceBuffer);
                        continue;
                    }
                    if (lCookie == channel.sampleDataAngleCookie)
                    {
                        pingTime = 0L;
                        if (pBuf.Length >= 8)
                        {
                            int dataLength = pBuf.Length - 8;
                            unsafe
                            {
                                fixed (byte* bufferStart = pBuf)
                                {
                                    pingTime = (ulong)(*((long*)bufferStart));
                                }
                            }
                            byte[] sampleData = new byte[dataLength];
                            for (int i = 0; i < dataLength; i++)
                            {
                                // Each angle byte is signed and is re-encoded one byte at a time,
                                // so the output length equals the input length.
                                sbyte angle = (sbyte)pBuf[i + 8];
                                sampleData[i] = (byte)Convert2EK500Angle(angle);
                            }
                            this.SendSampleDatagram(nChannelNumber + 1, pingTime, sampleData, "B");
                        }
                        else if ((int)this.debug != 0)
                        {
                            MsgLog.LogDebugMessage("EthernetOutput::NotifyDataChanged: No sample angle data in " + channel.id);
                        }
                        continue;
                    }
                    if (lCookie == channel.sampleDataPowerCookie)
                    {
                        pingTime = 0L;
                        if (pBuf.Length >= 8)
                        {
                            int dataLength = pBuf.Length - 8;
                            unsafe
                            {
                                fixed (byte* bufferStart = pBuf)
                                {
                                    pingTime = (ulong)(*((long*)bufferStart));
                                }
                            }
                            byte[] sampleBytes = new byte[dataLength];
                            // Power samples are passed through byte for byte, with no conversion
                            // like the one done for angles.
                            Array.Copy(pBuf, 8, sampleBytes, 0, dataLength);
                            this.SendSampleDatagram(nChannelNumber + 1, pingTime, sampleBytes, "W");
                        }
                        else if ((int)this.debug != 0)
                        {
                            MsgLog.LogDebugMessage("EthernetOutput::NotifyDataChanged: No sample power data in " + channel.id);
                        }
                        continue;
                    }
                    if (lCookie == channel.sampleDataComplexCookie)
                    {
                        pingTime = 0L;
                        if (pBuf.Length >= 8)
                        {
                            // Complex data begins at byte 20, so the 12 bytes that follow the
                            // 8-byte time are not sent. This branch checks for at least 8 bytes.
                            int srcOffset = 0x14;
                            int dataLength = pBuf.Length - srcOffset;
                            unsafe
                            {
                                fixed (byte* bufferStart = pBuf)
                                {
                                    pingTime = (ulong)(*((long*)bufferStart));
                                }
                            }
                            byte[] sampleBytes = new byte[dataLength];
                            Array.Copy(pBuf, srcOffset, sampleBytes, 0, dataLength);
                            this.SendSampleDatagram(nChannelNumber + 1, pingTime, sampleBytes, "X");
                        }
                        else if ((int)this.debug != 0)
                        {
                            MsgLog.LogDebugMessage("EthernetOutput::NotifyDataChanged: No sample complex data in " + channel.id);
                        }
                        continue;
                    }
                    if (lCookie == channel.sampleDataSvCookie)
                    {
                        pingTime = 0L;
                        // Sv and Sp payloads are also passed through unchanged. Only the
                        // one-letter type given to SendSampleDatagram tells them apart: "V" for Sv
                        // and "P" for Sp.
                        int dataLength = pBuf.Length - 8;
                        unsafe
                        {
                            fixed (byte* bufferStart = pBuf)
                            {
                                pingTime = (ulong)(*((long*)bufferStart));
                            }
                        }
                        byte[] sampleBytes = new byte[dataLength];
                        Array.Copy(pBuf, 8, sampleBytes, 0, dataLength);
                        this.SendSampleDatagram(nChannelNumber + 1, pingTime, sampleBytes, "V");
                    }
                    else if (lCookie == channel.sampleDataSpCookie)
                    {
                        pingTime = 0L;
                        int dataLength = pBuf.Length - 8;
                        unsafe
                        {
                            fixed (byte* bufferStart = pBuf)
                            {
                                pingTime = (ulong)(*((long*)bufferStart));
                            }
                        }
                        byte[] sampleBytes = new byte[dataLength];
                        Array.Copy(pBuf, 8, sampleBytes, 0, dataLength);
                        this.SendSampleDatagram(nChannelNumber + 1, pingTime, sampleBytes, "P");
                    }
                }
            }
            catch (Exception exception)
            {
                if ((int)this.debug != 0)
                {
                    MsgLog.LogDebugMessage(exception.ToString());
                }
            }
        }

        /// <summary>
        /// The result code from the provider is dropped. A name the provider does not know returns
        /// whatever GetParameter_r put in parameterValue.
        /// </summary>
        public object GetParameter(string name)
        {
            int result = 0;
            object parameterValue;
            this.GetParameter_r(name, out parameterValue, out result);
            return parameterValue;
        }

        /// <summary>
        /// Goes through SetParameter_r, so external sets trigger the same subscription changes, and
        /// the same refusal for the licence flag, as provider calls do.
        /// </summary>
        public void SetParameter(string name, object val)
        {
            int result = 0;
            this.SetParameter_r(name, val, out result);
        }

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

        /// <summary>
        /// Other components subscribe to this object's parameters through paramProv. Their
        /// callbacks are handled entirely by the provider.
        /// </summary>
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
            // Writes straight through the provider. None of the subscription updates in
            // SetParameter_r run for values set this way, and the licence-flag check there is not
            // made.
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
        /// result is preset to 0 and then overwritten by the provider's code. A refused write to
        /// the licence flag returns -4. Exceptions are caught below and logged only with debug on,
        /// with result left at whatever value it had reached.
        /// </summary>
        public void SetParameter_r(string parameterName, object parameterValue, out int result)
        {
            int rangeSurface;
            int rangeSurfaceStart;
            int rangeBottom;
            int rangeBottomStart;
            int echogramSurfaceCount;
            int echogramBottomCount;
            string echogramTVG;
            double echoTraceMinEchoLength;
            double echoTraceMaxEchoLength;
            double echoTraceMinTsValue;
            double echoTraceMaxPhaseDev;
            double echoTraceMaxGainComp;
            double echoTraceMinSpacing;
            bool saveDepthDatagram;
            bool saveEchogramDatagram;
            bool saveEchoTraceDatagram;
            bool saveNavigationDatagram;
            bool saveMotionSensorDatagram;
            bool saveParameterDatagram;
            bool saveSampleDataAngleDatagram;
            bool saveSampleDataPowerDatagram;
            bool saveSampleDataComplexDatagram;
            bool saveSampleDataSvDatagram;
            bool saveSampleDataSpDatagram;
            bool saveVesselLogDatagram;
            result = 0;
            try
            {
                // The current values are copied before the set, so the branches below can tell
                // whether the call actually changed anything.
                rangeSurface = (int)this.rangeSurface;
                rangeSurfaceStart = (int)this.rangeSurfaceStart;
                rangeBottom = (int)this.rangeBottom;
                rangeBottomStart = (int)this.rangeBottomStart;
                echogramSurfaceCount = (int)this.echogramSurfaceCount;
                echogramBottomCount = (int)this.echogramBottomCount;
                echogramTVG = (string)this.echogramTVG;
                echoTraceMinEchoLength = (double)this.echoTraceMinEchoLength;
                echoTraceMaxEchoLength = (double)this.echoTraceMaxEchoLength;
                echoTraceMinTsValue = (double)this.echoTraceMinTsValue;
                echoTraceMaxPhaseDev = (double)this.echoTraceMaxPhaseDev;
                echoTraceMaxGainComp = (double)this.echoTraceMaxGainComp;
                echoTraceMinSpacing = (double)this.echoTraceMinSpacing;
                saveDepthDatagram = (bool)this.saveDepthDatagram;
                saveEchogramDatagram = (bool)this.saveEchogramDatagram;
                saveEchoTraceDatagram = (bool)this.saveEchoTraceDatagram;
                saveNavigationDatagram = (bool)this.saveNavigationDatagram;
                saveMotionSensorDatagram = (bool)this.saveMotionSensorDatagram;
                saveParameterDatagram = (bool)this.saveParameterDatagram;
                saveSampleDataAngleDatagram = (bool)this.saveSampleDataAngleDatagram;
                saveSampleDataPowerDatagram = (bool)this.saveSampleDataPowerDatagram;
                saveSampleDataComplexDatagram = (bool)this.saveSampleDataComplexDatagram;
                saveSampleDataSvDatagram = (bool)this.saveSampleDataSvDatagram;
                saveSampleDataSpDatagram = (bool)this.saveSampleDataSpDatagram;
                saveVesselLogDatagram = (bool)this.saveVesselLogDatagram;
                // The licence flag cannot be set from outside, and result -4 reports the refusal.
                // Only VerifyOptionState changes it.
                if (parameterName == this.allowEOutput.Name)
                {
                    result = -4;
                }
                else
                {
                    // If the provider refuses or ignores the value, the before and after values
                    // match and the change-gated branches below do nothing. The enable,
                    // re-initialise and threshold-datagram branches run whether or not the value
                    // changed.
                    this.paramProv.SetParameter_r(parameterName, parameterValue, out result);
                    if (this.rangeSurface.IsEqualName(parameterName) || this.rangeSurfaceStart.IsEqualName(parameterName) || this.rangeBottom.IsEqualName(parameterName) || this.rangeBottomStart.IsEqualName(parameterName))
                    {
                        // A change to the surface range affects every subscription that carries
                        // the surface range, not only the echogram.
                        if ((this.rangeSurface != rangeSurface) || (this.rangeSurfaceStart != rangeSurfaceStart))
                        {
                            if ((bool)this.saveEchogramDatagram)
                            {
                                this.ChangeEchogramSubscriptions();
                            }
                            if ((bool)this.saveEchoTraceDatagram)
                            {
                                this.ChangeEchoTraceSubscriptions();
                            }
                            if ((bool)this.saveSampleDataAngleDatagram)
                            {
                                this.ChangeSampleDataAngleSubscriptions();
                            }
                            if ((bool)this.saveSampleDataPowerDatagram)
                            {
                                this.ChangeSampleDataPowerSubscriptions();
                            }
                            if ((bool)this.saveSampleDataComplexDatagram)
                            {
                                this.ChangeSampleDataComplexSubscriptions();
                            }
                            if ((bool)this.saveSampleDataSvDatagram)
                            {
                                this.ChangeSampleDataSvSubscriptions();
                            }
                            if ((bool)this.saveSampleDataSpDatagram)
                            {
                                this.ChangeSampleDataSpSubscriptions();
                            }
                        }
                        else if (((this.rangeBottom != rangeBottom) || (this.rangeBottomStart != rangeBottomStart)) && ((bool)this.saveEchogramDatagram))
                        {
                            this.ChangeEchogramSubscriptions();
                        }
                    }
                    else if (this.echogramSurfaceCount.IsEqualName(parameterName) || this.echogramBottomCount.IsEqualName(parameterName) || this.echogramTVG.IsEqualName(parameterName))
                    {
                        if (((this.echogramSurfaceCount != echogramSurfaceCount) || (this.echogramBottomCount != echogramBottomCount)) || (this.echogramTVG != echogramTVG))
                        {
                            if ((bool)this.saveEchogramDatagram)
                            {
                                this.ChangeEchogramSubscriptions();
                            }
                        }
                    }
                    else if (this.echoTraceMinEchoLength.IsEqualName(parameterName) || this.echoTraceMaxEchoLength.IsEqualName(parameterName) || this.echoTraceMinTsValue.IsEqualName(parameterName) || this.echoTraceMaxPhaseDev.IsEqualName(parameterName) || this.echoTraceMaxGainComp.IsEqualName(parameterName) || this.echoTraceMinSpacing.IsEqualName(parameterName))
                    {
                        if (((double)this.echoTraceMinEchoLength != echoTraceMinEchoLength) || ((double)this.echoTraceMaxEchoLength != echoTraceMaxEchoLength) || ((double)this.echoTraceMinTsValue != echoTraceMinTsValue) || ((double)this.echoTraceMaxPhaseDev != echoTraceMaxPhaseDev) || ((double)this.echoTraceMaxGainComp != echoTraceMaxGainComp) || ((double)this.echoTraceMinSpacing != echoTraceMinSpacing))
                        {
                            if ((bool)this.saveEchoTraceDatagram)
                            {
                                this.ChangeEchoTraceSubscriptions();
                            }
                        }
                        // One local-clock timestamp in FILETIME form is shared by every channel's
                        // datagram in this update.
                        DateTime now = DateTime.Now;
                        ulong dwlTime = (ulong)now.ToFileTime();
                        // One parameter datagram goes out per channel. Min. Spacing has no branch
                        // here, so a change to it only re-subscribes.
                        for (int i = 0; i < this.channelList.Count; i++)
                        {
                            if (this.echoTraceMinTsValue.IsEqualName(parameterName))
                            {
                                this.SendParameterTSDetectionDatagram(dwlTime, i, "PE", EK500TSDetectionMinValue);
                            }
                            else if (this.echoTraceMinEchoLength.IsEqualName(parameterName))
                            {
                                this.SendParameterTSDetectionDatagram(dwlTime, i, "PE", EK500TSDetectionMinEchoLength);
                            }
                            else if (this.echoTraceMaxEchoLength.IsEqualName(parameterName))
                            {
                                this.SendParameterTSDetectionDatagram(dwlTime, i, "PE", EK500TSDetectionMaxEchoLength);
                            }
                            else if (this.echoTraceMaxGainComp.IsEqualName(parameterName))
                            {
                                this.SendParameterTSDetectionDatagram(dwlTime, i, "PE", EK500TSDetectionMaxGainComp);
                            }
                            else if (this.echoTraceMaxPhaseDev.IsEqualName(parameterName))
                            {
                                this.SendParameterTSDetectionDatagram(dwlTime, i, "PE", EK500TSDetectionMaxPhaseDev);
                            }
                        }
                    }
                    else if (this.saveDepthDatagram.IsEqualName(parameterName))
                    {
                        // Changing the depth flag reissues or closes bottom detection for all
                        // channels together. When the echogram flag is still on, bottom detection
                        // is reissued rather than closed.
                        if (this.saveDepthDatagram != saveDepthDatagram)
                        {
                            // Bottom detection feeds both the depth and the echogram datagrams. It
                            // stays open while either one is enabled.
                            if ((bool)this.saveDepthDatagram || ((bool)this.saveEchogramDatagram))
                            {
                                this.ChangeBottomDetectionSubscriptions();
                            }
                            else
                            {
                                this.CloseBottomDetectionSubscriptions();
                            }
                        }
                    }
                    else if (this.saveEchogramDatagram.IsEqualName(parameterName))
                    {
                        if (this.saveEchogramDatagram != saveEchogramDatagram)
                        {
                            if ((bool)this.saveEchogramDatagram)
                            {
                                this.ChangeEchogramSubscriptions();
                                // The echogram needs bottom depth, so enabling it also opens
                                // bottom detection.
                                this.ChangeBottomDetectionSubscriptions();
                            }
                            else
                            {
                                this.CloseEchogramSubscriptions();
                                // Bottom detection is closed only if depth output does not still
                                // need it.
                                if (!(bool)this.saveDepthDatagram)
                                {
                                    this.CloseBottomDetectionSubscriptions();
                                }
                            }
                        }
                    }
                    else if (this.saveEchoTraceDatagram.IsEqualName(parameterName))
                    {
                        if (this.saveEchoTraceDatagram != saveEchoTraceDatagram)
                        {
                            if ((bool)this.saveEchoTraceDatagram)
                            {
                                this.ChangeEchoTraceSubscriptions();
                            }
                            else
                            {
                                this.CloseEchoTraceSubscriptions();
                            }
                        }
                    }
                    else if (this.saveMotionSensorDatagram.IsEqualName(parameterName))
                    {
                        // Motion, navigation and vessel log subscriptions live on the parameter
                        // server, so they are opened and closed as a whole instead of per channel.
                        if (this.saveMotionSensorDatagram != saveMotionSensorDatagram)
                        {
                            if ((bool)this.saveMotionSensorDatagram)
                            {
                                this.OpenMotionSensorSubscriptions();
                            }
                            else
                            {
                                this.CloseMotionSensorSubscriptions();
                            }
                        }
                    }
                    else if (this.saveNavigationDatagram.IsEqualName(parameterName))
                    {
                        if (this.saveNavigationDatagram != saveNavigationDatagram)
                        {
                            if ((bool)this.saveNavigationDatagram)
                            {
                                this.OpenNavigationSubscriptions();
                            }
                            else
                            {
                                this.CloseNavigationSubscriptions();
                            }
                        }
                    }
                    else if (this.saveParameterDatagram.IsEqualName(parameterName))
                    {
                        // The channel parameter flag opens or closes only the 17 per-channel
                        // subscriptions here. The sound velocity subscription opens only through
                        // OpenSubscriptions and closes only through CloseSubscriptions.
                        if (this.saveParameterDatagram != saveParameterDatagram)
                        {
                            if ((bool)this.saveParameterDatagram)
                            {
                                this.OpenChannelParameterSubscriptions();
                            }
                            else
                            {
                                this.CloseChannelParameterSubscriptions();
                            }
                        }
                    }
                    else if (this.saveSampleDataAngleDatagram.IsEqualName(parameterName))
                    {
                        if (this.saveSampleDataAngleDatagram != saveSampleDataAngleDatagram)
                        {
                            if ((bool)this.saveSampleDataAngleDatagram)
                            {
                                this.ChangeSampleDataAngleSubscriptions();
                            }
                            else
                            {
                                this.CloseSampleDataAngleSubscriptions();
                            }
                        }
                    }
                    else if (this.saveSampleDataPowerDatagram.IsEqualName(parameterName))
                    {
                        if (this.saveSampleDataPowerDatagram != saveSampleDataPowerDatagram)
                        {
                            if ((bool)this.saveSampleDataPowerDatagram)
                            {
                                this.ChangeSampleDataPowerSubscriptions();
                            }
                            else
                            {
                                this.CloseSampleDataPowerSubscriptions();
                            }
                        }
                    }
                    else if (this.saveSampleDataComplexDatagram.IsEqualName(parameterName))
                    {
                        if (this.saveSampleDataComplexDatagram != saveSampleDataComplexDatagram)
                        {
                            if ((bool)this.saveSampleDataComplexDatagram)
                            {
                                this.ChangeSampleDataComplexSubscriptions();
                            }
                            else
                            {
                                this.CloseSampleDataComplexSubscriptions();
                            }
                        }
                    }
                    else if (this.saveSampleDataSvDatagram.IsEqualName(parameterName))
                    {
                        if (this.saveSampleDataSvDatagram != saveSampleDataSvDatagram)
                        {
                            if ((bool)this.saveSampleDataSvDatagram)
                            {
                                this.ChangeSampleDataSvSubscriptions();
                            }
                            else
                            {
                                this.CloseSampleDataSvSubscriptions();
                            }
                        }
                    }
                    else if (this.saveSampleDataSpDatagram.IsEqualName(parameterName))
                    {
                        if (this.saveSampleDataSpDatagram != saveSampleDataSpDatagram)
                        {
                            if ((bool)this.saveSampleDataSpDatagram)
                            {
                                this.ChangeSampleDataSpSubscriptions();
                            }
                            else
                            {
                                this.CloseSampleDataSpSubscriptions();
                            }
                        }
                    }
                    else if (this.saveVesselLogDatagram.IsEqualName(parameterName))
                    {
                        if (this.saveVesselLogDatagram != saveVesselLogDatagram)
                        {
                            if ((bool)this.saveVesselLogDatagram)
                            {
                                this.OpenVesselDistanceSubscription();
                            }
                            else
                            {
                                this.CloseVesselDistanceSubscription();
                            }
                        }
                    }
                    else if (this.enableEK500EthernetOutput.IsEqualName(parameterName))
                    {
                        // Runs on every write, changed or not, so writing the current value again
                        // reissues or closes the subscriptions according to the present state.
                        this.CheckOpenCloseSubscriptions();
                    }
                    else if (this.reinitializeCommunication.IsEqualName(parameterName))
                    {
                        // The flag is reset at once, so it acts as a one-shot trigger. Each write
                        // re-creates the socket.
                        this.reinitializeCommunication.Set(0);
                        this.InitializeCommunication();
                    }
                }
            }
            catch (Exception exception)
            {
                if ((int)this.debug != 0)
                {
                    MsgLog.LogDebugMessage(exception.ToString());
                }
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
        /// Asks for the Channels parameter with this object as the callback. The channel array
        /// arrives later through NotifyValueChanged with channelsCookie.
        /// </summary>
        private void GetChannels()
        {
            int result = 0;
            try
            {
                if (this.parameterServer != null)
                {
                    // A non-zero cookie only triggers a debug note. GetParameter_r is still called
                    // and may replace the cookie.
                    if (((int)this.debug != 0) && (this.channelsCookie != 0))
                    {
                        MsgLog.LogDebugMessage("EthernetOutput trying to open already existing Channels subscription!");
                    }
                    // The path is prefix + "/" + the TransceiverMgr text + "/" + the Channels
                    // text, so it follows any source change made through
                    // NotifyActiveSourceChanged.
                    string paramPath = this.serverApplicationPrefix + "/" + EKText.TransceiverMgrString;
                    // The Channels value arrives through NotifyValueChanged with this cookie.
                    this.parameterServer.GetParameter_r(paramPath + "/" + EKText.ChannelsString, this, ref this.channelsCookie, ref result);
                }
                if ((int)this.debug != 0)
                {
                    MsgLog.LogDebugMessage("EthernetOutput asked Parameter server for Channels");
                }
            }
            catch (Exception exception)
            {
                if ((int)this.debug != 0)
                {
                    MsgLog.LogDebugMessage(exception.ToString());
                }
            }
        }

        /// <summary>
        /// Opens or reissues every subscription whose flag is set. Data subscriptions with a cookie
        /// already set are changed in place, while the parameter-server subscriptions are
        /// subscribed again and their cookies overwritten.
        /// </summary>
        private void OpenSubscriptions()
        {
            if ((bool)this.saveParameterDatagram)
            {
                this.OpenChannelParameterSubscriptions();
            }
            if ((bool)this.saveDepthDatagram)
            {
                this.ChangeBottomDetectionSubscriptions();
            }
            if ((bool)this.saveEchogramDatagram)
            {
                this.ChangeEchogramSubscriptions();
            }
            if ((bool)this.saveEchoTraceDatagram)
            {
                this.ChangeEchoTraceSubscriptions();
            }
            if ((bool)this.saveSampleDataAngleDatagram)
            {
                this.ChangeSampleDataAngleSubscriptions();
            }
            if ((bool)this.saveSampleDataPowerDatagram)
            {
                this.ChangeSampleDataPowerSubscriptions();
            }
            if ((bool)this.saveSampleDataComplexDatagram)
            {
                this.ChangeSampleDataComplexSubscriptions();
            }
            if ((bool)this.saveSampleDataSvDatagram)
            {
                this.ChangeSampleDataSvSubscriptions();
            }
            if ((bool)this.saveSampleDataSpDatagram)
            {
                this.ChangeSampleDataSpSubscriptions();
            }
            if ((bool)this.saveMotionSensorDatagram)
            {
                this.OpenMotionSensorSubscriptions();
            }
            if ((bool)this.saveNavigationDatagram)
            {
                this.OpenNavigationSubscriptions();
            }
            if ((bool)this.saveVesselLogDatagram)
            {
                this.OpenVesselDistanceSubscription();
            }
            // Sound velocity is opened with the parameter flag because it feeds a parameter
            // datagram, and it is used to convert the sample interval into metres.
            if ((bool)this.saveParameterDatagram)
            {
                this.OpenSoundVelocitySubscription();
            }
        }

        /// <summary>
        /// Subscribes 17 transceiver parameters for each channel under
        /// prefix/TransceiverMgr/&lt;channel id&gt;/. Each Subscribe_r writes the new cookie
        /// straight into the Channel field, and the result codes are not checked.
        /// </summary>
        private void OpenChannelParameterSubscriptions()
        {
            int result = 0;
            try
            {
                if (this.parameterServer != null)
                {
                    foreach (Channel channel in this.channelList)
                    {
                        string channelPath = this.serverApplicationPrefix + "/" + EKText.TransceiverMgrString + "/" + channel.id + "/";
                        this.parameterServer.Subscribe_r(channelPath + EKText.AbsorptionCoefficientString, this, out channel.absorptionCoefficientCookie, out result);
                        this.parameterServer.Subscribe_r(channelPath + EKText.AngleOffsetAlongshipString, this, out channel.angleOffsetAlongshipCookie, out result);
                        this.parameterServer.Subscribe_r(channelPath + EKText.AngleOffsetAthwartshipString, this, out channel.angleOffsetAthwartshipCookie, out result);
                        this.parameterServer.Subscribe_r(channelPath + EKText.AngleSensitivityAlongshipString, this, out channel.angleSensitivityAlongshipCookie, out result);
                        this.parameterServer.Subscribe_r(channelPath + EKText.AngleSensitivityAthwartshipString, this, out channel.angleSensitivityAthwartshipCookie, out result);
                        this.parameterServer.Subscribe_r(channelPath + EKText.BandWidthString, this, out channel.bandWidthCookie, out result);
                        this.parameterServer.Subscribe_r(channelPath + EKText.BeamWidthAlongshipString, this, out channel.beamWidthAlongshipCookie, out result);
                        this.parameterServer.Subscribe_r(channelPath + EKText.BeamWidthAthwartshipString, this, out channel.beamWidthAthwartshipCookie, out result);
                        this.parameterServer.Subscribe_r(channelPath + EKText.EquivalentBeamAngleString, this, out channel.equivalentBeamAngleCookie, out result);
                        this.parameterServer.Subscribe_r(channelPath + EKText.FrequencyString, this, out channel.frequencyCookie, out result);
                        this.parameterServer.Subscribe_r(channelPath + EKText.GainString, this, out channel.gainCookie, out result);
                        this.parameterServer.Subscribe_r(channelPath + EKText.ChannelModeString, this, out channel.modeCookie, out result);
                        this.parameterServer.Subscribe_r(channelPath + EKText.TransmitPowerString, this, out channel.powerCookie, out result);
                        this.parameterServer.Subscribe_r(channelPath + EKText.PulseLengthString, this, out channel.pulseDurationCookie, out result);
                        this.parameterServer.Subscribe_r(channelPath + EKText.SaCorrectionString, this, out channel.saCorrectionCookie, out result);
                        this.parameterServer.Subscribe_r(channelPath + EKText.SampleIntervalString, this, out channel.sampleIntervalCookie, out result);
                        this.parameterServer.Subscribe_r(channelPath + EKText.TransducerNameString, this, out channel.transducerNameCookie, out result);
                    }
                    if ((int)this.debug != 0)
                    {
                        MsgLog.LogDebugMessage("EthernetOutput started Channel Parameter Subscriptions");
                    }
                }
            }
            catch (Exception exception)
            {
                if ((int)this.debug != 0)
                {
                    MsgLog.LogDebugMessage(exception.ToString());
                }
            }
        }

        private void Close()
        {
            // The storage subscription is closed first, so its callback cannot reopen
            // subscriptions while the rest are being closed. The file is closed last.
            this.CloseSounderStorageSubscription();
            this.CloseSubscriptions();
            if (this.fsEK500 != null)
            {
                this.fsEK500.Close();
                this.fsEK500 = null;
            }
        }

        /// <summary>
        /// Closes each non-zero per-channel cookie with CloseSubscriptionNC_r on the same path it
        /// was opened with, then resets it to 0, so a second call finds nothing left to close.
        /// </summary>
        private void CloseChannelParameterSubscriptions()
        {
            try
            {
                if (this.parameterServer != null)
                {
                    foreach (Channel channel in this.channelList)
                    {
                        string channelPath = this.serverApplicationPrefix + "/" + EKText.TransceiverMgrString + "/" + channel.id + "/";
                        if (channel.modeCookie != 0)
                        {
                            int result;
                            this.parameterServer.CloseSubscriptionNC_r(channelPath + EKText.ChannelModeString, channel.modeCookie, out result);
                            channel.modeCookie = 0;
                        }
                        if (channel.powerCookie != 0)
                        {
                            int result;
                            this.parameterServer.CloseSubscriptionNC_r(channelPath + EKText.TransmitPowerString, channel.powerCookie, out result);
                            channel.powerCookie = 0;
                        }
                        if (channel.sampleIntervalCookie != 0)
                        {
                            int result;
                            this.parameterServer.CloseSubscriptionNC_r(channelPath + EKText.SampleIntervalString, channel.sampleIntervalCookie, out result);
                            channel.sampleIntervalCookie = 0;
                        }
                        if (channel.bandWidthCookie != 0)
                        {
                            int result;
                            this.parameterServer.CloseSubscriptionNC_r(channelPath + EKText.BandWidthString, channel.bandWidthCookie, out result);
                            channel.bandWidthCookie = 0;
                        }
                        if (channel.pulseDurationCookie != 0)
                        {
                            int result;
                            this.parameterServer.CloseSubscriptionNC_r(channelPath + EKText.PulseLengthString, channel.pulseDurationCookie, out result);
                            channel.pulseDurationCookie = 0;
                        }
                        if (channel.frequencyCookie != 0)
                        {
                            int result;
                            this.parameterServer.CloseSubscriptionNC_r(channelPath + EKText.FrequencyString, channel.frequencyCookie, out result);
                            channel.frequencyCookie = 0;
                        }
                        if (channel.absorptionCoefficientCookie != 0)
                        {
                            int result;
                            this.parameterServer.CloseSubscriptionNC_r(channelPath + EKText.AbsorptionCoefficientString, channel.absorptionCoefficientCookie, out result);
                            channel.absorptionCoefficientCookie = 0;
                        }
                        if (channel.angleSensitivityAlongshipCookie != 0)
                        {
                            int result;
                            this.parameterServer.CloseSubscriptionNC_r(channelPath + EKText.AngleSensitivityAlongshipString, channel.angleSensitivityAlongshipCookie, out result);
                            channel.angleSensitivityAlongshipCookie = 0;
                        }
                        if (channel.angleSensitivityAthwartshipCookie != 0)
                        {
                            int result;
                            this.parameterServer.CloseSubscriptionNC_r(channelPath + EKText.AngleSensitivityAthwartshipString, channel.angleSensitivityAthwartshipCookie, out result);
                            channel.angleSensitivityAthwartshipCookie = 0;
                        }
                        if (channel.angleOffsetAlongshipCookie != 0)
                        {
                            int result;
                            this.parameterServer.CloseSubscriptionNC_r(channelPath + EKText.AngleOffsetAlongshipString, channel.angleOffsetAlongshipCookie, out result);
                            channel.angleOffsetAlongshipCookie = 0;
                        }
                        if (channel.angleOffsetAthwartshipCookie != 0)
                        {
                            int result;
                            this.parameterServer.CloseSubscriptionNC_r(channelPath + EKText.AngleOffsetAthwartshipString, channel.angleOffsetAthwartshipCookie, out result);
                            channel.angleOffsetAthwartshipCookie = 0;
                        }
                        if (channel.beamWidthAlongshipCookie != 0)
                        {
                            int result;
                            this.parameterServer.CloseSubscriptionNC_r(channelPath + EKText.BeamWidthAlongshipString, channel.beamWidthAlongshipCookie, out result);
                            channel.beamWidthAlongshipCookie = 0;
                        }
                        if (channel.beamWidthAthwartshipCookie != 0)
                        {
                            int result;
                            this.parameterServer.CloseSubscriptionNC_r(channelPath + EKText.BeamWidthAthwartshipString, channel.beamWidthAthwartshipCookie, out result);
                            channel.beamWidthAthwartshipCookie = 0;
                        }
                        if (channel.equivalentBeamAngleCookie != 0)
                        {
                            int result;
                            this.parameterServer.CloseSubscriptionNC_r(channelPath + EKText.EquivalentBeamAngleString, channel.equivalentBeamAngleCookie, out result);
                            channel.equivalentBeamAngleCookie = 0;
                        }
                        if (channel.gainCookie != 0)
                        {
                            int result;
                            this.parameterServer.CloseSubscriptionNC_r(channelPath + EKText.GainString, channel.gainCookie, out result);
                            channel.gainCookie = 0;
                        }
                        if (channel.saCorrectionCookie != 0)
                        {
                            int result;
                            this.parameterServer.CloseSubscriptionNC_r(channelPath + EKText.SaCorrectionString, channel.saCorrectionCookie, out result);
                            channel.saCorrectionCookie = 0;
                        }
                        if (channel.transducerNameCookie != 0)
                        {
                            int result;
                            this.parameterServer.CloseSubscriptionNC_r(channelPath + EKText.TransducerNameString, channel.transducerNameCookie, out result);
                            channel.transducerNameCookie = 0;
                        }
                    }
                    // The Channels cookie is cleared here too, so the next GetChannels call does
                    // not see an existing subscription.
                    this.channelsCookie = 0;
                    if ((int)this.debug != 0)
                    {
                        MsgLog.LogDebugMessage("EthernetOutput closed Channel Parameter Subscriptions");
                    }
                }
            }
            catch (Exception exception)
            {
                if ((int)this.debug != 0)
                {
                    MsgLog.LogDebugMessage(exception.ToString());
                }
            }
        }

        /// <summary>
        /// Closes every subscription kind except the storage flag subscription, which Close handles
        /// separately. Each close method skips cookies already at 0, so repeating the call sends no
        /// further close requests.
        /// </summary>
        private void CloseSubscriptions()
        {
            this.CloseChannelParameterSubscriptions();
            this.CloseBottomDetectionSubscriptions();
            this.CloseEchogramSubscriptions();
            this.CloseEchoTraceSubscriptions();
            this.CloseSampleDataAngleSubscriptions();
            this.CloseSampleDataPowerSubscriptions();
            this.CloseSampleDataComplexSubscriptions();
            this.CloseSampleDataSvSubscriptions();
            this.CloseSampleDataSpSubscriptions();
            this.CloseMotionSensorSubscriptions();
            this.CloseNavigationSubscriptions();
            this.CloseSoundVelocitySubscription();
            this.CloseVesselDistanceSubscription();
        }

        /// <summary>
        /// Opens bottom detection when either the depth or the echogram flag is set, and changes it
        /// in place when it is already open. With both flags off, existing subscriptions are left
        /// as they are.
        /// </summary>
        private void ChangeBottomDetectionSubscriptions()
        {
            try
            {
                if (this.processedDataServer != null)
                {
                    foreach (Channel channel in this.channelList)
                    {
                        if (((int)this.debug != 0) && (channel.bottomDetectionCookie != 0))
                        {
                            MsgLog.LogDebugMessage("EthernetOutput trying to (re)open already existing Bottom Detection subscription!");
                        }
                        if ((bool)this.saveDepthDatagram || (bool)this.saveEchogramDatagram)
                        {
                            // The subscription text is the bottom detection name followed by a
                            // channel id pair, for example "<BottomDetection>,<ChannelID>=<id>"
                            // with the EKText values filled in.
                            string bstrSubscription = EKText.BottomdetectionString + "," + EKText.ChannelIDString + "=" + channel.id;
                            // A cookie of 0 means no subscription yet, so one is opened. Otherwise
                            // the existing one is changed in place.
                            if (channel.bottomDetectionCookie == 0)
                            {
                                this.processedDataServer.OpenSubscription(bstrSubscription, this, out channel.bottomDetectionCookie);
                                if ((int)this.debug != 0)
                                {
                                    MsgLog.LogDebugMessage("EthernetOutput opened subscription: " + bstrSubscription);
                                }
                            }
                            else
                            {
                                this.processedDataServer.ChangeDataSubscription(channel.bottomDetectionCookie, bstrSubscription);
                                if ((int)this.debug != 0)
                                {
                                    MsgLog.LogDebugMessage("EthernetOutput changed subscription: " + bstrSubscription);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                if ((int)this.debug != 0)
                {
                    MsgLog.LogDebugMessage(exception.ToString());
                }
            }
        }

        /// <summary>
        /// Builds two echogram subscriptions for each channel: one referenced to the bottom, from
        /// the bottom range, start and count, and one referenced to the surface, from the surface
        /// settings. Both use the same TVG type, mean compression and interpolated expansion.
        /// </summary>
        private void ChangeEchogramSubscriptions()
        {
            try
            {
                if (this.processedDataServer != null)
                {
                    foreach (Channel channel in this.channelList)
                    {
                        string bstrSubscription = EKText.EchogramString + ",";
                        bstrSubscription = bstrSubscription + EKText.ChannelIDString + "=" + channel.id + ",";
                        // The count sent as the pixel count is the number of values requested for
                        // the bottom layer. For example, 150 values come back as 300 bytes.
                        bstrSubscription = (bstrSubscription + EKText.PixelCountString + "=" + ((int)this.echogramBottomCount)) + ",";
                        bstrSubscription = (bstrSubscription + EKText.RangeString + "=" + ((int)this.rangeBottom)) + ",";
                        bstrSubscription = (bstrSubscription + EKText.RangeStartString + "=" + ((int)this.rangeBottomStart)) + ",";
                        bstrSubscription = bstrSubscription + EKText.TVGTypeString + "=" + ((string)this.echogramTVG) + ",";
                        bstrSubscription = bstrSubscription + EKText.EchogramTypeString + "=" + EKText.BottomString + ",";
                        bstrSubscription = bstrSubscription + EKText.CompressionTypeString + "=" + EKText.MeanString + ",";
                        bstrSubscription = bstrSubscription + EKText.ExpansionTypeString + "=" + EKText.InterpolationString;
                        if (channel.echogramBottomCookie == 0)
                        {
                            this.processedDataServer.OpenSubscription(bstrSubscription, this, out channel.echogramBottomCookie);
                            if ((int)this.debug != 0)
                            {
                                MsgLog.LogDebugMessage("EthernetOutput opened subscription: " + bstrSubscription);
                            }
                        }
                        else
                        {
                            this.processedDataServer.ChangeDataSubscription(channel.echogramBottomCookie, bstrSubscription);
                            if ((int)this.debug != 0)
                            {
                                MsgLog.LogDebugMessage("EthernetOutput changed subscription: " + bstrSubscription);
                            }
                        }
                        bstrSubscription = EKText.EchogramString + ",";
                        bstrSubscription = bstrSubscription + EKText.ChannelIDString + "=" + channel.id + ",";
                        // The surface layer uses its own count and range. For example, 500 values
                        // over 0 to 500 arrive as 1000 bytes, which fits the 1500-byte channel
                        // buffer.
                        bstrSubscription = (bstrSubscription + EKText.PixelCountString + "=" + ((int)this.echogramSurfaceCount)) + ",";
                        bstrSubscription = (bstrSubscription + EKText.RangeString + "=" + ((int)this.rangeSurface)) + ",";
                        bstrSubscription = (bstrSubscription + EKText.RangeStartString + "=" + ((int)this.rangeSurfaceStart)) + ",";
                        bstrSubscription = bstrSubscription + EKText.TVGTypeString + "=" + ((string)this.echogramTVG) + ",";
                        bstrSubscription = bstrSubscription + EKText.EchogramTypeString + "=" + EKText.SurfaceString + ",";
                        bstrSubscription = bstrSubscription + EKText.CompressionTypeString + "=" + EKText.MeanString + ",";
                        bstrSubscription = bstrSubscription + EKText.ExpansionTypeString + "=" + EKText.InterpolationString;
                        if (channel.echogramSurfaceCookie == 0)
                        {
                            this.processedDataServer.OpenSubscription(bstrSubscription, this, out channel.echogramSurfaceCookie);
                            if ((int)this.debug != 0)
                            {
                                MsgLog.LogDebugMessage("EthernetOutput opened subscription: " + bstrSubscription);
                            }
                        }
                        else
                        {
                            this.processedDataServer.ChangeDataSubscription(channel.echogramSurfaceCookie, bstrSubscription);
                            if ((int)this.debug != 0)
                            {
                                MsgLog.LogDebugMessage("EthernetOutput changed subscription: " + bstrSubscription);
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                if ((int)this.debug != 0)
                {
                    MsgLog.LogDebugMessage(exception.ToString());
                }
            }
        }

        /// <summary>
        /// Angle, power and complex sample subscriptions go to the transceiver publisher. They
        /// differ only in the sample data type they request, and each uses the surface range and
        /// start.
        /// </summary>
        private void ChangeSampleDataAngleSubscriptions()
        {
            try
            {
                if (this.transceiverDataServer != null)
                {
                    foreach (Channel channel in this.channelList)
                    {
                        string bstrSubscription = EKText.SampledataString + ",";
                        bstrSubscription = bstrSubscription + EKText.ChannelIDString + "=" + channel.id + ",";
                        bstrSubscription = bstrSubscription + EKText.SampleDataTypeString + "=" + EKText.AngleString + ",";
                        bstrSubscription = (bstrSubscription + EKText.RangeString + "=" + ((int)this.rangeSurface)) + ",";
                        bstrSubscription = bstrSubscription + EKText.RangeStartString + "=" + ((int)this.rangeSurfaceStart);
                        if (channel.sampleDataAngleCookie == 0)
                        {
                            this.transceiverDataServer.OpenSubscription(bstrSubscription, this, out channel.sampleDataAngleCookie);
                            if ((int)this.debug != 0)
                            {
                                MsgLog.LogDebugMessage("EthernetOutput opened subscription: " + bstrSubscription);
                            }
                        }
                        else
                        {
                            this.transceiverDataServer.ChangeDataSubscription(channel.sampleDataAngleCookie, bstrSubscription);
                            if ((int)this.debug != 0)
                            {
                                MsgLog.LogDebugMessage("EthernetOutput changed subscription: " + bstrSubscription);
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                if ((int)this.debug != 0)
                {
                    MsgLog.LogDebugMessage(exception.ToString());
                }
            }
        }

        private void ChangeSampleDataPowerSubscriptions()
        {
            try
            {
                if (this.transceiverDataServer != null)
                {
                    foreach (Channel channel in this.channelList)
                    {
                        string bstrSubscription = EKText.SampledataString + ",";
                        bstrSubscription = bstrSubscription + EKText.ChannelIDString + "=" + channel.id + ",";
                        bstrSubscription = bstrSubscription + EKText.SampleDataTypeString + "=" + EKText.PowerString + ",";
                        bstrSubscription = (bstrSubscription + EKText.RangeString + "=" + ((int)this.rangeSurface)) + ",";
                        bstrSubscription = bstrSubscription + EKText.RangeStartString + "=" + ((int)this.rangeSurfaceStart);
                        if (channel.sampleDataPowerCookie == 0)
                        {
                            this.transceiverDataServer.OpenSubscription(bstrSubscription, this, out channel.sampleDataPowerCookie);
                            if ((int)this.debug != 0)
                            {
                                MsgLog.LogDebugMessage("EthernetOutput opened subscription: " + bstrSubscription);
                            }
                        }
                        else
                        {
                            this.transceiverDataServer.ChangeDataSubscription(channel.sampleDataPowerCookie, bstrSubscription);
                            if ((int)this.debug != 0)
                            {
                                MsgLog.LogDebugMessage("EthernetOutput changed subscription: " + bstrSubscription);
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                if ((int)this.debug != 0)
                {
                    MsgLog.LogDebugMessage(exception.ToString());
                }
            }
        }

        private void ChangeSampleDataComplexSubscriptions()
        {
            try
            {
                if (this.transceiverDataServer != null)
                {
                    foreach (Channel channel in this.channelList)
                    {
                        string bstrSubscription = EKText.SampledataString + ",";
                        bstrSubscription = bstrSubscription + EKText.ChannelIDString + "=" + channel.id + ",";
                        bstrSubscription = bstrSubscription + EKText.SampleDataTypeString + "=" + EKText.Complex4Float16String + ",";
                        bstrSubscription = (bstrSubscription + EKText.RangeString + "=" + ((int)this.rangeSurface)) + ",";
                        bstrSubscription = bstrSubscription + EKText.RangeStartString + "=" + ((int)this.rangeSurfaceStart);
                        if (channel.sampleDataComplexCookie == 0)
                        {
                            this.transceiverDataServer.OpenSubscription(bstrSubscription, this, out channel.sampleDataComplexCookie);
                            if ((int)this.debug != 0)
                            {
                                MsgLog.LogDebugMessage("EthernetOutput opened subscription: " + bstrSubscription);
                            }
                        }
                        else
                        {
                            this.transceiverDataServer.ChangeDataSubscription(channel.sampleDataComplexCookie, bstrSubscription);
                            if ((int)this.debug != 0)
                            {
                                MsgLog.LogDebugMessage("EthernetOutput changed subscription: " + bstrSubscription);
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                if ((int)this.debug != 0)
                {
                    MsgLog.LogDebugMessage(exception.ToString());
                }
            }
        }

        /// <summary>
        /// Sv and Sp sample subscriptions go to the processing publisher instead. Otherwise they
        /// have the same form as the angle, power and complex ones.
        /// </summary>
        private void ChangeSampleDataSvSubscriptions()
        {
            try
            {
                if (this.processedDataServer != null)
                {
                    foreach (Channel channel in this.channelList)
                    {
                        string bstrSubscription = EKText.SampledataString + ",";
                        bstrSubscription = bstrSubscription + EKText.ChannelIDString + "=" + channel.id + ",";
                        bstrSubscription = bstrSubscription + EKText.SampleDataTypeString + "=" + EKText.SvString + ",";
                        bstrSubscription = (bstrSubscription + EKText.RangeString + "=" + ((int)this.rangeSurface)) + ",";
                        bstrSubscription = bstrSubscription + EKText.RangeStartString + "=" + ((int)this.rangeSurfaceStart);
                        if (channel.sampleDataSvCookie == 0)
                        {
                            this.processedDataServer.OpenSubscription(bstrSubscription, this, out channel.sampleDataSvCookie);
                            if ((int)this.debug != 0)
                            {
                                MsgLog.LogDebugMessage("EthernetOutput opened subscription: " + bstrSubscription);
                            }
                        }
                        else
                        {
                            this.processedDataServer.ChangeDataSubscription(channel.sampleDataSvCookie, bstrSubscription);
                            if ((int)this.debug != 0)
                            {
                                MsgLog.LogDebugMessage("EthernetOutput changed subscription: " + bstrSubscription);
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                if ((int)this.debug != 0)
                {
                    MsgLog.LogDebugMessage(exception.ToString());
                }
            }
        }

        private void ChangeSampleDataSpSubscriptions()
        {
            try
            {
                if (this.processedDataServer != null)
                {
                    foreach (Channel channel in this.channelList)
                    {
                        string bstrSubscription = EKText.SampledataString + ",";
                        bstrSubscription = bstrSubscription + EKText.ChannelIDString + "=" + channel.id + ",";
                        bstrSubscription = bstrSubscription + EKText.SampleDataTypeString + "=" + EKText.SpString + ",";
                        bstrSubscription = (bstrSubscription + EKText.RangeString + "=" + ((int)this.rangeSurface)) + ",";
                        bstrSubscription = bstrSubscription + EKText.RangeStartString + "=" + ((int)this.rangeSurfaceStart);
                        if (channel.sampleDataSpCookie == 0)
                        {
                            this.processedDataServer.OpenSubscription(bstrSubscription, this, out channel.sampleDataSpCookie);
                            if ((int)this.debug != 0)
                            {
                                MsgLog.LogDebugMessage("EthernetOutput opened subscription: " + bstrSubscription);
                            }
                        }
                        else
                        {
                            this.processedDataServer.ChangeDataSubscription(channel.sampleDataSpCookie, bstrSubscription);
                            if ((int)this.debug != 0)
                            {
                                MsgLog.LogDebugMessage("EthernetOutput changed subscription: " + bstrSubscription);
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                if ((int)this.debug != 0)
                {
                    MsgLog.LogDebugMessage(exception.ToString());
                }
            }
        }

        /// <summary>
        /// Echo traces are requested for the surface layer with all six thresholds and
        /// "Format=EK500". NotifyDataChanged forwards whatever payload returns, unchanged after the
        /// 8-byte time.
        /// </summary>
        private void ChangeEchoTraceSubscriptions()
        {
            try
            {
                if (this.processedDataServer != null)
                {
                    foreach (Channel channel in this.channelList)
                    {
                        string bstrSubscription = EKText.TSDetectionString + ",";
                        bstrSubscription = bstrSubscription + EKText.ChannelIDString + "=" + channel.id + ",";
                        bstrSubscription = bstrSubscription + EKText.LayerTypeString + "=" + EKText.SurfaceString + ",";
                        bstrSubscription = (bstrSubscription + EKText.RangeString + "=" + ((int)this.rangeSurface)) + ",";
                        bstrSubscription = (bstrSubscription + EKText.RangeStartString + "=" + ((int)this.rangeSurfaceStart)) + ",";
                        // The thresholds are formatted with the invariant culture ("F", two
                        // decimals), so the subscription string always uses '.' as its decimal
                        // separator.
                        bstrSubscription = bstrSubscription + EKText.MinTSValueString + "=" + ((double)this.echoTraceMinTsValue).ToString("F", this.cultureInfo) + ",";
                        bstrSubscription = bstrSubscription + EKText.MinEchoLengthString + "=" + ((double)this.echoTraceMinEchoLength).ToString("F", this.cultureInfo) + ",";
                        bstrSubscription = bstrSubscription + EKText.MaxEchoLengthString + "=" + ((double)this.echoTraceMaxEchoLength).ToString("F", this.cultureInfo) + ",";
                        bstrSubscription = bstrSubscription + EKText.MaxGainCompensationString + "=" + ((double)this.echoTraceMaxGainComp).ToString("F", this.cultureInfo) + ",";
                        bstrSubscription = bstrSubscription + EKText.MaxPhaseDeviationString + "=" + ((double)this.echoTraceMaxPhaseDev).ToString("F", this.cultureInfo) + ",";
                        bstrSubscription = bstrSubscription + EKText.MinSpacingString + "=" + ((double)this.echoTraceMinSpacing).ToString("F", this.cultureInfo) + ",";
                        bstrSubscription = bstrSubscription + "Format=EK500";
                        if (channel.echoTraceCookie == 0)
                        {
                            this.processedDataServer.OpenSubscription(bstrSubscription, this, out channel.echoTraceCookie);
                            if ((int)this.debug != 0)
                            {
                                MsgLog.LogDebugMessage("EthernetOutput opened subscription: " + bstrSubscription);
                            }
                        }
                        else
                        {
                            this.processedDataServer.ChangeDataSubscription(channel.echoTraceCookie, bstrSubscription);
                            if ((int)this.debug != 0)
                            {
                                MsgLog.LogDebugMessage("EthernetOutput changed subscription: " + bstrSubscription);
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                if ((int)this.debug != 0)
                {
                    MsgLog.LogDebugMessage(exception.ToString());
                }
            }
        }

        /// <summary>
        /// Heave, roll and pitch are subscribed under the TransceiverMgr path. Any previous cookies
        /// are overwritten without being closed first.
        /// </summary>
        private void OpenMotionSensorSubscriptions()
        {
            int result = 0;
            try
            {
                if (this.parameterServer != null)
                {
                    // This only logs when existing subscriptions are being reopened. The Subscribe
                    // calls below overwrite the cookies either way.
                    if ((((int)this.debug != 0) && (this.heaveCookie != 0)) && ((this.rollCookie != 0) || (this.pitchCookie != 0)))
                    {
                        MsgLog.LogDebugMessage("EthernetOutput trying to open already existing Motion Sensor subscription!");
                    }
                    string paramPath = this.serverApplicationPrefix + "/" + EKText.TransceiverMgrString;
                    this.parameterServer.Subscribe_r(paramPath + "/" + EKText.HeaveString, this, out this.heaveCookie, out result);
                    this.parameterServer.Subscribe_r(paramPath + "/" + EKText.RollString, this, out this.rollCookie, out result);
                    this.parameterServer.Subscribe_r(paramPath + "/" + EKText.PitchString, this, out this.pitchCookie, out result);
                }
                if ((int)this.debug != 0)
                {
                    MsgLog.LogDebugMessage("EthernetOutput started Vessel Distance Subscription");
                }
            }
            catch (Exception exception)
            {
                if ((int)this.debug != 0)
                {
                    MsgLog.LogDebugMessage(exception.ToString());
                }
            }
        }

        /// <summary>
        /// Latitude and longitude are subscribed under the OwnShip path. The order in which their
        /// updates arrive is decided by the server and not by the order of these calls.
        /// </summary>
        private void OpenNavigationSubscriptions()
        {
            int result = 0;
            try
            {
                if (this.parameterServer != null)
                {
                    if ((((int)this.debug != 0) && (this.latitudeCookie != 0)) && (this.longitudeCookie != 0))
                    {
                        MsgLog.LogDebugMessage("EthernetOutput trying to open already existing Navigation subscription!");
                    }
                    string paramPath = this.serverApplicationPrefix + "/" + EKText.OwnShipString;
                    this.parameterServer.Subscribe_r(paramPath + "/" + EKText.LatitudeString, this, out this.latitudeCookie, out result);
                    this.parameterServer.Subscribe_r(paramPath + "/" + EKText.LongitudeString, this, out this.longitudeCookie, out result);
                }
                if ((int)this.debug != 0)
                {
                    MsgLog.LogDebugMessage("EthernetOutput started Navigation Subscriptions");
                }
            }
            catch (Exception exception)
            {
                if ((int)this.debug != 0)
                {
                    MsgLog.LogDebugMessage(exception.ToString());
                }
            }
        }

        /// <summary>
        /// Sound velocity lives under OwnShip/EnvironmentData. Its cookie is matched in
        /// NotifyValueChanged before the per-channel loop.
        /// </summary>
        private void OpenSoundVelocitySubscription()
        {
            int result = 0;
            try
            {
                if (this.parameterServer != null)
                {
                    if (((int)this.debug != 0) && (this.soundVelocityCookie != 0))
                    {
                        MsgLog.LogDebugMessage("EthernetOutput trying to open already existing Sound Velocity subscription!");
                    }
                    string paramPath = this.serverApplicationPrefix + "/" + EKText.OwnShipString + "/" + EKText.EnvironmentDataString;
                    this.parameterServer.Subscribe_r(paramPath + "/" + EKText.SoundVelocityString, this, out this.soundVelocityCookie, out result);
                }
                if ((int)this.debug != 0)
                {
                    MsgLog.LogDebugMessage("EthernetOutput started SoundVelocity Subscription");
                }
            }
            catch (Exception exception)
            {
                if ((int)this.debug != 0)
                {
                    MsgLog.LogDebugMessage(exception.ToString());
                }
            }
        }

        /// <summary>
        /// Subscribes to the storage manager's save flag. Each notification of it runs
        /// CheckOpenCloseSubscriptions, which is how file saving alone can keep the data
        /// subscriptions open.
        /// </summary>
        private void OpenSounderStorageSubscription()
        {
            int result = 0;
            try
            {
                if (this.parameterServer != null)
                {
                    if (((int)this.debug != 0) && (this.saveSounderStorageCookie != 0))
                    {
                        MsgLog.LogDebugMessage("EthernetOutput trying to open already existing SounderStorage subscription!");
                    }
                    string paramPath = this.serverApplicationPrefix + "/" + EKText.SounderStorageManagerString;
                    this.parameterServer.Subscribe_r(paramPath + "/" + EKText.SaveEK500String, this, out this.saveSounderStorageCookie, out result);
                }
                if ((int)this.debug != 0)
                {
                    MsgLog.LogDebugMessage("EthernetOutput started SounderStorage Subscription");
                }
            }
            catch (Exception exception)
            {
                if ((int)this.debug != 0)
                {
                    MsgLog.LogDebugMessage(exception.ToString());
                }
            }
        }

        /// <summary>
        /// Vessel distance is subscribed under OwnShip. A notification with a non-zero time
        /// produces one vessel log datagram.
        /// </summary>
        private void OpenVesselDistanceSubscription()
        {
            int result = 0;
            try
            {
                if (this.parameterServer != null)
                {
                    if (((int)this.debug != 0) && (this.distanceCookie != 0))
                    {
                        MsgLog.LogDebugMessage("EthernetOutput trying to open already existing Vessel Distance subscription!");
                    }
                    string paramPath = this.serverApplicationPrefix + "/" + EKText.OwnShipString;
                    this.parameterServer.Subscribe_r(paramPath + "/" + EKText.VesselDistanceString, this, out this.distanceCookie, out result);
                }
                if ((int)this.debug != 0)
                {
                    MsgLog.LogDebugMessage("EthernetOutput started Vessel Distance Subscription");
                }
            }
            catch (Exception exception)
            {
                if ((int)this.debug != 0)
                {
                    MsgLog.LogDebugMessage(exception.ToString());
                }
            }
        }

        /// <summary>
        /// Every data-subscription close method follows the same pattern: it closes each non-zero
        /// cookie through the publisher that opened it, resets the cookie to 0, and logs once if
        /// anything was closed.
        /// </summary>
        private void CloseBottomDetectionSubscriptions()
        {
            try
            {
                bool flag = false;
                if (this.processedDataServer != null)
                {
                    foreach (Channel channel in this.channelList)
                    {
                        if (channel.bottomDetectionCookie != 0)
                        {
                            this.processedDataServer.CloseDataSubscription(channel.bottomDetectionCookie);
                            channel.bottomDetectionCookie = 0;
                            flag = true;
                        }
                    }
                }
                if (((int)this.debug != 0) && flag)
                {
                    MsgLog.LogDebugMessage("EthernetOutput closed Bottom Detection subscriptions");
                }
            }
            catch (Exception exception)
            {
                if ((int)this.debug != 0)
                {
                    MsgLog.LogDebugMessage(exception.ToString());
                }
            }
        }

        /// <summary>
        /// Both echogram layers close together. Bottom detection stays open and is closed
        /// separately, because depth output may still need it.
        /// </summary>
        private void CloseEchogramSubscriptions()
        {
            try
            {
                bool flag = false;
                if (this.processedDataServer != null)
                {
                    foreach (Channel channel in this.channelList)
                    {
                        if (channel.echogramSurfaceCookie != 0)
                        {
                            this.processedDataServer.CloseDataSubscription(channel.echogramSurfaceCookie);
                            channel.echogramSurfaceCookie = 0;
                            flag = true;
                        }
                        if (channel.echogramBottomCookie != 0)
                        {
                            this.processedDataServer.CloseDataSubscription(channel.echogramBottomCookie);
                            channel.echogramBottomCookie = 0;
                            flag = true;
                        }
                    }
                }
                if (((int)this.debug != 0) && flag)
                {
                    MsgLog.LogDebugMessage("EthernetOutput closed Echogram subscriptions");
                }
            }
            catch (Exception exception)
            {
                if ((int)this.debug != 0)
                {
                    MsgLog.LogDebugMessage(exception.ToString());
                }
            }
        }

        private void CloseSampleDataAngleSubscriptions()
        {
            try
            {
                bool flag = false;
                if (this.transceiverDataServer != null)
                {
                    foreach (Channel channel in this.channelList)
                    {
                        if (channel.sampleDataAngleCookie != 0)
                        {
                            this.transceiverDataServer.CloseDataSubscription(channel.sampleDataAngleCookie);
                            channel.sampleDataAngleCookie = 0;
                            flag = true;
                        }
                    }
                }
                if (((int)this.debug != 0) && flag)
                {
                    MsgLog.LogDebugMessage("EthernetOutput closed SampleData Angle subscriptions");
                }
            }
            catch (Exception exception)
            {
                if ((int)this.debug != 0)
                {
                    MsgLog.LogDebugMessage(exception.ToString());
                }
            }
        }

        private void CloseSampleDataPowerSubscriptions()
        {
            try
            {
                bool flag = false;
                if (this.transceiverDataServer != null)
                {
                    foreach (Channel channel in this.channelList)
                    {
                        if (channel.sampleDataPowerCookie != 0)
                        {
                            this.transceiverDataServer.CloseDataSubscription(channel.sampleDataPowerCookie);
                            channel.sampleDataPowerCookie = 0;
                            flag = true;
                        }
                    }
                }
                if (((int)this.debug != 0) && flag)
                {
                    MsgLog.LogDebugMessage("EthernetOutput closed SampleData Power subscriptions");
                }
            }
            catch (Exception exception)
            {
                if ((int)this.debug != 0)
                {
                    MsgLog.LogDebugMessage(exception.ToString());
                }
            }
        }

        private void CloseSampleDataComplexSubscriptions()
        {
            try
            {
                bool flag = false;
                if (this.transceiverDataServer != null)
                {
                    foreach (Channel channel in this.channelList)
                    {
                        if (channel.sampleDataComplexCookie != 0)
                        {
                            this.transceiverDataServer.CloseDataSubscription(channel.sampleDataComplexCookie);
                            channel.sampleDataComplexCookie = 0;
                            flag = true;
                        }
                    }
                }
                if (((int)this.debug != 0) && flag)
                {
                    MsgLog.LogDebugMessage("EthernetOutput closed SampleData Complex subscriptions");
                }
            }
            catch (Exception exception)
            {
                if ((int)this.debug != 0)
                {
                    MsgLog.LogDebugMessage(exception.ToString());
                }
            }
        }

        private void CloseSampleDataSvSubscriptions()
        {
            try
            {
                bool flag = false;
                if (this.processedDataServer != null)
                {
                    foreach (Channel channel in this.channelList)
                    {
                        if (channel.sampleDataSvCookie != 0)
                        {
                            this.processedDataServer.CloseDataSubscription(channel.sampleDataSvCookie);
                            channel.sampleDataSvCookie = 0;
                            flag = true;
                        }
                    }
                }
                if (((int)this.debug != 0) && flag)
                {
                    MsgLog.LogDebugMessage("EthernetOutput closed SampleData Sv subscriptions");
                }
            }
            catch (Exception exception)
            {
                if ((int)this.debug != 0)
                {
                    MsgLog.LogDebugMessage(exception.ToString());
                }
            }
        }

        private void CloseSampleDataSpSubscriptions()
        {
            try
            {
                bool flag = false;
                if (this.processedDataServer != null)
                {
                    foreach (Channel channel in this.channelList)
                    {
                        if (channel.sampleDataSpCookie != 0)
                        {
                            this.processedDataServer.CloseDataSubscription(channel.sampleDataSpCookie);
                            channel.sampleDataSpCookie = 0;
                            flag = true;
                        }
                    }
                }
                if (((int)this.debug != 0) && flag)
                {
                    MsgLog.LogDebugMessage("EthernetOutput closed SampleData Sp subscriptions");
                }
            }
            catch (Exception exception)
            {
                if ((int)this.debug != 0)
                {
                    MsgLog.LogDebugMessage(exception.ToString());
                }
            }
        }

        private void CloseEchoTraceSubscriptions()
        {
            try
            {
                bool flag = false;
                if (this.processedDataServer != null)
                {
                    foreach (Channel channel in this.channelList)
                    {
                        if (channel.echoTraceCookie != 0)
                        {
                            this.processedDataServer.CloseDataSubscription(channel.echoTraceCookie);
                            channel.echoTraceCookie = 0;
                            flag = true;
                        }
                    }
                }
                if (((int)this.debug != 0) && flag)
                {
                    MsgLog.LogDebugMessage("EthernetOutput closed EchoTrace subscriptions");
                }
            }
            catch (Exception exception)
            {
                if ((int)this.debug != 0)
                {
                    MsgLog.LogDebugMessage(exception.ToString());
                }
            }
        }

        /// <summary>
        /// The close paths must match the open paths in OpenMotionSensorSubscriptions. Each uses
        /// the current prefix and the same parameter names.
        /// </summary>
        private void CloseMotionSensorSubscriptions()
        {
            try
            {
                bool flag = false;
                if (this.parameterServer != null)
                {
                    int result;
                    string paramPath = this.serverApplicationPrefix + "/" + EKText.TransceiverMgrString;
                    if (this.heaveCookie != 0)
                    {
                        this.parameterServer.CloseSubscriptionNC_r(paramPath + "/" + EKText.HeaveString, this.heaveCookie, out result);
                        this.heaveCookie = 0;
                        flag = true;
                    }
                    if (this.rollCookie != 0)
                    {
                        this.parameterServer.CloseSubscriptionNC_r(paramPath + "/" + EKText.RollString, this.rollCookie, out result);
                        this.rollCookie = 0;
                        flag = true;
                    }
                    if (this.pitchCookie != 0)
                    {
                        this.parameterServer.CloseSubscriptionNC_r(paramPath + "/" + EKText.PitchString, this.pitchCookie, out result);
                        this.pitchCookie = 0;
                        flag = true;
                    }
                }
                if (((int)this.debug != 0) && flag)
                {
                    MsgLog.LogDebugMessage("EthernetOutput closed Motion Sensor Subscriptions");
                }
            }
            catch (Exception exception)
            {
                if ((int)this.debug != 0)
                {
                    MsgLog.LogDebugMessage(exception.ToString());
                }
            }
        }

        private void CloseNavigationSubscriptions()
        {
            try
            {
                bool flag = false;
                if (this.parameterServer != null)
                {
                    int result;
                    string paramPath = this.serverApplicationPrefix + "/" + EKText.OwnShipString;
                    if (this.latitudeCookie != 0)
                    {
                        this.parameterServer.CloseSubscriptionNC_r(paramPath + "/" + EKText.LatitudeString, this.latitudeCookie, out result);
                        this.latitudeCookie = 0;
                        flag = true;
                    }
                    if (this.longitudeCookie != 0)
                    {
                        this.parameterServer.CloseSubscriptionNC_r(paramPath + "/" + EKText.LongitudeString, this.longitudeCookie, out result);
                        this.longitudeCookie = 0;
                        flag = true;
                    }
                }
                if (((int)this.debug != 0) && flag)
                {
                    MsgLog.LogDebugMessage("EthernetOutput closed Navigation Subscriptions");
                }
            }
            catch (Exception exception)
            {
                if ((int)this.debug != 0)
                {
                    MsgLog.LogDebugMessage(exception.ToString());
                }
            }
        }

        private void CloseSoundVelocitySubscription()
        {
            try
            {
                bool flag = false;
                if (this.parameterServer != null)
                {
                    string paramPath = this.serverApplicationPrefix + "/" + EKText.OwnShipString + "/" + EKText.EnvironmentDataString;
                    if (this.soundVelocityCookie != 0)
                    {
                        int result;
                        this.parameterServer.CloseSubscriptionNC_r(paramPath + "/" + EKText.SoundVelocityString, this.soundVelocityCookie, out result);
                        this.soundVelocityCookie = 0;
                        flag = true;
                    }
                }
                if (((int)this.debug != 0) && flag)
                {
                    MsgLog.LogDebugMessage("EthernetOutput closed Vessel SoundVelocity subscription");
                }
            }
            catch (Exception exception)
            {
                if ((int)this.debug != 0)
                {
                    MsgLog.LogDebugMessage(exception.ToString());
                }
            }
        }

        private void CloseVesselDistanceSubscription()
        {
            try
            {
                bool flag = false;
                if (this.parameterServer != null)
                {
                    string paramPath = this.serverApplicationPrefix + "/" + EKText.OwnShipString;
                    if (this.distanceCookie != 0)
                    {
                        int result;
                        this.parameterServer.CloseSubscriptionNC_r(paramPath + "/" + EKText.VesselDistanceString, this.distanceCookie, out result);
                        this.distanceCookie = 0;
                        flag = true;
                    }
                }
                if (((int)this.debug != 0) && flag)
                {
                    MsgLog.LogDebugMessage("EthernetOutput closed Vessel Distance subscriptions");
                }
            }
            catch (Exception exception)
            {
                if ((int)this.debug != 0)
                {
                    MsgLog.LogDebugMessage(exception.ToString());
                }
            }
        }

        /// <summary>
        /// Closed by Close before everything else, so a save-flag change cannot reopen
        /// subscriptions while they are being closed.
        /// </summary>
        private void CloseSounderStorageSubscription()
        {
            try
            {
                bool flag = false;
                if (this.parameterServer != null)
                {
                    string paramPath = this.serverApplicationPrefix + "/" + EKText.SounderStorageManagerString;
                    if (this.saveSounderStorageCookie != 0)
                    {
                        int result;
                        this.parameterServer.CloseSubscriptionNC_r(paramPath + "/" + EKText.SaveEK500String, this.saveSounderStorageCookie, out result);
                        this.saveSounderStorageCookie = 0;
                        flag = true;
                    }
                }
                if (((int)this.debug != 0) && flag)
                {
                    MsgLog.LogDebugMessage("EthernetOutput closed SounderStorage subscription");
                }
            }
            catch (Exception exception)
            {
                if ((int)this.debug != 0)
                {
                    MsgLog.LogDebugMessage(exception.ToString());
                }
            }
        }

        /// <summary>
        /// Builds a depth datagram from a struct. The outer loop copies the two header characters,
        /// the inner loop copies the eight time characters, and the innermost exit serializes and
        /// sends. For example, channel 1 at 12:34:56.78 UTC gives the header "D1" and the time
        /// "12345678".
        /// </summary>
        private void SendDepthDatagram(int nChannelNumber, ulong dwlTime, double bottomDepth, double bottomReflectivity)
        {

            try
            {
                if (!(bool)this.saveDepthDatagram)
                {
                    return;
                }
                // FromFileTime gives local time, and ToUniversalTime turns it back into UTC, so
                // the text time is UTC whatever the machine's time zone is.
                DateTime gmtTime = DateTime.FromFileTime((long)dwlTime).ToUniversalTime();
                StructDepthDg dg = new StructDepthDg();
                // Only the first two characters of "D" + channel number fit in the header.
                string fieldText = "D" + nChannelNumber.ToString();
                dg.Header = new byte[2];
                int index = 0;
                while (true)
                {
                    if (index >= dg.Header.Length)
                    {
                        dg.Separator1 = ',';
                        fieldText = gmtTime.ToString("HHmmssff");
                        dg.PingTime = new byte[8];
                        index = 0;
                        while (true)
                        {
                            if (index >= dg.PingTime.Length)
                            {
                                dg.Separator2 = ',';
                                // Depth and reflectivity are narrowed from double to float. The
                                // transducer number is always 1 and the athwartship slope always
                                // 0.
                                dg.fDepth = (float)bottomDepth;
                                dg.fSs = (float)bottomReflectivity;
                                dg.lTransducerNumber = 1;
                                dg.fSlopeAthwartShip = 0f;
                                // The struct goes to RawSerializing.Serialize, and the returned
                                // bytes are sent as the complete datagram with nothing added.
                                byte[] buffer = RawSerializing.Serialize(dg);
                                this.SendBuffer(buffer);
                                break;
                            }
                            // The ping time is UTC, formatted as "HHmmssff": 8 ASCII digits, with
                            // hundredths of a second last.
                            dg.PingTime[index] = Convert.ToByte(fieldText[index]);
                            index++;
                        }
                        break;
                    }
                    dg.Header[index] = Convert.ToByte(fieldText[index]);
                    index++;
                }
            }
            catch (Exception exception)
            {
                if ((int)this.debug != 0)
                {
                    MsgLog.LogDebugMessage(exception.ToString());
                }
            }
        }

        /// <summary>
        /// Same header pattern as the depth datagram, with "Q" and the channel number. The body
        /// carries the TVG type, bottom depth, both layer limits and value counts, followed by the
        /// raw echogram bytes.
        /// </summary>
        private void SendEchogramDatagram(int nChannelNumber, ulong dwlTime, string TVGType, double bottomDepth, double surfaceRange, double surfaceRangeStart, byte[] surfaceEchogram, int surfaceEchogramSize, double bottomRange, double bottomRangeStart, byte[] bottomEchogram, int bottomEchogramSize)
        {
            try
            {
                if (!(bool)this.saveEchogramDatagram)
                {
                    return;
                }
                DateTime gmtTime = DateTime.FromFileTime((long)dwlTime).ToUniversalTime();
                StructEchogramDg dg = new StructEchogramDg();
                // Only two header bytes exist, so channel 10 would give "Q1".
                string fieldText = "Q" + nChannelNumber.ToString();
                dg.Header = new byte[2];
                int index = 0;
                while (true)
                {
                    if (index >= dg.Header.Length)
                    {
                        dg.Separator1 = ',';
                        fieldText = gmtTime.ToString("HHmmssff");
                        dg.PingTime = new byte[8];
                        index = 0;
                        while (true)
                        {
                            if (index >= dg.PingTime.Length)
                            {
                                dg.Separator2 = ',';
                                // A TVG string that matches none of the three cases leaves
                                // lTVGType at 0, the same value as Sv.
                                if (TVGType == EKText.SvString)
                                {
                                    dg.lTVGType = 0;
                                }
                                else if (TVGType == EKText.SpString)
                                {
                                    dg.lTVGType = 1;
                                }
                                else if (TVGType == EKText.PrString)
                                {
                                    dg.lTVGType = 2;
                                }
                                dg.fDepth = (float)bottomDepth;
                                dg.fPelagicUpper = (float)surfaceRangeStart;
                                // The pelagic layer runs from the start to start + range. For
                                // example, start 0 and range 500 give 0 to 500.
                                dg.fPelagicLower = (float)(surfaceRange + surfaceRangeStart);
                                // Echogram values are two bytes each, so the count is half the
                                // byte length. For example, 1000 bytes give 500 values.
                                dg.lPelagicCount = ((uint)surfaceEchogramSize) / 2;
                                // The bottom layer limits are negated. With the stored defaults of
                                // start -10 and range 15, the upper limit is 10 and the lower
                                // limit is -5.
                                dg.fBottomUpper = (float)-bottomRangeStart;
                                dg.fBottomLower = (float)-(bottomRange + bottomRangeStart);
                                dg.lBottomCount = ((uint)bottomEchogramSize) / 2;
                                byte[] headerBytes = RawSerializing.Serialize(dg);
                                // The datagram is the serialized header followed directly by the
                                // surface bytes and then the bottom bytes.
                                byte[] datagram = new byte[(headerBytes.Length + surfaceEchogramSize) + bottomEchogramSize];
                                headerBytes.CopyTo(datagram, 0);
                                Array.Copy(surfaceEchogram, 0, datagram, headerBytes.Length, surfaceEchogramSize);
                                Array.Copy(bottomEchogram, 0, datagram, headerBytes.Length + surfaceEchogramSize, bottomEchogramSize);
                                this.SendBuffer(datagram);
                                break;
                            }
                            dg.PingTime[index] = Convert.ToByte(fieldText[index]);
                            index++;
                        }
                        break;
                    }
                    dg.Header[index] = Convert.ToByte(fieldText[index]);
                    index++;
                }
            }
            catch (Exception exception)
            {
                if ((int)this.debug != 0)
                {
                    MsgLog.LogDebugMessage(exception.ToString());
                }
            }
        }

        private void SendEchoTraceDatagram(int nChannelNumber, ulong dwlTime, byte[] traceBuffer)
        {
            try
            {
                if ((bool)this.saveEchoTraceDatagram)
                {
                    if ((traceBuffer.Length >= 0x5b4) && ((int)this.debug != 0))
                    {
                        MsgLog.LogDebugMessage("EthernetOutput::SendEchoTraceDatagram: Size of buffer exceeded: " + traceBuffer.Length);
                    }
                    else
                    {
                        // The echo trace header is plain ASCII text rather than a serialized
                        // struct. For example, channel 2 at 12:34:56.78 UTC gives "E2,12345678,"
                        // followed by the payload.
                        DateTime localTime = DateTime.FromFileTime((long)dwlTime).ToUniversalTime();
                        // The echo trace payload is prefixed with an ASCII header of the form
                        // "E<channel>,<HHmmssff>,".
                        byte[] headerBytes = Encoding.ASCII.GetBytes("E" + nChannelNumber.ToString() + "," + localTime.ToString("HHmmssff") + ",");
                        byte[] datagram = new byte[headerBytes.Length + traceBuffer.Length];
                        headerBytes.CopyTo(datagram, 0);
                        traceBuffer.CopyTo(datagram, headerBytes.Length);
                        this.SendBuffer(datagram);
                    }
                }
            }
            catch (Exception exception)
            {
                if ((int)this.debug != 0)
                {
                    MsgLog.LogDebugMessage(exception.ToString());
                }
            }
        }

        /// <summary>
        /// The motion datagram is the text "MS,&lt;HHmmssff&gt;," followed by three 4-byte floats.
        /// With a 12-byte header the datagram is always 24 bytes.
        /// </summary>
        private void SendMotionSensorDatagram(ulong dwlTime, double heave, double roll, double pitch)
        {
            try
            {
                if (!(bool)this.saveMotionSensorDatagram)
                {
                    return;
                }
                DateTime localTime = DateTime.FromFileTime((long)dwlTime).ToUniversalTime();
                // The floats are appended in the order heave, roll, pitch, four bytes each in
                // machine byte order.
                byte[] heaveBytes = BitConverter.GetBytes((float)heave);
                byte[] rollBytes = BitConverter.GetBytes((float)roll);
                byte[] pitchBytes = BitConverter.GetBytes((float)pitch);
                byte[] headerBytes = Encoding.ASCII.GetBytes("MS," + localTime.ToString("HHmmssff") + ",");
                byte[] datagram = new byte[((headerBytes.Length + heaveBytes.Length) + pitchBytes.Length) + rollBytes.Length];
                headerBytes.CopyTo(datagram, 0);
                heaveBytes.CopyTo(datagram, headerBytes.Length);
                rollBytes.CopyTo(datagram, headerBytes.Length + heaveBytes.Length);
                pitchBytes.CopyTo(datagram, headerBytes.Length + heaveBytes.Length + rollBytes.Length);
                this.SendBuffer(datagram);
            }
            catch (Exception exception)
            {
                if ((int)this.debug != 0)
                {
                    MsgLog.LogDebugMessage(exception.ToString());
                }
            }
        }

        /// <summary>
        /// The navigation datagram is "GL,&lt;HHmmssff&gt;," followed by the position text padded
        /// to a multiple of 4. For example, latitude 59.5 and longitude -10.25 give
        /// "5930.0000,N,01015.0000,W", which is 24 characters and is not padded.
        /// </summary>
        private void SendNavigationDatagram(ulong dwlTime, double latitude, double longitude)
        {
            try
            {
                int paddedLength;
                if (!(bool)this.saveNavigationDatagram)
                {
                    return;
                }
                DateTime localTime = DateTime.FromFileTime((long)dwlTime).ToUniversalTime();
                string positionText = Position2String(latitude, longitude, "0000.0000", "00000.0000");
                // This rounds the text length up to the next multiple of 4. The bytes after the
                // text stay zero from array creation, so the payload is padded with NULs. For
                // example, a length of 25 gives 28.
                for (paddedLength = positionText.Length; (paddedLength % 4) != 0; paddedLength++)
                {
                }
                byte[] headerBytes = Encoding.ASCII.GetBytes("GL," + localTime.ToString("HHmmssff") + ",");
                byte[] datagram = new byte[headerBytes.Length + paddedLength];
                headerBytes.CopyTo(datagram, 0);
                Encoding.ASCII.GetBytes(positionText).CopyTo(datagram, headerBytes.Length);
                this.SendBuffer(datagram);
            }
            catch (Exception exception)
            {
                if ((int)this.debug != 0)
                {
                    MsgLog.LogDebugMessage(exception.ToString());
                }
            }
        }

        /// <summary>
        /// For example, 12:34:56.78 UTC gives "VL,12345678,&lt;yyMMdd&gt;, ", which is 20 bytes,
        /// and the 4-byte float makes the datagram 24 bytes.
        /// </summary>
        private void SendVesselLogDatagram(ulong dwlTime, double distance)
        {
            try
            {
                if (!(bool)this.saveVesselLogDatagram)
                {
                    return;
                }
                DateTime time = DateTime.FromFileTime((long)dwlTime).ToUniversalTime();
                byte[] distanceBytes = BitConverter.GetBytes((float)distance);
                // The vessel log header also carries the UTC date as "yyMMdd" and ends with a
                // comma and a space before the float distance.
                byte[] headerBytes = Encoding.ASCII.GetBytes("VL," + time.ToString("HHmmssff") + "," + time.ToString("yyMMdd") + ", ");
                byte[] datagram = new byte[headerBytes.Length + distanceBytes.Length];
                headerBytes.CopyTo(datagram, 0);
                distanceBytes.CopyTo(datagram, headerBytes.Length);
                this.SendBuffer(datagram);
            }
            catch (Exception exception)
            {
                if ((int)this.debug != 0)
                {
                    MsgLog.LogDebugMessage(exception.ToString());
                }
            }
        }

        /// <summary>
        /// Sends sample data in numbered blocks. This method checks no save flag: samples arrive
        /// only while their subscription is open, and the save flags open and close those
        /// subscriptions.
        /// </summary>
        private void SendSampleDatagram(int nChannelNumber, ulong dwlTime, byte[] sampleData, string dgType)
        {
            try
            {
                DateTime gmtTime = DateTime.FromFileTime((long)dwlTime).ToUniversalTime();
                StructSampleDg dg = new StructSampleDg();
                // The header is the type letter and the channel number, for example "W1" for power
                // on channel 1.
                string fieldText = dgType + nChannelNumber.ToString();
                dg.Header = new byte[2];
                int index = 0;
                while (true)
                {
                    // Only the first two characters of type + channel number are copied into the
                    // 2-byte header. A channel number of 10 or more keeps only its first digit.
                    if (index < dg.Header.Length)
                    {
                        dg.Header[index] = Convert.ToByte(fieldText[index]);
                        index++;
                        continue;
                    }
                    dg.Separator1 = ',';
                    // "HHmmssff" always yields exactly 8 characters, which matches the 8-byte
                    // PingTime array the serializer expects.
                    fieldText = gmtTime.ToString("HHmmssff");
                    dg.PingTime = new byte[8];
                    for (index = 0; index < dg.PingTime.Length; index++)
                    {
                        dg.PingTime[index] = Convert.ToByte(fieldText[index]);
                    }
                    dg.Separator2 = ',';
                    // Block number, offset and size start at 0 for every call, so numbering
                    // restarts with each ping.
                    dg.nBlockNumber = 0;
                    dg.nOffset = 0;
                    dg.nNoOfBytes = 0;
                    int bytesLeft = sampleData.Length;
                    int srcOffset = 0;
                    // The samples are split into blocks of at most 1454 (0x5ae) bytes, one
                    // datagram each. Empty sample data sends nothing.
                    while (bytesLeft > 0)
                    {
                        if (bytesLeft > 0x5ae)
                        {
                            dg.nNoOfBytes = (ushort)0x5ae;
                            bytesLeft -= 0x5ae;
                        }
                        else
                        {
                            dg.nNoOfBytes = (ushort)bytesLeft;
                            // The last block is marked by setting the top bit of the block number.
                            // For example, 3000 bytes go out as block 0 (1454 bytes), block 1
                            // (1454 bytes) and block 0x8002 (92 bytes).
                            dg.nBlockNumber = (ushort)(dg.nBlockNumber | 0x8000);
                            bytesLeft = 0;
                        }
                        // The header is serialized again for each block because its block number,
                        // offset and size change from one block to the next.
                        byte[] headerBytes = RawSerializing.Serialize(dg);
                        byte[] datagram = new byte[headerBytes.Length + dg.nNoOfBytes];
                        headerBytes.CopyTo(datagram, 0);
                        Array.Copy(sampleData, srcOffset, datagram, headerBytes.Length, (int)dg.nNoOfBytes);
                        this.SendBuffer(datagram);
                        // The increment also runs after the last block, but the loop ends there,
                        // so the flagged number is never used again.
                        ushort blockNumber = dg.nBlockNumber;
                        dg.nBlockNumber = (ushort)(blockNumber + 1);
                        // nOffset is a ushort, so it wraps modulo 65536. After 45 full blocks the
                        // offset goes from 65430 to 1348.
                        dg.nOffset += 0x5ae;
                        srcOffset += 0x5ae;
                    }
                    break;
                }
            }
            catch (Exception exception)
            {
                if ((int)this.debug != 0)
                {
                    MsgLog.LogDebugMessage(exception.ToString());
                }
            }
        }

        /// <summary>
        /// Builds and sends one text parameter datagram for a channel from its stored fields. The
        /// method has no try block, so an exception here, for example from an out-of-range channel
        /// index, reaches the caller's handler.
        /// </summary>
        private void SendParameterTransceiverDatagram(ulong dwlTime, int channelIndex, string datagramType, string parameter)
        {
            if ((bool)this.saveParameterDatagram)
            {
                DateTime gmtTime = DateTime.FromFileTime((long)dwlTime).ToUniversalTime();
                Channel channel = this.channelList[channelIndex];
                // The text has the form "PE|PR,<HHmmssff>,/TRANSCEIVER MENU/Transceiver-<n>
                // Menu/<name>=<value>". "PE" marks an update driven by a change, and "PR" marks a
                // reply to a request.
                string prefix = datagramType + "," + gmtTime.ToString("HHmmssff") + ",/TRANSCEIVER MENU/Transceiver-" + (channelIndex + 1).ToString() + " Menu/" + parameter + "=";
                string valueText = "";
                double depth = 0.0;
                if (this.ownShipManagerTransducerDepth != null)
                {
                    // The depth is fetched for every parameter, but only "Transducer Depth" uses
                    // it. It stays 0 when no depth provider is set.
                    depth = this.ownShipManagerTransducerDepth.GetTransducerDepthBelowSurface(channel.id, dwlTime, true);
                }
                switch (parameter)
                {
                    case "Absorption Coef.":
                        // Absorption is scaled by 1000 and sent with the unit "dBkm". For example,
                        // 0.01 becomes "10.00 dBkm".
                        valueText = (channel.absorptionCoefficient * 1000.0).ToString("F2", this.cultureInfo) + " dBkm";
                        break;

                    case "Alongship Offset":
                        valueText = channel.angleOffsetAlongship.ToString("F2", this.cultureInfo) + " dg";
                        break;

                    case "Athw.ship Offset":
                        valueText = channel.angleOffsetAthwartship.ToString("F2", this.cultureInfo) + " dg";
                        break;

                    case "Angle Sens.Along":
                        valueText = channel.angleSensitivityAlongship.ToString("F2", this.cultureInfo);
                        break;

                    case "Angle Sens.Athw.":
                        valueText = channel.angleSensitivityAthwartship.ToString("F2", this.cultureInfo);
                        break;

                    case "Bandwidth":
                        // Bandwidth is rounded to whole hertz. For example, 2425.6 becomes "2426
                        // Hz".
                        valueText = channel.bandWidth.ToString("F0", this.cultureInfo) + " Hz";
                        break;

                    case "3 dB Beamw.Along":
                        valueText = channel.beamWidthAlongship.ToString("F2", this.cultureInfo) + " dg";
                        break;

                    case "3 dB Beamw.Athw.":
                        valueText = channel.beamWidthAthwartship.ToString("F2", this.cultureInfo) + " dg";
                        break;

                    case "2-Way Beam Angle":
                        valueText = channel.equivalentBeamAngle.ToString("F2", this.cultureInfo) + " dB";
                        break;

                    case "Frequency":
                        // Frequency is sent in kHz with no decimals. For example, 38000 becomes
                        // "38 kHz".
                        valueText = (channel.frequency / 1000.0).ToString("F0", this.cultureInfo) + " kHz";
                        break;

                    case "TS Transd. Gain":
                        valueText = channel.gain.ToString("F2", this.cultureInfo) + " dB";
                        break;

                    // The mode text is taken from the channel's name array. The index check
                    // repeats the one in NotifyValueChanged, so an index outside 0 to 2 reports
                    // "Active".
                    case "Mode":
                        if ((channel.modeIndex < 0) || (channel.modeIndex >= channel.mode.Length))
                        {
                            valueText = channel.mode[0];
                            break;
                        }
                        valueText = channel.mode[channel.modeIndex];
                        break;

                    case "Max. Power":
                        // Power is rounded to whole watts. For example, 1000 becomes "1000 W".
                        valueText = channel.power.ToString("F0", this.cultureInfo) + " W";
                        break;

                    case "Pulse Length":
                        // Pulse length is sent in milliseconds. For example, 0.001024 becomes
                        // "1.024 ms".
                        valueText = (1000.0 * channel.pulseDuration).ToString("F3", this.cultureInfo) + " ms";
                        break;

                    case "Sv Transd. Gain":
                        // The Sv gain is reported as gain plus the sa correction. For example,
                        // 25.00 + (-0.70) gives "24.30 dB".
                        valueText = (channel.gain + channel.saCorrection).ToString("F2", this.cultureInfo) + " dB";
                        break;

                    case "Sample Interval":
                        {
                            // Sample interval in metres is t * c / 2. For example, 0.000128 s *
                            // 1500 m/s / 2 = 0.0960 m.
                            double sampleIntervalMetres = (channel.sampleInterval * this.soundVelocity) / 2.0;
                            valueText = sampleIntervalMetres.ToString("F4", this.cultureInfo) + " m";
                            break;
                        }
                    case "Transducer Depth":
                        valueText = depth.ToString("F2", this.cultureInfo) + " m";
                        break;

                    case "Transducer Type":
                        // The name is sent as stored. A null name makes the text end right after
                        // the '='.
                        valueText = channel.transducerName;
                        break;

                    default:
                        MsgLog.LogDebugMessage("EthernetOutput:SendParameterTransceiverDatagram: Unknown parameter: " + parameter);
                        // An unknown parameter empties the prefix, so nothing is sent.
                        prefix = "";
                        break;
                }
                if (prefix.Length > 0)
                {
                    this.SendBuffer(Encoding.ASCII.GetBytes(prefix + valueText));
                }
            }
        }

        /// <summary>
        /// Sound velocity goes under the utility menu path with no channel number and is rounded to
        /// whole m/s. For example, 1494.6 becomes "1495 m/s".
        /// </summary>
        private void SendParameterSoundVelocityDatagram(ulong dwlTime, string datagramType, double soundVelocity)
        {
            if ((bool)this.saveParameterDatagram)
            {
                DateTime gmtTime = DateTime.FromFileTime((long)dwlTime).ToUniversalTime();
                string s = datagramType + "," + gmtTime.ToString("HHmmssff") + ",/UTILITY MENU/Sound Velocity=";
                s = s + soundVelocity.ToString("F0", this.cultureInfo) + " m/s";
                this.SendBuffer(Encoding.ASCII.GetBytes(s));
            }
        }

        /// <summary>
        /// Same text pattern as the transceiver parameters, under the TS detection menu. The
        /// channel index sets only the menu number in the text.
        /// </summary>
        private void SendParameterTSDetectionDatagram(ulong dwlTime, int channelIndex, string datagramType, string parameter)
        {
            if ((bool)this.saveParameterDatagram)
            {
                DateTime gmtTime = DateTime.FromFileTime((long)dwlTime).ToUniversalTime();
                Channel channel = this.channelList[channelIndex];
                string prefix = datagramType + "," + gmtTime.ToString("HHmmssff") + ",/TS DETECTION MENU/TS Detection-" + (channelIndex + 1).ToString() + " Menu/" + parameter + "=";
                string valueText = "";
                switch (parameter)
                {
                    case "Min. Value":
                        // The TS detection values come from this object's own parameters, so they
                        // are the same for every channel index.
                        valueText = ((double)this.echoTraceMinTsValue).ToString("F0", this.cultureInfo) + " dB";
                        break;

                    case "Min. Echo Length":
                        valueText = ((double)this.echoTraceMinEchoLength).ToString("F1", this.cultureInfo);
                        break;

                    case "Max. Echo Length":
                        valueText = ((double)this.echoTraceMaxEchoLength).ToString("F1", this.cultureInfo);
                        break;

                    case "Max. Gain Comp.":
                        // Gain compensation and phase deviation use one decimal. For example, 6
                        // becomes "6.0 dB".
                        valueText = ((double)this.echoTraceMaxGainComp).ToString("F1", this.cultureInfo) + " dB";
                        break;

                    case "Max. Phase Dev.":
                        valueText = ((double)this.echoTraceMaxPhaseDev).ToString("F1", this.cultureInfo) + " dB";
                        break;

                    default:
                        MsgLog.LogDebugMessage("EthernetOutput:SendParameterTransceiverDatagram: Unknown parameter: " + parameter);
                        prefix = "";
                        break;
                }
                if (prefix.Length > 0)
                {
                    this.SendBuffer(Encoding.ASCII.GetBytes(prefix + valueText));
                }
            }
        }

        /// <summary>
        /// Every datagram passes through here. The UDP send needs a socket and network output
        /// enabled. The file write needs only the storage manager's save flag, so the two outputs
        /// are switched on and off separately.
        /// </summary>
        private void SendBuffer(byte[] buf)
        {
            try
            {
                // The lock serialises socket use between the notification callbacks and the
                // parameter request thread, which both call SendBuffer.
                lock (this)
                {
                    if ((this.udpSocket != null) && (bool)this.enableEK500EthernetOutput)
                    {
                        int packetLength = this.udpSocket.SendTo(buf, buf.Length, SocketFlags.None, this.remoteEndPoint);
                        // Debug level 2 logs every datagram sent. Other non-zero levels only log
                        // events and errors.
                        if ((int)this.debug == 2)
                        {
                            DateTime now = DateTime.Now;
                            MsgLog.LogDebugMessage("EthernetOutput:SendBuffer " + now.ToString("HHmmssfff") + " sent " + packetLength + " bytes to " + (string)this.destIPAddress + ":" + this.destPort);
                        }
                    }
                }
                // The file copy is written under the same lock and regardless of whether network
                // output is enabled. A datagram can therefore go to the file even when the socket
                // is off.
                if (this.sounderStorageManager is IParameterProvider _provider)
                {
                    object parameter = null;
                    parameter = _provider.GetParameter(EKText.SaveEK500String);
                    // The storage manager's save flag is read again for every datagram, so a
                    // change takes effect on the next datagram without waiting for a notification.
                    if (parameter is int && (int)parameter == 1)
                    {
                        // The file is opened lazily on the first datagram after saving turns on.
                        // Close() sets it back to null, so the next save session starts a new
                        // file.
                        lock (this)
                        {
                            if (this.fsEK500 == null)
                            {
                                parameter = _provider.GetParameter(EKText.FilePathString);
                                // A null file path throws here. The catch logs it when debug is
                                // on, fsEK500 stays null, and the next datagram tries to open the
                                // file again.
                                string path = parameter.ToString();
                                DateTime now = DateTime.Now;
                                ulong time = (ulong)now.ToFileTime();
                                string fileName = this.ConstructFileName(path, time, "dg");
                                // FileMode.Create truncates an existing file. Two sessions started in
                                // the same UTC second therefore share a name, and the second one
                                // overwrites the first.
                                this.fsEK500 = new FileStream(fileName, FileMode.Create);
                            }
                            if (this.fsEK500 != null)
                            {
                                // Each record is a 4-byte length in machine byte order, followed by
                                // the datagram bytes. Flushing after every record keeps the file
                                // readable up to the last datagram written.
                                byte[] bytes = BitConverter.GetBytes(buf.Length);
                                this.fsEK500.Write(bytes, 0, bytes.Length);
                                this.fsEK500.Write(buf, 0, buf.Length);
                                this.fsEK500.Flush();
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                if ((int)this.debug != 0)
                {
                    MsgLog.LogDebugMessage(exception.ToString());
                }
            }
        }

        /// <summary>
        /// Returns "lat,N|S,lon,E|W" using the format strings given. The navigation datagram passes
        /// "0000.0000" and "00000.0000", so latitude has at least four integer digits and longitude
        /// at least five.
        /// </summary>
        public static string Position2String(double latitude, double longitude, string formatLatitude, string formatLongitude)
        {
            string latitudeHemisphere = "N";
            // The DDMM value keeps the sign of the input, so the hemisphere letter is chosen
            // afterwards and the magnitude is made positive. For example, -1015 is written as
            // "1015.0000,S".
            latitude = Pos2Deg(latitude);
            if (latitude < 0.0)
            {
                latitudeHemisphere = "S";
                latitude = -latitude;
            }
            string longitudeHemisphere = "E";
            longitude = Pos2Deg(longitude);
            if (longitude < 0.0)
            {
                longitudeHemisphere = "W";
                longitude = -longitude;
            }
            // The invariant culture always gives a '.' decimal separator whatever the machine
            // locale is. The format pads with zeros, so 5930.5 becomes "5930.5000" and a longitude
            // of 1015 becomes "01015.0000".
            return (latitude.ToString(formatLatitude, CultureInfo.InvariantCulture.NumberFormat) + "," + latitudeHemisphere + "," + longitude.ToString(formatLongitude, CultureInfo.InvariantCulture.NumberFormat) + "," + longitudeHemisphere);
        }

        private static double Pos2Deg(double pos)
        {
            // This converts decimal degrees into degrees times 100 plus minutes. The int cast
            // truncates toward zero, so the fraction keeps the sign of the input. For example,
            // 59.5 becomes 5900 + 30 = 5930, and -10.25 becomes -1000 - 15 = -1015.
            double minutes = 60.0 * (pos - ((int)pos));
            return ((100 * ((int)pos)) + minutes);
        }

        /// <summary>
        /// The path and the name are joined with '/'. A path that already ends in '/' therefore
        /// gives "//" in the result.
        /// </summary>
        private string ConstructFileName(string path, ulong dwlTime, string extension)
        {
            DateTime utctime = DateTime.FromFileTime((long)dwlTime).ToUniversalTime();
            // The file name comes from UTC time. For example, a start at 14:05:09 UTC gives
            // "D20240101-T140509.dg" in the configured path.
            string baseName = "D" + utctime.ToString("yyyyMMdd") + "-T" + utctime.ToString("HHmmss");
            return (path + "/" + baseName + "." + extension);
        }

        /// <summary>
        /// Builds a fresh UDP socket and endpoint from the current parameters. The socket is not
        /// bound here, so SendTo binds it to an ephemeral local port on the first send.
        /// </summary>
        private void InitializeCommunication()
        {
            try
            {
                IPAddress address;
                // Re-initialising always replaces the socket, so any change to the address, port
                // or mode takes effect.
                if (this.udpSocket != null)
                {
                    this.udpSocket.Close();
                    this.udpSocket = null;
                }
                this.udpSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                // Mode 1 needs the broadcast option so that broadcast destination addresses can be
                // sent to.
                if ((int)this.communicationMode == 1)
                {
                    this.udpSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, true);
                }
                // An empty destination falls back to loopback.
                if (((string)this.destIPAddress == "") || ((string)this.destIPAddress == string.Empty))
                {
                    this.remoteEndPoint = new IPEndPoint(IPAddress.Loopback, (int)this.destPort);
                }
                else
                {
                    // IPAddress.Parse throws on malformed text. The catch then logs a warning and
                    // leaves remoteEndPoint unchanged.
                    address = IPAddress.Parse((string)this.destIPAddress);
                    this.remoteEndPoint = new IPEndPoint(address, (int)this.destPort);
                }
            }
            catch (SocketException exception)
            {
                // This one socket error code is logged at debug level. Every other socket error is
                // logged as a warning.
                if (exception.ErrorCode == 0x2751)
                {
                    MsgLog.LogDebugMessage(exception.ToString());
                }
                else
                {
                    MsgLog.LogWarningMessage(exception.ToString());
                }
            }
            catch (Exception exception)
            {
                MsgLog.LogWarningMessage(exception.ToString());
            }
        }

        /// <summary>
        /// Packs a signed angle byte into the form this output uses. The halving means the
        /// magnitudes 0 and 1 map alike, so -1 gives 0x80 and 1 gives 0. For -128, the int negation
        /// gives 128, 128 &gt;&gt; 1 = 64, 64 | 0x80 = 0xC0, and 0xC0 &amp; 0xbf = 0x80.
        /// </summary>
        public static sbyte Convert2EK500Angle(sbyte Angle)
        {
            if (Angle < 0)
            {
                // A negative angle is stored as its halved magnitude in the low six bits with bit
                // 7 set and bit 6 cleared. For example, -10 becomes 10 >> 1 = 5, then 5 | 0x80 =
                // 0x85, then 0x85 & 0xbf = 0x85.
                return (sbyte)((((-Angle) >> 1) | 0x80) & 0xbf);
            }
            // A positive angle is halved and kept in the low six bits, so bits 6 and 7 stay clear.
            // For example, 10 becomes 5 and 127 becomes 63 (0x3f).
            return (sbyte)(((Angle >> 1) & 0x3f));
        }

        /// <summary>
        /// Called when the storage save flag changes and on every write to the enable flag. For
        /// example, with network output on, saving off and the licence allowed, the close block is
        /// skipped and OpenSubscriptions reissues everything whose save flag is set.
        /// </summary>
        private void CheckOpenCloseSubscriptions()
        {
            bool flag = false;
            if (this.sounderStorageManager is IParameterProvider _provider)
            {
                object parameter = null;
                parameter = _provider.GetParameter(EKText.SaveEK500String);
                // File saving counts as on only when the storage manager's parameter is exactly
                // the int 1. Any other type or value, including null, counts as off.
                if (parameter is int && (int)parameter == 1)
                {
                    flag = true;
                }
            }
            // Subscriptions close when both network output and file saving are off, or when the
            // option is not allowed. Both blocks can run on one call, which closes and then
            // reopens the subscriptions.
            if ((!flag && !(bool)this.enableEK500EthernetOutput) || !(bool)this.allowEOutput)
            {
                this.CloseSubscriptions();
            }
            // '|' binds tighter than '&&', so this reads (enabled | fileSaving) && allowed.
            // Subscriptions open when network output or file saving is on, and only while the
            // option is allowed.
            if ((bool)this.enableEK500EthernetOutput | flag && (bool)this.allowEOutput)
            {
                this.OpenSubscriptions();
            }
        }

        /// <summary>
        /// Blocks on UDP port 2000 and answers parameter requests until Stop aborts the thread or
        /// an exception ends the loop. Answers go through the same SendBuffer path as other
        /// datagrams, so they reach the configured destination rather than the sender.
        /// </summary>
        public void ParameterRequestThread()
        {
            if ((int)this.debug != 0)
            {
                MsgLog.LogDebugMessage("EthernetOutput: " + Thread.CurrentThread.Name + " started");
            }
            UdpClient client = null;
            try
            {
                byte[] bytes;
                string request;
                bool handled;
                bool isRequest;
                IPEndPoint remoteEP = null;
                // Parameter requests are received on UDP port 2000 (0x7d0), on all local
                // interfaces.
                client = new UdpClient(0x7d0);
                while (true)
                {
                    // Receive fills remoteEP with the sender's address, which is used only in the
                    // log message.
                    bytes = client.Receive(ref remoteEP);
                    // ASCII decoding turns bytes above 127 into '?', which can still pass the
                    // prefix checks below.
                    request = Encoding.ASCII.GetString(bytes);
                    handled = false;
                    isRequest = false;
                    // Only text starting with "/" is treated as a request. Any other datagram is
                    // ignored and, when debug is on, logged.
                    if (request.StartsWith("/"))
                    {
                        isRequest = true;
                        DateTime now = DateTime.Now;
                        ulong dwlTime = (ulong)now.ToFileTime();
                        // The "/TR" and "/TS" prefixes are compared case-insensitively, but the
                        // parameter names below are matched with case-sensitive IndexOf.
                        if (request.ToUpper().StartsWith("/TR"))
                        {
                            for (int i = 0; i < this.channelList.Count; i++)
                            {
                                // The channel is chosen by whether its 1-based number appears
                                // anywhere after the first character of the request.
                                if (request.IndexOf((i + 1).ToString()) > 0)
                                {
                                    // The first parameter name found wins, so the order of these
                                    // checks decides which parameter is answered.
                                    if (request.IndexOf("Absorption Coef.") > 0)
                                    {
                                        handled = true;
                                        this.SendParameterTransceiverDatagram(dwlTime, i, "PR", "Absorption Coef.");
                                    }
                                    else if (request.IndexOf("Alongship Offset") > 0)
                                    {
                                        handled = true;
                                        this.SendParameterTransceiverDatagram(dwlTime, i, "PR", "Alongship Offset");
                                    }
                                    else if (request.IndexOf("Athw.ship Offset") > 0)
                                    {
                                        handled = true;
                                        this.SendParameterTransceiverDatagram(dwlTime, i, "PR", "Athw.ship Offset");
                                    }
                                    else if (request.IndexOf("Angle Sens.Along") > 0)
                                    {
                                        handled = true;
                                        this.SendParameterTransceiverDatagram(dwlTime, i, "PR", "Angle Sens.Along");
                                    }
                                    else if (request.IndexOf("Angle Sens.Athw.") > 0)
                                    {
                                        handled = true;
                                        this.SendParameterTransceiverDatagram(dwlTime, i, "PR", "Angle Sens.Athw.");
                                    }
                                    else if (request.IndexOf("Bandwidth") > 0)
                                    {
                                        handled = true;
                                        this.SendParameterTransceiverDatagram(dwlTime, i, "PR", "Bandwidth");
                                    }
                                    else if (request.IndexOf("3 dB Beamw.Along") > 0)
                                    {
                                        handled = true;
                                        this.SendParameterTransceiverDatagram(dwlTime, i, "PR", "3 dB Beamw.Along");
                                    }
                                    else if (request.IndexOf("3 dB Beamw.Athw.") > 0)
                                    {
                                        handled = true;
                                        this.SendParameterTransceiverDatagram(dwlTime, i, "PR", "3 dB Beamw.Athw.");
                                    }
                                    else if (request.IndexOf("2-Way Beam Angle") > 0)
                                    {
                                        handled = true;
                                        this.SendParameterTransceiverDatagram(dwlTime, i, "PR", "2-Way Beam Angle");
                                    }
                                    else if (request.IndexOf("Frequency") > 0)
                                    {
                                        handled = true;
                                        this.SendParameterTransceiverDatagram(dwlTime, i, "PR", "Frequency");
                                    }
                                    else if (request.IndexOf("TS Transd. Gain") > 0)
                                    {
                                        handled = true;
                                        this.SendParameterTransceiverDatagram(dwlTime, i, "PR", "TS Transd. Gain");
                                    }
                                    else if (request.IndexOf("Mode") > 0)
                                    {
                                        handled = true;
                                        this.SendParameterTransceiverDatagram(dwlTime, i, "PR", "Mode");
                                    }
                                    else if (request.IndexOf("Max. Power") > 0)
                                    {
                                        handled = true;
                                        this.SendParameterTransceiverDatagram(dwlTime, i, "PR", "Max. Power");
                                    }
                                    else if (request.IndexOf("Pulse Length") > 0)
                                    {
                                        handled = true;
                                        this.SendParameterTransceiverDatagram(dwlTime, i, "PR", "Pulse Length");
                                    }
                                    else if (request.IndexOf("Sv Transd. Gain") > 0)
                                    {
                                        handled = true;
                                        this.SendParameterTransceiverDatagram(dwlTime, i, "PR", "Sv Transd. Gain");
                                    }
                                    else if (request.IndexOf("Sample Interval") > 0)
                                    {
                                        handled = true;
                                        this.SendParameterTransceiverDatagram(dwlTime, i, "PR", "Sample Interval");
                                    }
                                    else if (request.IndexOf("Transducer Depth") > 0)
                                    {
                                        handled = true;
                                        this.SendParameterTransceiverDatagram(dwlTime, i, "PR", "Transducer Depth");
                                    }
                                    else if (request.IndexOf("Transducer Type") > 0)
                                    {
                                        handled = true;
                                        this.SendParameterTransceiverDatagram(dwlTime, i, "PR", "Transducer Type");
                                    }
                                }
                            }
                        }
                        else if (request.ToUpper().StartsWith("/TS"))
                        {
                            // TS detection requests use the same channel test. The values returned
                            // are this object's own thresholds, whichever channel number is asked
                            // for.
                            for (int j = 0; j < this.channelList.Count; j++)
                            {
                                if (request.IndexOf((j + 1).ToString()) > 0)
                                {
                                    if (request.IndexOf("Min. Value") > 0)
                                    {
                                        handled = true;
                                        this.SendParameterTSDetectionDatagram(dwlTime, j, "PR", "Min. Value");
                                    }
                                    else if (request.IndexOf("Min. Echo Length") > 0)
                                    {
                                        handled = true;
                                        this.SendParameterTSDetectionDatagram(dwlTime, j, "PR", "Min. Echo Length");
                                    }
                                    else if (request.IndexOf("Max. Echo Length") > 0)
                                    {
                                        handled = true;
                                        this.SendParameterTSDetectionDatagram(dwlTime, j, "PR", "Max. Echo Length");
                                    }
                                    else if (request.IndexOf("Max. Gain Comp.") > 0)
                                    {
                                        handled = true;
                                        this.SendParameterTSDetectionDatagram(dwlTime, j, "PR", "Max. Gain Comp.");
                                    }
                                    else if (request.IndexOf("Max. Phase Dev.") > 0)
                                    {
                                        handled = true;
                                        this.SendParameterTSDetectionDatagram(dwlTime, j, "PR", "Max. Phase Dev.");
                                    }
                                }
                            }
                        }
                        else if (request.ToUpper().IndexOf("Sound Velocity".ToUpper()) >= 0)
                        {
                            handled = true;
                            this.SendParameterSoundVelocityDatagram(dwlTime, "PR", this.soundVelocity);
                        }
                    }
                    // Without debug, requests that were handled are not logged. Requests that were
                    // recognised but unhandled are always logged as warnings.
                    if ((int)this.debug == 0)
                    {
                        if (handled)
                        {
                            continue;
                        }
                    }
                    string bstrMessage = "Parameter request ";
                    bstrMessage = bstrMessage + (handled ? "executed" : "ignored");
                    bstrMessage = bstrMessage + " from " + remoteEP.Address + ":" + remoteEP.Port + ": " + request;
                    // A datagram that does not start with "/" is never a request. With debug on it
                    // is logged at debug level, and with debug off it is logged at debug level
                    // too, because handled is false.
                    if (isRequest && !handled)
                    {
                        MsgLog.LogWarningMessage(bstrMessage);
                        continue;
                    }
                    MsgLog.LogDebugMessage(bstrMessage);
                }
            }
            catch (ThreadAbortException exception)
            {
                // After an abort the receive socket is closed here, which frees port 2000 for the
                // listener that the next Start creates.
                client.Close();
                if ((int)this.debug != 0)
                {
                    MsgLog.LogDebugMessage(exception.ToString());
                }
            }
            catch (SocketException exception)
            {
                // The code's own message treats this error code as the port already being in use.
                // The thread then ends, but parameterRequestThread stays set, so no new listener
                // starts until Stop clears it.
                if (exception.ErrorCode == 0x2740)
                {
                    string bstrMessage = Thread.CurrentThread.Name + " : Socket address " + 0x7d0 + " already in use";
                    MsgLog.LogWarningMessage(bstrMessage);
                }
                else
                {
                    MsgLog.LogWarningMessage(exception.ToString());
                }
            }
            catch (Exception exception)
            {
                // Any other exception also ends the loop, and with it the thread, after a
                // debug-level log.
                MsgLog.LogDebugMessage(exception.ToString());
            }
            finally
            {
                if ((int)this.debug != 0)
                {
                    MsgLog.LogDebugMessage(Thread.CurrentThread.Name + ": Finally called");
                }
            }
        }

        /// <summary>
        /// Without an options manager the licence flag keeps its current value. A new value is only
        /// stored: subscriptions and the listener change on the next CheckOpenCloseSubscriptions or
        /// Start.
        /// </summary>
        public void VerifyOptionState()
        {
            if (this.optionManager != null)
            {
                // The licence option sets allowEOutput. Only this path can change it.
                this.allowEOutput.Set(this.optionManager.RequestOptionState("EK500_Output"));
            }
        }

        /// <summary>
        /// The object-info members return fixed values. Only Name is backed by a field, and the
        /// Description and ID setters discard what they receive.
        /// </summary>
        public object Owner =>
            null;

        public string CLSID =>
            null;

        public string Description
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        public int ID
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        public object MetaObject =>
            null;

        /// <summary>
        /// Reads and replaces objectName, which starts as the EKText name.
        /// </summary>
        public string Name
        {
            get
            {
                return this.objectName;
            }
            set
            {
                this.objectName = value;
            }
        }

        public int SubObjectsCount =>
            0;

        /// <summary>
        /// Holds the per-channel subscription cookies, where 0 means not subscribed, along with the
        /// latest values and echogram buffers for one transceiver channel.
        /// </summary>
        private class Channel
        {
            public string id;
            public int absorptionCoefficientCookie;
            public int angleOffsetAlongshipCookie;
            public int angleOffsetAthwartshipCookie;
            public int angleSensitivityAlongshipCookie;
            public int angleSensitivityAthwartshipCookie;
            public int beamWidthAlongshipCookie;
            public int beamWidthAthwartshipCookie;
            public int bandWidthCookie;
            public int equivalentBeamAngleCookie;
            public int frequencyCookie;
            public int gainCookie;
            public int modeCookie;
            public int powerCookie;
            public int pulseDurationCookie;
            public int saCorrectionCookie;
            public int sampleIntervalCookie;
            public int transducerNameCookie;
            public int bottomDetectionCookie;
            public int echogramSurfaceCookie;
            public int echogramBottomCookie;
            public int echoTraceCookie;
            public int sampleDataAngleCookie;
            public int sampleDataPowerCookie;
            public int sampleDataComplexCookie;
            public int sampleDataSvCookie;
            public int sampleDataSpCookie;
            /// <summary>
            /// Mode names indexed by modeIndex. Both NotifyValueChanged and the "Mode" case limit
            /// the index to 0 to 2 and fall back to "Active".
            /// </summary>
            public string[] mode = new string[] { "Active", "Passive", "Test" };
            public double absorptionCoefficient;
            public double angleOffsetAlongship;
            public double angleOffsetAthwartship;
            public double angleSensitivityAlongship;
            public double angleSensitivityAthwartship;
            public double beamWidthAlongship;
            public double beamWidthAthwartship;
            public double equivalentBeamAngle;
            public double frequency;
            public double gain;
            public double saCorrection;
            public double pulseDuration;
            public double sampleInterval;
            public double bandWidth;
            public double power;
            public int modeIndex;
            /// <summary>
            /// Time of the latest surface or bottom echogram buffer. The surface callback writes it
            /// just before sending, so the datagram carries the surface time.
            /// </summary>
            public ulong echogramPingTime;
            public string transducerName;
            /// <summary>
            /// Number of valid bytes in each echogram buffer, 0 until the first buffer of that
            /// layer arrives. An early surface echogram therefore goes out with lBottomCount 0 and
            /// no bottom bytes.
            /// </summary>
            public int surfaceEchogramSize;
            public int bottomEchogramSize;
            /// <summary>
            /// Latest bottom detection values, 0 until the first bottom buffer. The echogram
            /// datagram reads the depth from here even when bottom detection is not subscribed.
            /// </summary>
            public double bottomDepth;
            public double bottomReflectivity;
            public byte[] surfaceEchogram;
            public byte[] bottomEchogram;

            public Channel(string id)
            {
                this.id = id;
                // Fixed 1500-byte (0x5dc) echogram buffers hold up to 750 two-byte values for each
                // layer.
                this.surfaceEchogram = new byte[0x5dc];
                this.bottomEchogram = new byte[0x5dc];
            }
        }

        /// <summary>
        /// Pack=1 removes padding, so the fields are laid out back to back in declaration order.
        /// The byte arrays must be created with exactly the SizeConst lengths before serialization.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=1)]
        public struct StructDepthDg
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=2)]
            public byte[] Header;
            public char Separator1;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
            public byte[] PingTime;
            public char Separator2;
            /// <summary>
            /// Depth and reflectivity are stored as 4-byte floats after the second separator,
            /// followed by the transducer number and the athwartship slope.
            /// </summary>
            public float fDepth;
            public float fSs;
            public uint lTransducerNumber;
            public float fSlopeAthwartShip;
        }

        /// <summary>
        /// Starts with the same two header bytes, separators and eight time bytes as the depth
        /// struct. It then holds the TVG type and bottom depth, followed by the upper limit, lower
        /// limit and value count for the pelagic layer and for the bottom layer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=1)]
        public struct StructEchogramDg
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=2)]
            public byte[] Header;
            public char Separator1;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
            public byte[] PingTime;
            public char Separator2;
            /// <summary>
            /// 0 for Sv, 1 for Sp, 2 for Pr, matching the order of enumTVGType, although
            /// SendEchogramDatagram writes the numbers directly.
            /// </summary>
            public uint lTVGType;
            public float fDepth;
            public float fPelagicUpper;
            public float fPelagicLower;
            /// <summary>
            /// The counts hold numbers of two-byte values, not bytes. For example, 1000 surface
            /// bytes are sent with a count of 500.
            /// </summary>
            public uint lPelagicCount;
            public float fBottomUpper;
            public float fBottomLower;
            public uint lBottomCount;
        }

        /// <summary>
        /// nBlockNumber carries the last-block flag in its top bit. nOffset is the byte offset of
        /// the block, modulo 65536.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=1)]
        public struct StructSampleDg
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=2)]
            public byte[] Header;
            public char Separator1;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
            public byte[] PingTime;
            public char Separator2;
            /// <summary>
            /// Sequential blocks of one ping count 0, 1, 2, and the last one has 0x8000 added.
            /// </summary>
            public ushort nBlockNumber;
            public ushort nOffset;
            public ushort nNoOfBytes;
        }

        /// <summary>
        /// The order Sv, Sp, Pr gives 0, 1 and 2, the same numbers that SendEchogramDatagram writes
        /// to lTVGType.
        /// </summary>
        public enum enumTVGType
        {
            Sv,
            Sp,
            Pr
        }
    }
}
