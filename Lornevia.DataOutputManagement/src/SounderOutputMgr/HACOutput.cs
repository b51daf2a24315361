/*
 * Writes echo sounder data to HAC files. A save flag published by the sounder storage manager
 * drives recording: when it turns on, per-channel transceiver and processing parameters, position
 * and sound speed are subscribed on the parameter server, and bottom, sample and single-target
 * data on the processed-data publisher. NotifyValueChanged caches parameter values in Channel
 * objects. NotifyDataChanged opens a file on demand through FileControl and appends packed tuples.
 * A file starts with signature, echo sounder and channel tuples built from the cached values and
 * ends with an end-of-file tuple. AcquireServices must run before StartOperation, which uses the
 * located services.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.DataOutputManagement.SounderOutputMgr
{
    /// <summary>
    /// COM-visible recorder component. It consumes parameters from the parameter server and binary
    /// data from the processed-data publisher. It also exposes its own recording settings as
    /// parameters through the wrapped ParameterProvider, so other components can read and change
    /// which tuple types are written.
    /// </summary>
    [Guid("B18031BE-CC2A-4f03-B296-00C02F9D416C")]
    [ProgId("Lornevia.SounderOutputMgr.HACOutput")]
    [ComVisible(true)]
    public class HACOutput : IObjectRunControl,
        IObjectInfo,
        IParameterSubscriber2,
        IPersistState,
        IOperationControlObserver,
        Lornevia.CommonAndInterfaces.InteropInterfaces.RemoteCommandManagement.IDataSourceObserver,
        Lornevia.CommonAndInterfaces.Interop.ProcessingManagement.IProcessedDataSubscriber,
        IParameterProvider,
        IParameterProviderDN
    {
        /// <summary>
        /// Returned and replaced by the Name property; nothing else in the class reads it.
        /// </summary>
        private string objectName = EKText.HACOutputString;
        /// <summary>
        /// Set by StartOperation. In NotifyValueChanged it picks the replay file creation time
        /// instead of the system clock when the transceiver manager reports a ping time of zero.
        /// </summary>
        private bool replay = false;
        /// <summary>
        /// Invariant culture, so doubles in echo trace subscription strings always use a '.'
        /// decimal point, and the version text in WriteSignatureTuple is parsed the same way on
        /// every machine.
        /// </summary>
        private CultureInfo cultureInfo = CultureInfo.InvariantCulture;
        /// <summary>
        /// Leading segment of every parameter-server path built here, followed by "/" and a manager
        /// name. Replaced by NotifyActiveSourceChanged. Paths are rebuilt from the current value
        /// each time a subscription is opened or closed.
        /// </summary>
        private string serverApplicationPrefix = "Local";
        /// <summary>
        /// Sounder version text, filled by StartOperation. WriteEK60EchoSounderTuple copies it into
        /// Remarks, and WriteSignatureTuple turns its first two numeric parts into
        /// AcquisitionSWVersion; the "0.00" default gives 0.
        /// </summary>
        private string applicationVersion = "0.00";
        /// <summary>
        /// Sounder name, filled by StartOperation. Its first four characters are packed into
        /// AcquisitionSWId of the signature tuple; the empty default leaves that field 0.
        /// </summary>
        private string applicationName = "";
        /// <summary>
        /// Last latitude received. A latitude change writes nothing by itself; it is paired with
        /// the next longitude update, which writes the position tuple.
        /// </summary>
        private double latitude;
        private double longitude;
        /// <summary>
        /// Latest sound speed from the environment subscription, 0 until the first value arrives.
        /// Used only when a file is created: scaled by 10 in the echo sounder tuple, and used to
        /// turn the range start into a start sample.
        /// </summary>
        private double soundSpeed;
        /// <summary>
        /// Every subscription cookie here follows one rule: 0 means no subscription is open, and
        /// any other value identifies the open subscription in notifications.
        /// OpenParameterSubscription refuses to open over a non-zero cookie, and
        /// CloseParameterSubscription resets it to 0.
        /// </summary>
        private int latitudeCookie;
        private int longitudeCookie;
        private int saveHACCookie = 0;
        private int soundSpeedCookie = 0;
        private IComponentIntegrator2 integrator;
        private IParameterServerDN parameterServer;
        /// <summary>
        /// Publisher of processed data (bottom detection, sample data, single targets). It is
        /// located under the processing manager's service type and cast with 'as', so it is null if
        /// that service lacks the publisher interface; every data subscription method then does
        /// nothing.
        /// </summary>
        private Lornevia.CommonAndInterfaces.Interop.ProcessingManagement.IProcessedDataPublisher processedDataServer;
        private Lornevia.CommonAndInterfaces.Interop.OwnShip.IOwnShipSubscription ownShip;
        private Lornevia.CommonAndInterfaces.Interop.SounderStorageManagement.ISounderStorageManager sounderStorageManager;
        private Lornevia.CommonAndInterfaces.Interop.TransceiverManagement.ITransceiverManager transceiverManager;
        /// <summary>
        /// Gives the transducer depth below the surface per channel and time. When null, a depth of
        /// 0 is used in every tuple that needs one.
        /// </summary>
        private IOwnShipTransducerDepth ownShipManagerTransducerDepth;
        /// <summary>
        /// Open HAC file, or null when none is open. FileControl creates it on the first data after
        /// recording starts, and CloseHACFile closes and clears it. Writes to it are serialized by
        /// the lock in WriteBufferToFile.
        /// </summary>
        private FileStream fsHAC;
        /// <summary>
        /// Mirror of the storage manager's save-HAC parameter. Every write goes through
        /// WriteBufferToFile, which drops data while this is false; the ping and single-target
        /// writers also return early.
        /// </summary>
        private bool saveHAC;
        /// <summary>
        /// Cookie of the channel list request made by GetChannels; a notification carrying it
        /// replaces channelList.
        /// </summary>
        private int channelsCookie = 0;
        /// <summary>
        /// Channels currently known, each holding its own subscription cookies and cached values.
        /// The list is rebuilt from scratch on every channel list notification, which discards the
        /// previous Channel objects together with their cookies.
        /// </summary>
        private List<Channel> channelList = new List<Channel>();
        /// <summary>
        /// Backing store for this component's own parameters. The constructor registers the
        /// parameter fields below in it, and the IParameterProvider members delegate to it.
        /// </summary>
        private ParameterProvider paramProv = new ParameterProvider();
        private BoolParameter saveSampleDataAngleDatagram = new BoolParameter();
        private BoolParameter saveSampleDataPowerDatagram = new BoolParameter();
        private BoolParameter saveSampleDataSvDatagram = new BoolParameter();
        private BoolParameter saveSampleDataSpDatagram = new BoolParameter();
        private BoolParameter saveEchoTraceDatagram = new BoolParameter();
        private BoolParameter savePositionTuple = new BoolParameter();
        /// <summary>
        /// Length of the recorded range; the next field holds its start. Both are embedded in every
        /// sample data and echo trace subscription string, so SetParameter_r rebuilds those
        /// subscriptions when either changes.
        /// </summary>
        private IntParameter rangeSurface = new IntParameter();
        private IntParameter rangeSurfaceStart = new IntParameter();
        private DoubleParameter echoTraceMinEchoLength = new DoubleParameter();
        private DoubleParameter echoTraceMaxEchoLength = new DoubleParameter();
        private DoubleParameter echoTraceMinTsValue = new DoubleParameter();
        private DoubleParameter echoTraceMaxPhaseDev = new DoubleParameter();
        private DoubleParameter echoTraceMaxGainComp = new DoubleParameter();
        private DoubleParameter echoTraceMinSpacing = new DoubleParameter();
        /// <summary>
        /// Size limit that FileControl compares with the file position. A value of 0 or less turns
        /// rollover off.
        /// </summary>
        private IntParameter maxFileSize = new IntParameter();
        private string maxFileSizeString = EKText.HACFileMaxSizeString;
        /// <summary>
        /// Switch for debug logging. Most catch blocks log regardless of it, but the ping and
        /// single-target writers log their exceptions only when it is on.
        /// </summary>
        private IntParameter debug = new IntParameter();

        #region C++ class Structures

        /// <summary>
        /// Time split into whole seconds and a fraction, as produced by GetANSILocalTime. Its two
        /// fields are copied into the tuples one by one, so its own layout never reaches the file.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
        private struct StructTimeANSI
        {
            public UInt16 TimeFraction;
            public UInt32 Time;
        }

        /// <summary>
        /// Pack = 1 removes padding from the marshaled layout, so field order and sizes give the
        /// exact bytes on disk: 4+2+2+4+2+2+2+2+40+4+4 = 68. That is TupleSize 58 plus the 10 bytes
        /// of TupleSize, TupleType and BackLink. The same relation holds for every tuple struct in
        /// this region. The writers rely on it by setting BackLink to TupleSize + 10, the full
        /// tuple length.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
        private struct StructEK60EchoSounderTuple
        {
            public UInt32 TupleSize;
            public UInt16 TupleType;
            public UInt16 NoOfSWChannels;
            public UInt32 EchoSounderDocumentIdentifier;
            public UInt16 SoundSpeed;
            public UInt16 PingMode;
            public UInt16 PingInterval;
            public UInt16 Space;
            /// <summary>
            /// ByValTStr marshals the string as a fixed 40-byte ANSI field. Longer text is cut to
            /// fit and shorter text is null-filled, so the tuple length never varies.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
            public string Remarks;
            public Int32 TupleAttribute;
            public UInt32 BackLink;
        }

        /// <summary>
        /// 268 packed bytes, which is TupleSize 258 plus 10. The three fixed text fields (48, 30
        /// and 30 bytes) and the 40-byte Remarks take 148 of them. The numeric fields hold channel
        /// values that WriteEK60ChannelTuple scales to integers.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
        private struct StructEK60ChannelTuple
        {
            public UInt32 TupleSize;
            public UInt16 TupleType;
            public UInt16 ChannelParentIdentifier;
            public UInt32 EchoSounderDocumentIdentifer;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 48)]
            public string ChannelName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
            public string TransceiverSWVersion;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
            public string TransducerName;
            public UInt32 TimeSampleInterval;
            public UInt16 DataType;
            public UInt16 TransducerBeamType;
            public UInt32 AcousticFrequency;
            public UInt32 TransducerInstallationDepth;
            public UInt32 StartSample;
            public UInt16 PlatformIdentifier;
            public UInt16 TransducerShape;
            public Int32 TransducerFaceAlongshipAngleOffset;
            public Int32 TransducerFaceAthwarthipAngleOffset;
            public Int32 TransducerRotationAngle;
            public Int32 TransducerMainBeamAxisAlongshipAngleOffset;
            public Int32 TransducerMainBeamAxisAthwartshipAngleOffset;
            public UInt32 AbsorptionCoefficient;
            public UInt32 PulseDuration;
            public UInt32 BandWidth;
            public UInt32 TransmissionPower;
            public UInt32 TransducerAlongshipAngleSensitivity;
            public UInt32 TransducerAthwartshipAngleSensitivity;
            public UInt32 TransducerAlongship3dBBeamWidth;
            public UInt32 TransducerAthwartship3dBBeamWidth;
            public Int32 TransducerEquivalentTwoWayBeamAngle;
            public UInt32 TransducerGain;
            public Int32 TransducersACorrection;
            public UInt32 BottomDetectionMinimumDepth;
            public UInt32 BottomDetectionMaximumDepth;
            public Int32 BottomDetectionMinimumLevel;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
            public string Remarks;
            public Int32 TupleAttribute;
            public UInt32 BackLink;
        }

        /// <summary>
        /// Written as DataType in each channel tuple: Angle 0, Power 1, Sv 2, Sp 3, Complex 4. The
        /// values are implicit, so reordering the members changes what is written.
        /// </summary>
        private enum enumSampleDataType : int
        {
            Angle = 0,
            Power,
            Sv,
            Sp,
            Complex
        }

        /// <summary>
        /// 32-byte header for a ping of 16-bit sample entries (TupleSize 22 plus 10).
        /// WritePingU16Tuple splits the serialized struct and inserts the variable sample block
        /// between DetectedBottomRange and TupleAttribute.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
        private struct StructPingU16Tuple
        {
            public UInt32 TupleSize;
            public UInt16 TupleType; // Value1 for PowerU16 and Angle16SampleU16
            public UInt16 TimeFraction;
            public UInt32 Time;
            public UInt16 ChannelParentIdentifier;
            public UInt16 TransmitterMode;
            public UInt32 PingNumber;
            public Int32 DetectedBottomRange;
            public Int32 TupleAttribute;
            public UInt32 BackLink;
        }

        /// <summary>
        /// 64 packed bytes, TupleSize 54 plus 10. Carries the echo trace detection settings, each
        /// scaled by 100, for the sub-channel that single-target tuples point to.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct SingleTargetParametersSubChannelTuple
        {
            public UInt32 TupleSize;
            public UInt16 TupleType;
            public UInt16 TimeFraction;
            public UInt32 Time;
            public UInt16 ParentSoftwareChannelIdentifier;
            public UInt16 SubChannelParentIdentifier;
            public UInt16 ThresholdValue;
            public UInt16 MinimumEchoLength;
            public UInt16 MaximumEchoLength;
            public UInt16 MaximumGainCompensation;
            public UInt16 MaximumPhaseCompensation;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
            public string Remarks;
            public Int32 TupleAttribute;
            public UInt32 BackLink;
        };

        /// <summary>
        /// 44-byte header (TupleSize 34 plus 10). As with the ping tuple, WriteSingleTargetTuple
        /// splices the single-target payload in before TupleAttribute.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct SingleTargetTuple
        {
            public UInt32 TupleSize;
            public UInt16 TupleType;
            public UInt16 TimeFraction;
            public UInt32 Time;
            public UInt16 ParentChannelId;
            public UInt16 Space;
            public UInt32 PingNumber;
            public UInt32 StartRange;
            public UInt32 EndRange;
            public Int32 BottomRange;
            public UInt32 NoOfDetectedSingleTargets;
            public Int32 TupleAttribute;
            public UInt32 BackLink;
        };

        /// <summary>
        /// 36 bytes, TupleSize 26 plus 10. Latitude and longitude are stored as integer millionths
        /// of the values received.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
        public struct StructStandardPositionTuple
        {
            public UInt32 TupleSize;
            public UInt16 TupleType;
            public UInt16 TimeFraction;
            public UInt32 Time;
            public UInt32 GMTTime;
            public UInt16 PositioningSystem;
            public UInt16 Space;
            public Int32 Latitude;
            public Int32 Longitude;
            public Int32 TupleAttribute;
            public UInt32 BackLink;
        }

        /// <summary>
        /// 24 bytes, TupleSize 14 plus 10. Written once near the start of each file, right after
        /// the leading value that NewHACFile writes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
        private struct StructSignatureTuple
        {
            public UInt32 TupleSize;
            public UInt16 TupleType;
            public UInt16 HACIdentifier;
            public UInt16 HACVersion;
            public UInt16 AcquisitionSWVersion;
            public UInt32 AcquisitionSWId;
            public Int32 TupleAttribute;
            public UInt32 BackLink;
        }

        /// <summary>
        /// 24 bytes, TupleSize 14 plus 10. It is the last tuple of every file closed through
        /// CloseHACFile.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
        private struct StructEndOfFileTuple
        {
            public UInt32 TupleSize;
            public UInt16 TupleType;
            public UInt16 TimeFraction;
            public UInt32 Time;
            public UInt16 ClosingMode;
            public UInt16 Space;
            public Int32 TupleAttribute;
            public UInt32 BackLink;
        }

        /// <summary>
        /// Written as ClosingMode in the end-of-file tuple. Manual is used when the save flag turns
        /// off; Automatic is used by Stop and by size rollover in FileControl.
        /// </summary>
        private enum enumFileClosingMode : int
        {
            Manual,
            Automatic,
            Error
        };

        /// <summary>
        /// Per-channel state: one cookie per subscription (0 when not open), the last value
        /// received for each, the parent channel identifiers assigned when a file is created, and
        /// the latest bottom data. Instances are created only from the channel list, so every
        /// cookie starts at 0.
        /// </summary>
        private class Channel
        {
            public string id;
            public int absorptionCoefficientCookie = 0;
            public int angleOffsetAlongshipCookie = 0;
            public int angleOffsetAthwartshipCookie = 0;
            public int angleSensitivityAlongshipCookie = 0;
            public int angleSensitivityAthwartshipCookie = 0;
            public int beamTypeCookie = 0;
            public int beamWidthAlongshipCookie = 0;
            public int beamWidthAthwartshipCookie = 0;
            public int bandWidthCookie = 0;
            public int equivalentBeamAngleCookie = 0;
            public int frequencyCookie = 0;
            public int gainCookie = 0;
            public int modeCookie = 0;
            public int powerCookie = 0;
            public int pulseDurationCookie = 0;
            public int saCorrectionCookie = 0;
            public int sampleIntervalCookie = 0;
            public int transducerNameCookie = 0;
            public int transceiverSWVersionCookie = 0;
            public int bottomDetectionCookie = 0;
            public int echoTraceCookie = 0;
            public int sampleDataAngleCookie = 0;
            public int sampleDataPowerCookie = 0;
            public int sampleDataSvCookie = 0;
            public int sampleDataSpCookie = 0;
            public int bottomDetectionMinimumDepthCookie = 0;
            public int bottomDetectionMaximumDepthCookie = 0;
            public int bottomDetectionBackstepMinimumLevelCookie = 0;
            /// <summary>
            /// These values arrive through NotifyValueChanged but are read only when NewHACFile
            /// writes the channel tuples. A value that changes while a file is open therefore
            /// reaches only the next file's header.
            /// </summary>
            public double absorptionCoefficient = 0;
            public double angleOffsetAlongship;
            public double angleOffsetAthwartship;
            public double angleSensitivityAlongship = 0;
            public double angleSensitivityAthwartship = 0;
            public double beamWidthAlongship = 0;
            public double beamWidthAthwartship = 0;
            public double equivalentBeamAngle = 0;
            public double frequency = 0;
            public double gain = 0;
            public double saCorrection = 0;
            public double pulseDuration = 0;
            public double sampleInterval = 0;
            public double bandWidth = 0;
            public double power = 0;
            public int beamType = 0;
            public int mode = 0;
            public string transducerName;
            public string transceiverSWVersion;
            /// <summary>
            /// Software channel identifiers in the current file, numbered by NewHACFile across all
            /// channels and 0 until a file has been created. Ping and single-target tuples carry
            /// them so each data tuple can be matched to its channel tuple.
            /// </summary>
            public UInt16 sampleDataPowerParentChannelId = 0;
            public UInt16 sampleDataAngleParentChannelId = 0;
            public UInt16 sampleDataSvParentChannelId = 0;
            public UInt16 sampleDataSpParentChannelId = 0;
            public double bottomDetectionMinimumDepth = 0;
            public double bottomDetectionMaximumDepth = 0;
            public double bottomDetectionBackstepMinimumLevel = 0;
            /// <summary>
            /// Last bottom depth from bottom detection data. Together with the transducer depth, it
            /// gives the bottom range in ping and single-target tuples; it stays 0 until bottom
            /// data arrives.
            /// </summary>
            public double bottomDepth;
            public double bottomReflectivity;
            public double transducerRotationAngle;
            public double transducerFaceAlongshipAngleOffset;
            public double transducerFaceAthwartshipAngleOffset;

            /// <summary>
            /// Stores the channel identifier and zeroes the three transducer mounting angles. The
            /// identifier is used in subscription paths, in processed-data requests and as the
            /// channel name in the channel tuple.
            /// </summary>
            public Channel(string id)
            {
                this.id = id;
                transducerRotationAngle = 0.0;
                transducerFaceAlongshipAngleOffset = 0.0;
                transducerFaceAthwartshipAngleOffset = 0.0;
            }
        }

        #endregion

        /// <summary>
        /// Registers each recording setting in paramProv with a name, a description and an initial
        /// value of false or 0. The working defaults (500 for the range, the EKDefaults echo trace
        /// values) are applied later by LoadState when nothing is stored.
        /// </summary>
        public HACOutput()
        {
            paramProv.Add(saveSampleDataAngleDatagram.Initialize(EKText.SaveSampleDataAngleDatagramString, "Save Sample Angle Datagram(s)", false));
            paramProv.Add(saveSampleDataPowerDatagram.Initialize(EKText.SaveSampleDataPowerDatagramString, "Save Sample Power Datagram(s)", false));
            paramProv.Add(saveSampleDataSvDatagram.Initialize(EKText.SaveSampleDataSvDatagramString, "Save Sample Sv Datagram(s)", false));
            paramProv.Add(saveSampleDataSpDatagram.Initialize(EKText.SaveSampleDataSpDatagramString, "Save Sample Sp Datagram(s)", false));
            paramProv.Add(saveEchoTraceDatagram.Initialize(EKText.SaveEchoTraceDatagramString, "Save EchoTrace Datagram(s)", false));
            paramProv.Add(savePositionTuple.Initialize(EKText.SavePositionTupleString, "Save Position Tuple", false));
            paramProv.Add(rangeSurface.Initialize(EKText.RangeSurfaceString, "Range relative Surface", 0));
            paramProv.Add(rangeSurfaceStart.Initialize(EKText.RangeSurfaceStartString, "Start of Range relative Surface", 0));
            paramProv.Add(echoTraceMinEchoLength.Initialize(EKText.MinEchoLengthString, "Min. Echo Length", (double)0));
            paramProv.Add(echoTraceMaxEchoLength.Initialize(EKText.MaxEchoLengthString, "Max. Echo Length", (double)0));
            paramProv.Add(echoTraceMinTsValue.Initialize(EKText.MinTSValueString, "Min. TS Detection Value", (double)0));
            paramProv.Add(echoTraceMaxPhaseDev.Initialize(EKText.MaxPhaseDeviationString, "Max. Phase Deviation", (double)0));
            paramProv.Add(echoTraceMaxGainComp.Initialize(EKText.MaxGainCompensationString, "Max. Gain Compensation", (double)0));
            paramProv.Add(echoTraceMinSpacing.Initialize(EKText.MinSpacingString, "Min. Spacing", (double)0));
            // Registered under maxFileSizeString, the same key LoadState and SaveState use in
            // storage.
            paramProv.Add(maxFileSize.Initialize(maxFileSizeString, "Max. size of HAC file", 0));
            paramProv.Add(debug.Initialize("Debug", "Enable output of debug messages", 0));
        }

        #region IObjectInfo Interface

        /// <summary>
        /// IObjectInfo answers with fixed empty values: no sub-objects, owner, class id,
        /// description or meta object, and ID 0. The setters ignore their input; only Name keeps
        /// state.
        /// </summary>
        public void EnumSubObjects(out object ppIUnkEnum)
        {
            ppIUnkEnum = null;
        }

        public object Owner
        {
            get { return (null); }
        }

        public string CLSID
        {
            get { return (null); }
        }

        public string Description
        {
            get { return (null); }
            set { }
        }

        public int ID
        {
            get { return (0); }
            set { }
        }

        public object MetaObject
        {
            get { return (null); }
        }

        public string Name
        {
            get { return (objectName); }
            set { objectName = value; }
        }

        public int SubObjectsCount
        {
            get { return (0); }
        }

        #endregion IObjectInfo

        #region IObjectRunControl

        /// <summary>
        /// Only logs. Subscriptions are opened from StartOperation and from the save flag, not
        /// here.
        /// </summary>
        public void Start()
        {
            if (debug)
                MsgLog.LogDebugMessage("HACOutput.Start");
        }

        /// <summary>
        /// Tears down in three steps: data and parameter subscriptions first, then the save-flag
        /// subscription, then the file. saveHAC is left as it is, so if recording was on,
        /// CloseHACFile can still write the end-of-file tuple before closing.
        /// </summary>
        public void Stop()
        {
            if (debug)
                MsgLog.LogDebugMessage("HACOutput.Stop");
            CloseSubscriptions();
            CloseSaveHACSubscription();
            CloseHACFile(enumFileClosingMode.Automatic);
        }

        /// <summary>
        /// Nothing is read here; settings are restored by LoadState.
        /// </summary>
        public void LoadConfiguration(object pUnkConfigManager)
        {
        }

        /// <summary>
        /// Locates the parameter server, the processed-data publisher, the own-ship, sounder
        /// storage and transceiver managers that the HAC recording reads from.
        /// </summary>
        public void AcquireServices(object pUnkRunContext)
        {
            try
            {
                // Each lookup uses 'as', so a service that is absent or lacks the interface leaves
                // its field null instead of throwing.
                ServiceLocator locator = new ServiceLocator(pUnkRunContext);
                integrator = locator.LocateService(typeof(IComponentIntegrator2)) as IComponentIntegrator2;
                parameterServer = locator.LocateService(typeof(IParameterServerDN)) as IParameterServerDN;
                processedDataServer = locator.LocateService(typeof(Lornevia.CommonAndInterfaces.Interop.ProcessingManagement.IProcessingManager)) as Lornevia.CommonAndInterfaces.Interop.ProcessingManagement.IProcessedDataPublisher;
                ownShip = locator.LocateService(typeof(Lornevia.CommonAndInterfaces.Interop.OwnShip.IOwnShipSubscription)) as Lornevia.CommonAndInterfaces.Interop.OwnShip.IOwnShipSubscription;
                sounderStorageManager = locator.LocateService(typeof(Lornevia.CommonAndInterfaces.Interop.SounderStorageManagement.ISounderStorageManager)) as Lornevia.CommonAndInterfaces.Interop.SounderStorageManagement.ISounderStorageManager;
                transceiverManager = locator.LocateService(typeof(Lornevia.CommonAndInterfaces.Interop.TransceiverManagement.ITransceiverManager)) as Lornevia.CommonAndInterfaces.Interop.TransceiverManagement.ITransceiverManager;
                // The transducer-depth interface is taken from the own-ship manager service. When
                // that service is absent or lacks IOwnShipTransducerDepth, every depth falls back
                // to 0.
                ownShipManagerTransducerDepth = locator.LocateService(typeof(IOwnShipManagerM)) as IOwnShipTransducerDepth;
                if (debug)
                    MsgLog.LogDebugMessage("HACOutput.AcquireServices");
            }
            catch (Exception exception)
            {
                // An exception skips the remaining lookups, leaving those fields unchanged. It is
                // logged even with debug off.
                MsgLog.LogDebugMessage("HACOutput Exception in AcquireServices: " + exception.Message);
            }
        }

        /// <summary>
        /// Only logs; the service references stay set.
        /// </summary>
        public void ReleaseServices()
        {
            if (debug)
                MsgLog.LogDebugMessage("HACOutput.ReleaseServices");
        }
        #endregion IObjectRunControl

        #region IPersistState

        /// <summary>
        /// Each stored value goes through SetParameter_r rather than straight into the parameter.
        /// Loading a different range or flag therefore opens, retunes or closes the matching
        /// subscriptions immediately. Missing keys fall back to the defaults given in each call.
        /// </summary>
        public void LoadState(object punkStateContext, bool partialLoad, object clientsEnum)
        {
            try
            {
                ParamStg stg = new ParamStg(punkStateContext);
                int result;
                SetParameter_r(saveSampleDataAngleDatagram.Name, stg.GetBoolValue(saveSampleDataAngleDatagram.Name, false), out result);
                SetParameter_r(saveSampleDataPowerDatagram.Name, stg.GetBoolValue(saveSampleDataPowerDatagram.Name, false), out result);
                SetParameter_r(saveSampleDataSvDatagram.Name, stg.GetBoolValue(saveSampleDataSvDatagram.Name, false), out result);
                SetParameter_r(saveSampleDataSpDatagram.Name, stg.GetBoolValue(saveSampleDataSpDatagram.Name, false), out result);
                SetParameter_r(saveEchoTraceDatagram.Name, stg.GetBoolValue(saveEchoTraceDatagram.Name, false), out result);
                SetParameter_r(savePositionTuple.Name, stg.GetBoolValue(savePositionTuple.Name, false), out result);
                // Range defaults to 500 when nothing is stored; range start defaults to 0.
                SetParameter_r(rangeSurface.Name, stg.GetLongValue(rangeSurface.Name, 500), out result);
                SetParameter_r(rangeSurfaceStart.Name, stg.GetLongValue(rangeSurfaceStart.Name, 0), out result);
                SetParameter_r(echoTraceMinEchoLength.Name, stg.GetDoubleValue(echoTraceMinEchoLength.Name, EKDefaults.MinEchoLengthDefault), out result);
                SetParameter_r(echoTraceMaxEchoLength.Name, stg.GetDoubleValue(echoTraceMaxEchoLength.Name, EKDefaults.MaxEchoLengthDefault), out result);
                SetParameter_r(echoTraceMinTsValue.Name, stg.GetDoubleValue(echoTraceMinTsValue.Name, EKDefaults.MinTSValueDefault), out result);
                SetParameter_r(echoTraceMaxPhaseDev.Name, stg.GetDoubleValue(echoTraceMaxPhaseDev.Name, EKDefaults.MaxPhaseDevDefault), out result);
                SetParameter_r(echoTraceMaxGainComp.Name, stg.GetDoubleValue(echoTraceMaxGainComp.Name, EKDefaults.MaxGainCompDefault), out result);
                SetParameter_r(echoTraceMinSpacing.Name, stg.GetDoubleValue(echoTraceMinSpacing.Name, EKDefaults.MinSpacingDefault), out result);
                // Set directly. SetParameter_r has no branch for this parameter, so no
                // subscription needs to react.
                maxFileSize.Set(stg.GetLongValue(maxFileSizeString, 0));
            }
            catch (Exception ex) { MsgLog.LogDebugMessage(ex.ToString()); }
        }

        /// <summary>
        /// Writes each setting's current value. An exception part-way leaves the remaining settings
        /// unwritten and is logged.
        /// </summary>
        public void SaveState(object punkStateContext, bool partialSave, object clientsEnum)
        {
            try
            {
                ParamStg stg = new ParamStg(punkStateContext);
                stg.SetBoolValue(saveSampleDataAngleDatagram.Name, saveSampleDataAngleDatagram);
                stg.SetBoolValue(saveSampleDataPowerDatagram.Name, saveSampleDataPowerDatagram);
                stg.SetBoolValue(saveSampleDataSvDatagram.Name, saveSampleDataSvDatagram);
                stg.SetBoolValue(saveSampleDataSpDatagram.Name, saveSampleDataSpDatagram);
                stg.SetBoolValue(saveEchoTraceDatagram.Name, saveEchoTraceDatagram);
                stg.SetBoolValue(savePositionTuple.Name, savePositionTuple);
                stg.SetLongValue(EKText.RangeSurfaceString, rangeSurface);
                stg.SetLongValue(EKText.RangeSurfaceStartString, rangeSurfaceStart);
                stg.SetDoubleValue(EKText.MinEchoLengthString, echoTraceMinEchoLength);
                stg.SetDoubleValue(EKText.MaxEchoLengthString, echoTraceMaxEchoLength);
                stg.SetDoubleValue(EKText.MinTSValueString, echoTraceMinTsValue);
                stg.SetDoubleValue(EKText.MaxPhaseDeviationString, echoTraceMaxPhaseDev);
                stg.SetDoubleValue(EKText.MaxGainCompensationString, echoTraceMaxGainComp);
                stg.SetDoubleValue(EKText.MinSpacingString, echoTraceMinSpacing);
                stg.SetLongValue(maxFileSizeString, maxFileSize);
            }
            catch (Exception ex) { MsgLog.LogDebugMessage(ex.ToString()); }
        }
        #endregion IPersistState

        #region IOperationControlObserver

        /// <summary>
        /// Affects only subscriptions opened or closed afterwards; existing subscriptions are not
        /// reopened.
        /// </summary>
        public void NotifyActiveSourceChanged(string bstrServerApplication)
        {
            serverApplicationPrefix = bstrServerApplication;
        }

        #endregion

        #region IParameterSubscriber2

        /// <summary>
        /// Attribute changes are ignored; only value changes are tracked.
        /// </summary>
        public void NotifyAttributeChanged(int lCookie, string bstrAttribName, object vAttribValue, object pIUnkParam)
        {
        }

        /// <summary>
        /// Routes a parameter notification by its cookie. The fixed cookies (channel list, save
        /// flag, latitude, longitude, sound speed) are checked first; anything else is matched
        /// against every channel's cookies. Values are unboxed with direct casts, so a value of
        /// another boxed type throws, and the catch logs it.
        /// </summary>
        public void NotifyValueChanged(int lCookie, object vPar, ulong dwlTime, object pIUnkParam)
        {
            try
            {
                bool found = false;
                // A new channel list replaces every Channel object. Any subscription cookies the
                // old objects held are dropped here without being closed.
                if (lCookie == channelsCookie)
                {
                    found = true;
                    Array sa = (Array)vPar;
                    channelList.Clear();
                    for (int i = 0; i < sa.Length; i++)
                    {
                        string id = sa.GetValue(i) as string;
                        Channel channel = new Channel(id);
                        channelList.Add(channel);
                    }
                }
                else if (lCookie == saveHACCookie)
                {
                    found = true;
                    // Turning on opens the subscriptions but not the file; FileControl creates the
                    // file when the first data arrives. Turning off closes the subscriptions and
                    // the file while saveHAC is still true, which lets the end-of-file tuple pass
                    // through WriteBufferToFile.
                    if (Convert.ToBoolean(vPar))
                    {
                        OpenSubscriptions();
                    }
                    else
                    {
                        CloseSubscriptions();
                        CloseHACFile(enumFileClosingMode.Manual);
                    }
                    // Updated last for that reason. As a result, data that arrives while the
                    // subscriptions are still being opened is not written yet.
                    saveHAC = Convert.ToBoolean(vPar);
                }
                else if (lCookie == latitudeCookie)
                {
                    found = true;
                    // Only stored; the longitude update that follows writes both values.
                    latitude = (double)vPar;
                }
                else if (lCookie == longitudeCookie)
                {
                    found = true;
                    longitude = (double)vPar;
                    // The position tuple goes out only while recording and only into an open file,
                    // because WriteBufferToFile drops it otherwise. Positions that arrive before
                    // the first data has opened a file are not recorded.
                    if (saveHAC)
                    {
                        WriteStandardPositionTuple(dwlTime, latitude, longitude);
                    }
                }
                else if (lCookie == soundSpeedCookie)
                {
                    found = true;
                    soundSpeed = (double)vPar;
                }
                else
                {
                    // Each channel's cookies are compared in turn. The ping time is fetched for
                    // every channel visited, whichever branch matches.
                    foreach (Channel channel in channelList)
                    {
                        IParameterProvider IParams = (IParameterProvider)transceiverManager;
                        if (IParams != null)
                        {
                            object pingTime = null;
                            pingTime = IParams.GetParameter(EKText.PingTimeString);
                            // Multiplying by 10000 turns a millisecond count into the
                            // 100-nanosecond ticks that DateTime.FromFileTime uses elsewhere; for
                            // example, 1500 becomes 15000000.
                            dwlTime = 10000 * Convert.ToUInt64(pingTime);

                            // A zero ping time means none is available. In replay the replay
                            // file's creation time is used instead; otherwise the current system
                            // time is used as a FILETIME value.
                            if (dwlTime == 0)
                            {
                                if (replay)
                                {
                                    // Replay, use Replay file time
                                    pingTime = IParams.GetParameter(EKText.ReplayFileCreateTimeString);
                                    dwlTime = 10000 * Convert.ToUInt64(pingTime);
                                }
                                else
                                {
                                    // Could not get time, use current system time instead
                                    dwlTime = (ulong)DateTime.Now.ToFileTime();
                                }
                            }
                        }

                        if (lCookie == channel.absorptionCoefficientCookie)
                        {
                            found = true;
                            channel.absorptionCoefficient = (double)vPar;
                        }
                        else if (lCookie == channel.angleOffsetAlongshipCookie)
                        {
                            found = true;
                            channel.angleOffsetAlongship = (double)vPar;
                        }
                        else if (lCookie == channel.angleOffsetAthwartshipCookie)
                        {
                            found = true;
                            channel.angleOffsetAthwartship = (double)vPar;
                        }
                        else if (lCookie == channel.angleSensitivityAlongshipCookie)
                        {
                            found = true;
                            channel.angleSensitivityAlongship = (double)vPar;
                        }
                        else if (lCookie == channel.angleSensitivityAthwartshipCookie)
                        {
                            found = true;
                            channel.angleSensitivityAthwartship = (double)vPar;
                        }
                        else if (lCookie == channel.bandWidthCookie)
                        {
                            found = true;
                            channel.bandWidth = (double)vPar;
                        }
                        else if (lCookie == channel.beamTypeCookie)
                        {
                            found = true;
                            // Beam type and mode may arrive as any numeric type, so they are
                            // converted rather than cast. Convert.ToInt16 throws for values
                            // outside the Int16 range.
                            channel.beamType = Convert.ToInt16(vPar);
                        }
                        else if (lCookie == channel.beamWidthAlongshipCookie)
                        {
                            found = true;
                            channel.beamWidthAlongship = (double)vPar;
                        }
                        else if (lCookie == channel.beamWidthAthwartshipCookie)
                        {
                            found = true;
                            channel.beamWidthAthwartship = (double)vPar;
                        }
                        else if (lCookie == channel.equivalentBeamAngleCookie)
                        {
                            found = true;
                            channel.equivalentBeamAngle = (double)vPar;
                        }
                        else if (lCookie == channel.frequencyCookie)
                        {
                            found = true;
                            channel.frequency = (double)vPar;
                        }
                        else if (lCookie == channel.gainCookie)
                        {
                            found = true;
                            channel.gain = (double)vPar;
                        }
                        else if (lCookie == channel.modeCookie)
                        {
                            found = true;
                            channel.mode = Convert.ToInt16(vPar);
                        }
                        else if (lCookie == channel.powerCookie)
                        {
                            found = true;
                            channel.power = (double)vPar;
                        }
                        else if (lCookie == channel.pulseDurationCookie)
                        {
                            found = true;
                            channel.pulseDuration = (double)vPar;
                        }
                        else if (lCookie == channel.saCorrectionCookie)
                        {
                            found = true;
                            channel.saCorrection = (double)vPar;
                        }
                        else if (lCookie == channel.sampleIntervalCookie)
                        {
                            found = true;
                            channel.sampleInterval = (double)vPar;
                        }
                        else if (lCookie == channel.transducerNameCookie)
                        {
                            found = true;
                            channel.transducerName = (string)vPar;
                        }
                        else if (lCookie == channel.transceiverSWVersionCookie)
                        {
                            found = true;
                            channel.transceiverSWVersion = (string)vPar;
                        }
                        else if (lCookie == channel.bottomDetectionMinimumDepthCookie)
                        {
                            found = true;
                            channel.bottomDetectionMinimumDepth = (double)vPar;
                        }
                        else if (lCookie == channel.bottomDetectionMaximumDepthCookie)
                        {
                            found = true;
                            channel.bottomDetectionMaximumDepth = (double)vPar;
                        }
                        else if (lCookie == channel.bottomDetectionBackstepMinimumLevelCookie)
                        {
                            found = true;
                            channel.bottomDetectionBackstepMinimumLevel = (double)vPar;
                        }
                    }
                }

                // Unmatched cookies are logged only when debug is on.
                if (!found && debug)
                    MsgLog.LogDebugMessage("HACOutput.NotifyValueChanged: Cookie not found:" + lCookie);
            }
            catch (Exception ex) { MsgLog.LogDebugMessage(ex.ToString()); }
        }

        #endregion IParameterSubscriber2

        #region IOperationControlObserver

        /// <summary>
        /// Records whether this run is a replay and gets the sounder name and version: from the
        /// transceiver manager in replay, from the global configuration otherwise. It then requests
        /// the channel list and subscribes to the save flag. The channel request comes first
        /// because OpenSubscriptions, triggered by the save flag, walks channelList and makes no
        /// per-channel subscriptions while it is empty.
        /// </summary>
        public void StartOperation(bool bReplay, string bstrFiles)
        {
            if (debug)
                MsgLog.LogDebugMessage("HACOutput.StartOperation");
            replay = bReplay;
            if (replay)
            {
                // Get name and version of sounder from TransceiverManager
                IParameterProvider IParams = (IParameterProvider)transceiverManager;
                if (IParams != null)
                {
                    object val = null;
                    val = IParams.GetParameter(EKText.ReplaySounderNameString);
                    applicationName = Convert.ToString(val);
                    val = IParams.GetParameter(EKText.ReplayFileVersionString);
                    applicationVersion = Convert.ToString(val);
                }
            }
            else
            {
                // Get name and version of sounder from the global configuration
                object oVal;
                integrator.GetGlobalConfiguration(out oVal);
                IStructuredParameterStorage gcfg = oVal as IStructuredParameterStorage;
                // If the global configuration is not IStructuredParameterStorage, name and version
                // keep their previous values.
                if (gcfg != null)
                {
                    applicationName = gcfg.GetStrValue("AppName");
                    applicationVersion = gcfg.GetStrValue("Version");
                }
            }
            GetChannels();
            OpenSaveHACSubscription();
        }

        /// <summary>
        /// Same teardown as Stop.
        /// </summary>
        public void TerminateOperation()
        {
            if (debug)
                MsgLog.LogDebugMessage("HACOutput.TerminateOperation");
            Stop();
        }
        #endregion "IOperationControlObserver"

        #region IProcessedDataSubscriber

        /// <summary>
        /// Handles binary data from the processed-data publisher. Every buffer starts with an
        /// 8-byte time, and the rest depends on which channel cookie matched. Bottom detection only
        /// updates cached values. Echo trace and sample data first let FileControl open or roll
        /// over the file, then write a tuple. An empty buffer makes &amp;pBuf[0] throw; the catch
        /// logs it and nothing is written.
        /// </summary>
        public void NotifyDataChanged(int lCookie, int nBufLength, byte[] pBuf)
        {
            try
            {
                foreach (Channel channel in channelList)
                {
                    if (lCookie == channel.bottomDetectionCookie)
                    {
                        ulong dwlTime = 0;
                        unsafe
                        {
                            // Layout: 8-byte time, 8-byte depth, 8-byte reflectivity, read in
                            // native byte order through a pinned pointer. The depth waits in the
                            // Channel until the next ping or single-target tuple uses it.
                            fixed (byte* data = &pBuf[0])
                            {
                                dwlTime = *(UInt64*)data;
                                channel.bottomDepth = *(double*)(data + sizeof(UInt64));
                                channel.bottomReflectivity = *(double*)(data + sizeof(UInt64) + sizeof(double));
                            }
                        }
                    }
                    else if (lCookie == channel.echoTraceCookie)
                    {
                        ulong dwlTime = 0;
                        uint noOfTraces = 0;
                        // Layout: 8-byte time, 4-byte trace count, then the single-target records,
                        // which are copied unchanged into the tuple. For a 52-byte buffer, the 12
                        // header bytes leave 40 bytes of targets.
                        int singleTargetBytes = pBuf.Length - (sizeof(UInt64) + sizeof(UInt32));
                        byte[] singleTargetsBuf;
                        unsafe
                        {
                            fixed (byte* data = &pBuf[0])
                            {
                                dwlTime = *(UInt64*)data;
                                noOfTraces = *(UInt32*)(data + sizeof(UInt64));
                            }
                        }

                        singleTargetsBuf = new byte[singleTargetBytes];
                        Array.Copy(pBuf, sizeof(UInt64) + sizeof(UInt32), singleTargetsBuf, 0, singleTargetBytes);

                        IParameterProvider IParams = (IParameterProvider)transceiverManager;
                        // A notification with zero traces writes nothing and opens no file.
                        if (IParams != null && noOfTraces > 0)
                        {
                            FileControl(dwlTime);

                            object val = IParams.GetParameter(EKText.PingNumberString);
                            double transducerDepth = 0;
                            if (ownShipManagerTransducerDepth != null)
                                transducerDepth = ownShipManagerTransducerDepth.GetTransducerDepthBelowSurface(channel.id, dwlTime, true);
                            // Single-target tuples point at the Sv parent identifier, which
                            // NewHACFile reserves whenever Sv or echo trace saving is on. The ping
                            // number is the transceiver manager's current value at the moment of
                            // writing.
                            WriteSingleTargetTuple(dwlTime, channel.sampleDataSvParentChannelId, Convert.ToUInt32(val), channel.bottomDepth, transducerDepth, noOfTraces, singleTargetsBuf);
                        }
                    }
                    else if (lCookie == channel.sampleDataAngleCookie || lCookie == channel.sampleDataPowerCookie || lCookie == channel.sampleDataSvCookie || lCookie == channel.sampleDataSpCookie)
                    {
                        ulong dwlTime = 0;
                        // Layout: 8-byte time followed by the raw samples, which WritePingU16Tuple
                        // reformats.
                        int sampleDataBytes = pBuf.Length - sizeof(UInt64);
                        byte[] sampleDataBuf;

                        unsafe
                        {
                            fixed (byte* data = &pBuf[0])
                            {
                                dwlTime = *(UInt64*)data;
                            }
                        }

                        sampleDataBuf = new byte[sampleDataBytes];
                        Array.Copy(pBuf, sizeof(UInt64), sampleDataBuf, 0, sampleDataBytes);

                        IParameterProvider IParams = (IParameterProvider)transceiverManager;
                        if (IParams != null)
                        {
                            FileControl(dwlTime);

                            object val = IParams.GetParameter(EKText.PingNumberString);

                            UInt16 channelParentId = 0;
                            // Power, Sv and Sp all use the tuple type set here and differ only in
                            // their parent identifier. Only angle data switches the type, and that
                            // type also selects the angle layout in WritePingU16Tuple.
                            UInt16 tupleType = 10030; // Power
                            if (lCookie == channel.sampleDataPowerCookie)
                                channelParentId = channel.sampleDataPowerParentChannelId;
                            else if (lCookie == channel.sampleDataAngleCookie)
                            {
                                channelParentId = channel.sampleDataAngleParentChannelId;
                                tupleType = 10031; // Angle
                            }
                            else if (lCookie == channel.sampleDataSvCookie)
                                channelParentId = channel.sampleDataSvParentChannelId;
                            else if (lCookie == channel.sampleDataSpCookie)
                                channelParentId = channel.sampleDataSpParentChannelId;

                            double transducerDepth = 0;
                            if (ownShipManagerTransducerDepth != null)
                                transducerDepth = ownShipManagerTransducerDepth.GetTransducerDepthBelowSurface(channel.id, dwlTime, true);
                            // The cached channel mode is cast to UInt16 and written as
                            // TransmitterMode.
                            WritePingU16Tuple(dwlTime, channelParentId, tupleType, (UInt16)channel.mode, Convert.ToUInt32(val), channel.bottomDepth, transducerDepth, sampleDataBuf);
                        }
                    }
                }
            }
            catch (Exception ex) { MsgLog.LogDebugMessage(ex.ToString()); }
        }

        #endregion

        #region IParameterProvider

        /// <summary>
        /// Convenience wrappers that discard the result code of the _r form. SetParameter goes
        /// through SetParameter_r, so its subscription side effects happen here too.
        /// </summary>
        public object GetParameter(string name)
        {
            int result;
            object Value;
            GetParameter_r(name, out Value, out result);
            return (Value);
        }

        public void SetParameter(string name, object val)
        {
            int result;
            SetParameter_r(name, val, out result);
        }

        /// <summary>
        /// The remaining _r members forward directly to paramProv; only SetParameter_r adds
        /// behaviour.
        /// </summary>
        public void SetParameterAttribute_r(string parameterName, string attributeName, object attributeValue, out int result)
        {
            paramProv.SetParameterAttribute_r(parameterName, attributeName, attributeValue, out result);
        }

        public void SerializeParameterInfo_r(string parameterName, object storage, out int result)
        {
            paramProv.SerializeParameterInfo_r(parameterName, storage, out result);
        }

        public void GetParameter_r(string parameterName, out object parameterValue, out int result)
        {
            paramProv.GetParameter_r(parameterName, out parameterValue, out result);
        }

        public void SubscribeEx1_r(string parameterName, object notificationCallback, out int cookie, out object parameterValue, out int result)
        {
            paramProv.SubscribeEx1_r(parameterName, notificationCallback, out cookie, out parameterValue, out result);
        }

        public void GetNextParameter_r(out string parameterName, out int result)
        {
            paramProv.GetNextParameter_r(out parameterName, out result);
        }

        public void SetParameterByTime_r(string parameterName, object parameterValue, ulong time, out int result)
        {
            paramProv.SetParameterByTime_r(parameterName, parameterValue, time, out result);
        }

        public void CloseSubscriptionEx_r(string parameterName, int cookie, out int result)
        {
            paramProv.CloseSubscriptionEx_r(parameterName, cookie, out result);
        }

        public void GetParameterAttribute_r(string parameterName, string attributeName, out object attribute, out int result)
        {
            paramProv.GetParameterAttribute_r(parameterName, attributeName, out attribute, out result);
        }

        public void GetParameterCount_r(out int count, out int result)
        {
            paramProv.GetParameterCount_r(out count, out result);
        }

        public void EnumParameters_r(out object enumerator, out int result)
        {
            paramProv.EnumParameters_r(out enumerator, out result);
        }

        public void GetParameterByTime_r(string parameterName, ulong time, out object parameterValue, out int result)
        {
            paramProv.GetParameterByTime_r(parameterName, time, out parameterValue, out result);
        }

        public void FindParameter_r(string parameterName, out object Parameter, out int result)
        {
            paramProv.FindParameter_r(parameterName, out Parameter, out result);
        }

        /// <summary>
        /// Stores the value in paramProv, then reacts only to what actually changed. Current values
        /// are captured first, the set is delegated, and the matching branch compares old with new,
        /// so repeating the same value causes no resubscription. Subscriptions follow the flags at
        /// once, whether or not a file is being recorded. result is 0 if an exception occurs before
        /// the delegation.
        /// </summary>
        public void SetParameter_r(string parameterName, object parameterValue, out int result)
        {
            result = 0;
            try
            {
                int rngS = rangeSurface;
                int rngSSt = rangeSurfaceStart;
                double mnEchLn = echoTraceMinEchoLength;
                double mxEchLn = echoTraceMaxEchoLength;
                double mnTsV = echoTraceMinTsValue;
                double mxPhsDv = echoTraceMaxPhaseDev;
                double mxGnCmp = echoTraceMaxGainComp;
                double mnSpc = echoTraceMinSpacing;
                bool sveAng = saveSampleDataAngleDatagram;
                bool svePow = saveSampleDataPowerDatagram;
                bool sveSv = saveSampleDataSvDatagram;
                bool sveSp = saveSampleDataSpDatagram;
                bool sveET = saveEchoTraceDatagram;
                bool svePos = savePositionTuple;

                paramProv.SetParameter_r(parameterName, parameterValue, out result);
                // A new range rebuilds the subscription string of every enabled sample data type.
                // Echo trace subscriptions also embed the range, and are rebuilt here as well.
                if (rangeSurface.IsEqualName(parameterName) || rangeSurfaceStart.IsEqualName(parameterName))
                {
                    // For example, changing the range from 500 to 300 rebuilds every enabled
                    // sample type and echo trace request with the new range, using
                    // ChangeDataSubscription on the existing cookies.
                    if (rangeSurface != rngS || rangeSurfaceStart != rngSSt)
                    {
                        if (saveSampleDataAngleDatagram) ChangeSampleDataAngleSubscriptions();
                        if (saveSampleDataPowerDatagram) ChangeSampleDataPowerSubscriptions();
                        if (saveSampleDataSvDatagram) ChangeSampleDataSvSubscriptions();
                        if (saveSampleDataSpDatagram) ChangeSampleDataSpSubscriptions();
                        if (saveEchoTraceDatagram) ChangeEchoTraceSubscriptions();
                    }
                }
                else if (
                    (echoTraceMinEchoLength.IsEqualName(parameterName)) ||
                    (echoTraceMaxEchoLength.IsEqualName(parameterName)) ||
                    (echoTraceMinTsValue.IsEqualName(parameterName)) ||
                    (echoTraceMaxPhaseDev.IsEqualName(parameterName)) ||
                    (echoTraceMaxGainComp.IsEqualName(parameterName)) ||
                    (echoTraceMinSpacing.IsEqualName(parameterName)))
                {
                    // Only echo trace requests embed these detection settings, so only they are
                    // rebuilt. The new settings reach the file's parameter tuple only when the
                    // next file is created.
                    if ((mnEchLn != echoTraceMinEchoLength) || (mxEchLn != echoTraceMaxEchoLength) || (mnTsV != echoTraceMinTsValue) ||
                        (mxPhsDv != echoTraceMaxPhaseDev) || (mxGnCmp != echoTraceMaxGainComp) || (mnSpc != echoTraceMinSpacing))
                    {
                        if (saveEchoTraceDatagram) ChangeEchoTraceSubscriptions();
                    }
                }
                else if (saveEchoTraceDatagram.IsEqualName(parameterName))
                {
                    if (saveEchoTraceDatagram != sveET)
                    {
                        // Enabling a data type opens its subscriptions for every channel;
                        // disabling closes them and zeroes the cookies. Channel tuples for a type
                        // are written only when NewHACFile creates the next file.
                        if (saveEchoTraceDatagram)
                            ChangeEchoTraceSubscriptions();
                        else CloseEchoTraceSubscriptions();
                    }
                }
                else if (savePositionTuple.IsEqualName(parameterName))
                {
                    if (savePositionTuple != svePos)
                    {
                        if (savePositionTuple)
                            PositionSubscriptions(true);
                        else PositionSubscriptions(false);
                    }
                }
                else if (saveSampleDataAngleDatagram.IsEqualName(parameterName))
                {
                    if (saveSampleDataAngleDatagram != sveAng)
                    {
                        if (saveSampleDataAngleDatagram)
                            ChangeSampleDataAngleSubscriptions();
                        else CloseSampleDataAngleSubscriptions();
                    }
                }
                else if (saveSampleDataPowerDatagram.IsEqualName(parameterName))
                {
                    if (saveSampleDataPowerDatagram != svePow)
                    {
                        if (saveSampleDataPowerDatagram)
                            ChangeSampleDataPowerSubscriptions();
                        else CloseSampleDataPowerSubscriptions();
                    }
                }
                else if (saveSampleDataSvDatagram.IsEqualName(parameterName))
                {
                    if (saveSampleDataSvDatagram != sveSv)
                    {
                        if (saveSampleDataSvDatagram)
                            ChangeSampleDataSvSubscriptions();
                        else CloseSampleDataSvSubscriptions();
                    }
                }
                else if (saveSampleDataSpDatagram.IsEqualName(parameterName))
                {
                    if (saveSampleDataSpDatagram != sveSp)
                    {
                        if (saveSampleDataSpDatagram)
                            ChangeSampleDataSpSubscriptions();
                        else CloseSampleDataSpSubscriptions();
                    }
                }
            }
            catch (Exception ex) { MsgLog.LogDebugMessage(ex.ToString()); }
        }

        public void SubscribeEx_r(string parameterName, object notificationCallback, int cookie, out int result)
        {
            paramProv.SubscribeEx_r(parameterName, notificationCallback, cookie, out result);
        }

        public void GetFirstParameter_r(out string parameterName, out int result)
        {
            paramProv.GetFirstParameter_r(out parameterName, out result);
        }

        public void GetErrorInformation(out string info)
        {
            paramProv.GetErrorInformation(out info);
        }

        #endregion end IParameterProvider
        #region Subscription

        /// <summary>
        /// Requests the channel list under the transceiver manager path, passing this object and
        /// channelsCookie by ref. NotifyValueChanged compares incoming cookies with channelsCookie
        /// to rebuild channelList.
        /// </summary>
        private void GetChannels()
        {
            int result = 0;

            try
            {
                if (parameterServer != null)
                {
                    // A non-zero cookie means a request was made before. That case is only logged,
                    // and the request still goes ahead with the existing cookie.
                    if (channelsCookie != 0 && debug)
                        MsgLog.LogDebugMessage("HACOutput trying to open already existing Channels subscription!");
                    // '/TransceiverMgr'
                    string trMgrSubsPath = serverApplicationPrefix + "/" + EKText.TransceiverMgrString;
                    parameterServer.GetParameter_r(trMgrSubsPath + "/" + EKText.ChannelsString, this, ref channelsCookie, ref result);
                }

                if (debug)
                    MsgLog.LogDebugMessage("HACOutput asked Parameter server for Channels");
            }
            catch (Exception ex) { MsgLog.LogDebugMessage(ex.ToString()); }
        }

        /// <summary>
        /// Open/close switch, so each subscription list below is written once and used in both
        /// directions.
        /// </summary>
        private void ParameterSubscription(bool open, string server, string parameterName, ref int cookie)
        {
            if (open)
                OpenParameterSubscription(server, parameterName, ref cookie);
            else
                CloseParameterSubscription(server, parameterName, ref cookie);
        }

        /// <summary>
        /// Opens one parameter-server subscription at server/parameterName and stores its cookie in
        /// the caller's field. A non-zero cookie counts as already open and is left alone.
        /// </summary>
        private void OpenParameterSubscription(string server, string parameterName, ref int cookie)
        {
            string subsPath = server + "/" + parameterName;

            if (cookie != 0)
            {
                MsgLog.LogDebugMessage("HACOutput Subscription on " + subsPath + " failed, cookie " + cookie + " already exists");
                return;
            }

            int result = 0;
            if (parameterServer != null)
            {
                parameterServer.Subscribe_r(subsPath, this, out cookie, out result);

                // A negative result counts as a failure and is logged even with debug off.
                if (result < 0)
                {
                    MsgLog.LogDebugMessage("HACOutput Subscribe on " + server + subsPath + " failed, returned " + result);
                    return;
                }
                else if (debug)
                    MsgLog.LogDebugMessage("HACOutput Subscribe on " + subsPath + ", Cookie = " + cookie);
            }
        }

        /// <summary>
        /// Closes one subscription and resets the cookie to 0, even when the server reports
        /// failure, so a later open is not blocked. With no parameter server the cookie is left
        /// unchanged.
        /// </summary>
        private void CloseParameterSubscription(string server, string parameterName, ref int cookie)
        {
            if (parameterServer != null)
            {
                string subsPath = server + "/" + parameterName;

                if (cookie != 0)
                {
                    parameterServer.CloseSubscriptionNC_r(subsPath, cookie, out int result);
                    if (result < 0)
                    {
                        MsgLog.LogDebugMessage("HACOutput UnSubscribe on " + subsPath + ", Cookie = " + cookie + " failed, returned " + result);
                    }
                    else if (debug)
                        MsgLog.LogDebugMessage("HACOutput UnSubscribe on " + subsPath + ", Cookie = " + cookie);

                    cookie = 0;
                }
                else
                    if (debug)
                    MsgLog.LogDebugMessage("HACOutput UnSubscribe on " + subsPath + " ignored");
            }
        }

        /// <summary>
        /// Opens everything recording needs. Channel parameters and bottom detection are always
        /// opened, since bottom depth feeds every ping and single-target tuple. The other data
        /// types and position follow their flags, and sound speed is always opened.
        /// </summary>
        private void OpenSubscriptions()
        {
            ChannelSubscriptions(true);
            ChangeBottomDetectionSubscriptions();
            if (saveEchoTraceDatagram)
                ChangeEchoTraceSubscriptions();
            if (saveSampleDataAngleDatagram)
                ChangeSampleDataAngleSubscriptions();
            if (saveSampleDataPowerDatagram)
                ChangeSampleDataPowerSubscriptions();
            if (saveSampleDataSvDatagram)
                ChangeSampleDataSvSubscriptions();
            if (saveSampleDataSpDatagram)
                ChangeSampleDataSpSubscriptions();
            if (savePositionTuple)
                PositionSubscriptions(true);

            SoundSpeedSubscription(true);
        }

        /// <summary>
        /// For each channel, opens or closes nineteen transceiver parameters under the transceiver
        /// manager path plus the channel id, and three bottom detector settings under the
        /// processing manager's ChannelProcessingCommon node. The cookies live in the Channel so
        /// NotifyValueChanged can route each value to it.
        /// </summary>
        private void ChannelSubscriptions(bool open)
        {
            try
            {
                if (parameterServer != null)
                {
                    foreach (Channel channel in channelList)
                    {
                        string subsPathTr = serverApplicationPrefix + "/" + EKText.TransceiverMgrString + "/" + channel.id;
                        ParameterSubscription(open, subsPathTr, EKText.AbsorptionCoefficientString, ref channel.absorptionCoefficientCookie);
                        ParameterSubscription(open, subsPathTr, EKText.AngleOffsetAlongshipString, ref channel.angleOffsetAlongshipCookie);
                        ParameterSubscription(open, subsPathTr, EKText.AngleOffsetAthwartshipString, ref channel.angleOffsetAthwartshipCookie);
                        ParameterSubscription(open, subsPathTr, EKText.AngleSensitivityAlongshipString, ref channel.angleSensitivityAlongshipCookie);
                        ParameterSubscription(open, subsPathTr, EKText.AngleSensitivityAthwartshipString, ref channel.angleSensitivityAthwartshipCookie);
                        ParameterSubscription(open, subsPathTr, EKText.BandWidthString, ref channel.bandWidthCookie);
                        ParameterSubscription(open, subsPathTr, EKText.BeamTypeString, ref channel.beamTypeCookie);
                        ParameterSubscription(open, subsPathTr, EKText.BeamWidthAlongshipString, ref channel.beamWidthAlongshipCookie);
                        ParameterSubscription(open, subsPathTr, EKText.BeamWidthAthwartshipString, ref channel.beamWidthAthwartshipCookie);
                        ParameterSubscription(open, subsPathTr, EKText.EquivalentBeamAngleString, ref channel.equivalentBeamAngleCookie);
                        ParameterSubscription(open, subsPathTr, EKText.FrequencyString, ref channel.frequencyCookie);
                        ParameterSubscription(open, subsPathTr, EKText.GainString, ref channel.gainCookie);
                        ParameterSubscription(open, subsPathTr, EKText.ChannelModeString, ref channel.modeCookie);
                        ParameterSubscription(open, subsPathTr, EKText.TransmitPowerString, ref channel.powerCookie);
                        ParameterSubscription(open, subsPathTr, EKText.PulseLengthString, ref channel.pulseDurationCookie);
                        ParameterSubscription(open, subsPathTr, EKText.SaCorrectionString, ref channel.saCorrectionCookie);
                        ParameterSubscription(open, subsPathTr, EKText.SampleIntervalString, ref channel.sampleIntervalCookie);
                        ParameterSubscription(open, subsPathTr, EKText.TransducerNameString, ref channel.transducerNameCookie);
                        ParameterSubscription(open, subsPathTr, EKText.TransceiverSoftwareVersionString, ref channel.transceiverSWVersionCookie);
                        // These three come from the processing manager, not the transceiver
                        // manager. They are written as bottom detection minimum depth, maximum
                        // depth and minimum level in the channel tuple.
                        string subsPathPr = serverApplicationPrefix + "/" + EKText.ProcessingMgrString + "/" + channel.id + "/ChannelProcessingCommon";
                        ParameterSubscription(open, subsPathPr, EKText.UpperDetectorLimitString, ref channel.bottomDetectionMinimumDepthCookie);
                        ParameterSubscription(open, subsPathPr, EKText.LowerDetectorLimitString, ref channel.bottomDetectionMaximumDepthCookie);
                        ParameterSubscription(open, subsPathPr, EKText.BottomBackstepString, ref channel.bottomDetectionBackstepMinimumLevelCookie);
                    }
                    if (debug)
                        MsgLog.LogDebugMessage("HACOutput started Channel Parameter Subscriptions");
                }
            }
            catch (Exception ex) { MsgLog.LogDebugMessage(ex.ToString()); }
        }

        /// <summary>
        /// Every close checks its cookie first, so calling this with nothing open only produces
        /// debug logging.
        /// </summary>
        private void CloseSubscriptions()
        {
            ChannelSubscriptions(false); // because Channels can be changed while in Stop
            CloseBottomDetectionSubscriptions();
            CloseEchoTraceSubscriptions();
            CloseSampleDataAngleSubscriptions();
            CloseSampleDataPowerSubscriptions();
            CloseSampleDataSvSubscriptions();
            CloseSampleDataSpSubscriptions();
            SoundSpeedSubscription(false);
            PositionSubscriptions(false);
        }

        /// <summary>
        /// Opens one bottom detection subscription per channel, or re-sends the request on the
        /// existing cookie; the cookie decides which.
        /// </summary>
        private void ChangeBottomDetectionSubscriptions()
        {
            try
            {
                if (processedDataServer != null)
                {
                    foreach (Channel channel in channelList)
                    {
                        if (channel.bottomDetectionCookie != 0 && debug)
                            MsgLog.LogDebugMessage("HACOutput trying to (re)open already existing Bottom Detection subscription!");

                        string datasubscriptionBottom = EKText.BottomdetectionString + "," + EKText.ChannelIDString + "=" + channel.id;
                        // Cookie 0 opens a new subscription; any other value changes the existing
                        // one in place.
                        if (channel.bottomDetectionCookie == 0)
                        {
                            processedDataServer.OpenSubscription(datasubscriptionBottom, this, out channel.bottomDetectionCookie);
                            if (debug)
                                MsgLog.LogDebugMessage("HACOutput opened subscription: " + datasubscriptionBottom);
                        }
                        else
                        {
                            processedDataServer.ChangeDataSubscription(channel.bottomDetectionCookie, datasubscriptionBottom);
                            if (debug)
                                MsgLog.LogDebugMessage("HACOutput changed subscription: " + datasubscriptionBottom);
                        }
                    }
                }
            }
            catch (Exception ex) { MsgLog.LogDebugMessage(ex.ToString()); }
        }

        /// <summary>
        /// Builds one comma-separated key=value request per channel, naming the channel, the angle
        /// sample type, the current range and the range start. It then opens the request, or
        /// changes the existing subscription in place. The Power, Sv and Sp versions below differ
        /// only in the type name and the cookie field.
        /// </summary>
        private void ChangeSampleDataAngleSubscriptions()
        {
            try
            {
                if (processedDataServer != null)
                {
                    foreach (Channel channel in channelList)
                    {
                        string dataSubscriptionSample = EKText.SampledataString + ",";
                        dataSubscriptionSample += EKText.ChannelIDString + "=" + channel.id + ",";
                        dataSubscriptionSample += EKText.SampleDataTypeString + "=" + EKText.AngleString + ",";
                        dataSubscriptionSample += EKText.RangeString + "=" + (int)rangeSurface + ",";
                        dataSubscriptionSample += EKText.RangeStartString + "=" + (int)rangeSurfaceStart;
                        // Range changes take this path, so they reuse the same cookie rather than
                        // creating new subscriptions.
                        if (channel.sampleDataAngleCookie == 0)
                        {
                            processedDataServer.OpenSubscription(dataSubscriptionSample, this, out channel.sampleDataAngleCookie);
                            if (debug)
                                MsgLog.LogDebugMessage("HACOutput opened subscription: " + dataSubscriptionSample);
                        }
                        else
                        {
                            processedDataServer.ChangeDataSubscription(channel.sampleDataAngleCookie, dataSubscriptionSample);
                            if (debug)
                                MsgLog.LogDebugMessage("HACOutput changed subscription: " + dataSubscriptionSample);
                        }
                    }
                }
            }
            catch (Exception ex) { MsgLog.LogDebugMessage(ex.ToString()); }
        }

        /// <summary>
        /// Same as the angle version, for power samples and sampleDataPowerCookie.
        /// </summary>
        private void ChangeSampleDataPowerSubscriptions()
        {
            try
            {
                if (processedDataServer != null)
                {
                    foreach (Channel channel in channelList)
                    {
                        string dataSubscriptionSample = EKText.SampledataString + ",";
                        dataSubscriptionSample += EKText.ChannelIDString + "=" + channel.id + ",";
                        dataSubscriptionSample += EKText.SampleDataTypeString + "=" + EKText.PowerString + ",";
                        dataSubscriptionSample += EKText.RangeString + "=" + (int)rangeSurface + ",";
                        dataSubscriptionSample += EKText.RangeStartString + "=" + (int)rangeSurfaceStart;
                        if (channel.sampleDataPowerCookie == 0)
                        {
                            processedDataServer.OpenSubscription(dataSubscriptionSample, this, out channel.sampleDataPowerCookie);
                            if (debug)
                                MsgLog.LogDebugMessage("HACOutput opened subscription: " + dataSubscriptionSample);
                        }
                        else
                        {
                            processedDataServer.ChangeDataSubscription(channel.sampleDataPowerCookie, dataSubscriptionSample);
                            if (debug)
                                MsgLog.LogDebugMessage("HACOutput changed subscription: " + dataSubscriptionSample);
                        }
                    }
                }
            }
            catch (Exception ex) { MsgLog.LogDebugMessage(ex.ToString()); }
        }

        /// <summary>
        /// Same as the angle version, for Sv samples and sampleDataSvCookie.
        /// </summary>
        private void ChangeSampleDataSvSubscriptions()
        {
            try
            {
                if (processedDataServer != null)
                {
                    foreach (Channel channel in channelList)
                    {
                        string dataSubscriptionSample = EKText.SampledataString + ",";
                        dataSubscriptionSample += EKText.ChannelIDString + "=" + channel.id + ",";
                        dataSubscriptionSample += EKText.SampleDataTypeString + "=" + EKText.SvString + ",";
                        dataSubscriptionSample += EKText.RangeString + "=" + (int)rangeSurface + ",";
                        dataSubscriptionSample += EKText.RangeStartString + "=" + (int)rangeSurfaceStart;
                        if (channel.sampleDataSvCookie == 0)
                        {
                            processedDataServer.OpenSubscription(dataSubscriptionSample, this, out channel.sampleDataSvCookie);
                            if (debug)
                                MsgLog.LogDebugMessage("HACOutput opened subscription: " + dataSubscriptionSample);
                        }
                        else
                        {
                            processedDataServer.ChangeDataSubscription(channel.sampleDataSvCookie, dataSubscriptionSample);
                            if (debug)
                                MsgLog.LogDebugMessage("HACOutput changed subscription: " + dataSubscriptionSample);
                        }
                    }
                }
            }
            catch (Exception ex) { MsgLog.LogDebugMessage(ex.ToString()); }
        }

        /// <summary>
        /// Same as the angle version, for Sp samples and sampleDataSpCookie.
        /// </summary>
        private void ChangeSampleDataSpSubscriptions()
        {
            try
            {
                if (processedDataServer != null)
                {
                    foreach (Channel channel in channelList)
                    {
                        string dataSubscriptionSample = EKText.SampledataString + ",";
                        dataSubscriptionSample += EKText.ChannelIDString + "=" + channel.id + ",";
                        dataSubscriptionSample += EKText.SampleDataTypeString + "=" + EKText.SpString + ",";
                        dataSubscriptionSample += EKText.RangeString + "=" + (int)rangeSurface + ",";
                        dataSubscriptionSample += EKText.RangeStartString + "=" + (int)rangeSurfaceStart;
                        if (channel.sampleDataSpCookie == 0)
                        {
                            processedDataServer.OpenSubscription(dataSubscriptionSample, this, out channel.sampleDataSpCookie);
                            if (debug)
                                MsgLog.LogDebugMessage("HACOutput opened subscription: " + dataSubscriptionSample);
                        }
                        else
                        {
                            processedDataServer.ChangeDataSubscription(channel.sampleDataSpCookie, dataSubscriptionSample);
                            if (debug)
                                MsgLog.LogDebugMessage("HACOutput changed subscription: " + dataSubscriptionSample);
                        }
                    }
                }
            }
            catch (Exception ex) { MsgLog.LogDebugMessage(ex.ToString()); }
        }

        /// <summary>
        /// Like the sample data requests, but with surface as the layer type and the six detection
        /// settings appended. Each setting is formatted with "F" (two decimals) in invariant
        /// culture, so -50 becomes -50.00. The request ends with Format=HAC.
        /// </summary>
        private void ChangeEchoTraceSubscriptions()
        {
            try
            {
                if (processedDataServer != null)
                {
                    foreach (Channel channel in channelList)
                    {
                        string dataSubscriptionEchoT = EKText.TSDetectionString + ",";
                        dataSubscriptionEchoT += EKText.ChannelIDString + "=" + channel.id + ",";
                        dataSubscriptionEchoT += EKText.LayerTypeString + "=" + EKText.SurfaceString + ",";
                        dataSubscriptionEchoT += EKText.RangeString + "=" + (int)rangeSurface + ",";
                        dataSubscriptionEchoT += EKText.RangeStartString + "=" + (int)rangeSurfaceStart + ",";
                        dataSubscriptionEchoT += EKText.MinTSValueString + "=" + ((double)echoTraceMinTsValue).ToString("F", cultureInfo) + ",";
                        dataSubscriptionEchoT += EKText.MinEchoLengthString + "=" + ((double)echoTraceMinEchoLength).ToString("F", cultureInfo) + ",";
                        dataSubscriptionEchoT += EKText.MaxEchoLengthString + "=" + ((double)echoTraceMaxEchoLength).ToString("F", cultureInfo) + ",";
                        dataSubscriptionEchoT += EKText.MaxGainCompensationString + "=" + ((double)echoTraceMaxGainComp).ToString("F", cultureInfo) + ",";
                        dataSubscriptionEchoT += EKText.MaxPhaseDeviationString + "=" + ((double)echoTraceMaxPhaseDev).ToString("F", cultureInfo) + ",";
                        dataSubscriptionEchoT += EKText.MinSpacingString + "=" + ((double)echoTraceMinSpacing).ToString("F", cultureInfo) + ",";
                        dataSubscriptionEchoT += "Format=HAC";
                        if (channel.echoTraceCookie == 0)
                        {
                            processedDataServer.OpenSubscription(dataSubscriptionEchoT, this, out channel.echoTraceCookie);
                            if (debug)
                                MsgLog.LogDebugMessage("HACOutput opened subscription: " + dataSubscriptionEchoT);
                        }
                        else
                        {
                            processedDataServer.ChangeDataSubscription(channel.echoTraceCookie, dataSubscriptionEchoT);
                            if (debug)
                                MsgLog.LogDebugMessage("HACOutput changed subscription: " + dataSubscriptionEchoT);
                        }
                    }
                }
            }
            catch (Exception ex) { MsgLog.LogDebugMessage(ex.ToString()); }
        }

        /// <summary>
        /// Latitude and longitude under the own-ship node. They are opened and closed together
        /// because the position tuple needs both.
        /// </summary>
        private void PositionSubscriptions(bool open)
        {
            string subscriptionPath = serverApplicationPrefix + "/" + EKText.OwnShipString;
            ParameterSubscription(open, subscriptionPath, EKText.LatitudeString, ref latitudeCookie);
            ParameterSubscription(open, subscriptionPath, EKText.LongitudeString, ref longitudeCookie);
        }

        /// <summary>
        /// Sound speed under the own-ship environment node.
        /// </summary>
        private void SoundSpeedSubscription(bool open)
        {
            string subscriptionPath = serverApplicationPrefix + "/" + EKText.OwnShipString + "/" + EKText.EnvironmentDataString;
            ParameterSubscription(open, subscriptionPath, EKText.SoundVelocityString, ref soundSpeedCookie);
        }

        /// <summary>
        /// Called by StartOperation. Its notifications start and stop recording.
        /// </summary>
        private void OpenSaveHACSubscription()
        {
            string subscriptionPath = serverApplicationPrefix + "/" + EKText.SounderStorageManagerString;
            ParameterSubscription(true, subscriptionPath, EKText.SaveHACString, ref saveHACCookie);
        }

        /// <summary>
        /// Releases every non-zero bottom detection cookie and resets it to 0.
        /// </summary>
        private void CloseBottomDetectionSubscriptions()
        {
            try
            {
                if (processedDataServer != null)
                {
                    foreach (Channel channel in channelList)
                    {
                        if (channel.bottomDetectionCookie != 0)
                        {
                            processedDataServer.CloseDataSubscription(channel.bottomDetectionCookie);
                            // Zeroed so the next Change call opens a new subscription instead of
                            // changing a closed one.
                            channel.bottomDetectionCookie = 0;
                        }
                    }
                }
                if (debug)
                    MsgLog.LogDebugMessage("HACOutput closed Bottom Detection subscriptions");
            }
            catch (Exception ex) { MsgLog.LogDebugMessage(ex.ToString()); }
        }

        /// <summary>
        /// Same pattern as the bottom detection close, for angle sample subscriptions.
        /// </summary>
        private void CloseSampleDataAngleSubscriptions()
        {
            try
            {
                if (processedDataServer != null)
                {
                    foreach (Channel channel in channelList)
                    {
                        if (channel.sampleDataAngleCookie != 0)
                        {
                            processedDataServer.CloseDataSubscription(channel.sampleDataAngleCookie);
                            channel.sampleDataAngleCookie = 0;
                        }
                    }
                }
                if (debug)
                    MsgLog.LogDebugMessage("HACOutput closed SampleData Angle subscriptions");
            }
            catch (Exception ex) { MsgLog.LogDebugMessage(ex.ToString()); }
        }

        /// <summary>
        /// Same pattern, for power sample subscriptions.
        /// </summary>
        private void CloseSampleDataPowerSubscriptions()
        {
            try
            {
                if (processedDataServer != null)
                {
                    foreach (Channel channel in channelList)
                    {
                        if (channel.sampleDataPowerCookie != 0)
                        {
                            processedDataServer.CloseDataSubscription(channel.sampleDataPowerCookie);
                            channel.sampleDataPowerCookie = 0;
                        }
                    }
                }
                if (debug)
                    MsgLog.LogDebugMessage("HACOutput closed SampleData Power subscriptions");
            }
            catch (Exception ex) { MsgLog.LogDebugMessage(ex.ToString()); }
        }

        /// <summary>
        /// Same pattern, for Sv sample subscriptions.
        /// </summary>
        private void CloseSampleDataSvSubscriptions()
        {
            try
            {
                if (processedDataServer != null)
                {
                    foreach (Channel channel in channelList)
                    {
                        if (channel.sampleDataSvCookie != 0)
                        {
                            processedDataServer.CloseDataSubscription(channel.sampleDataSvCookie);
                            channel.sampleDataSvCookie = 0;
                        }
                    }
                }
                if (debug)
                    MsgLog.LogDebugMessage("HACOutput closed SampleData Sv subscriptions");
            }
            catch (Exception ex) { MsgLog.LogDebugMessage(ex.ToString()); }
        }

        /// <summary>
        /// Same pattern, for Sp sample subscriptions.
        /// </summary>
        private void CloseSampleDataSpSubscriptions()
        {
            try
            {
                if (processedDataServer != null)
                {
                    foreach (Channel channel in channelList)
                    {
                        if (channel.sampleDataSpCookie != 0)
                        {
                            processedDataServer.CloseDataSubscription(channel.sampleDataSpCookie);
                            channel.sampleDataSpCookie = 0;
                        }
                    }
                }
                if (debug)
                    MsgLog.LogDebugMessage("HACOutput closed SampleData Sp subscriptions");
            }
            catch (Exception ex) { MsgLog.LogDebugMessage(ex.ToString()); }
        }

        /// <summary>
        /// Same pattern, for echo trace subscriptions.
        /// </summary>
        private void CloseEchoTraceSubscriptions()
        {
            try
            {
                if (processedDataServer != null)
                {
                    foreach (Channel channel in channelList)
                    {
                        if (channel.echoTraceCookie != 0)
                        {
                            processedDataServer.CloseDataSubscription(channel.echoTraceCookie);
                            channel.echoTraceCookie = 0;
                        }
                    }
                }
                if (debug)
                    MsgLog.LogDebugMessage("HACOutput closed EchoTrace subscriptions");
            }
            catch (Exception ex) { MsgLog.LogDebugMessage(ex.ToString()); }
        }

        /// <summary>
        /// Called only from Stop. CloseSubscriptions leaves this subscription open, so after the
        /// save flag turns off, a later change can turn recording back on.
        /// </summary>
        private void CloseSaveHACSubscription()
        {
            string subscriptionPath = serverApplicationPrefix + "/" + EKText.SounderStorageManagerString;
            ParameterSubscription(false, subscriptionPath, EKText.SaveHACString, ref saveHACCookie);
        }

        #endregion

        #region HAC File
        /// <summary>
        /// Creates a file in the storage manager's file path, named from the ping time, and writes
        /// its header. The header is a leading value, the signature tuple, the echo sounder tuple
        /// with the software channel count, one channel tuple per enabled data type per channel,
        /// and a parameter tuple for echo trace. Parent identifiers are renumbered first, so the
        /// header and all later data share this file's numbering.
        /// </summary>
        private void NewHACFile(ulong dwlTime)
        {
            try
            {
                IParameterProvider IP = (IParameterProvider)sounderStorageManager;
                if (IP != null)
                {
                    object filePath = null;
                    filePath = IP.GetParameter(EKText.FilePathString);

                    // A null file path throws here. The outer catch logs it and no file is opened.
                    string path = filePath.ToString();
                    string fileName = ConstructFileName(path, dwlTime, "hac");

                    try
                    {
                        // CreateNew throws IOException when the name already exists. Any
                        // IOException leads to the overwrite question below.
                        fsHAC = new FileStream(fileName, FileMode.CreateNew);
                    }
                    catch (IOException)
                    {
                        string caption = string.Format("{0}", fileName);
                        // Asks the user on screen. Choosing No returns with fsHAC still null, so
                        // the next FileControl call tries again.
                        if (DialogResult.Yes == MessageBox.Show("File already exists. Do you want to overwrite this file?", caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                            fsHAC = new FileStream(fileName, FileMode.Create);
                        else
                            return;
                    }

                    // Written before the signature tuple at the start of every file.
                    WriteBufferToFile(RawSerializing.Serialize(172));

                    // SignatureTuple
                    WriteSignatureTuple();

                    // Numbering example: two channels with power and Sv saving on give channel 1
                    // power=1 and Sv=2, and channel 2 power=3 and Sv=4, so the echo sounder tuple
                    // declares 4. Echo trace saving alone still reserves an Sv identifier, because
                    // single-target tuples hang off it.
                    UInt16 noOfSWChannels = 0;

                    foreach (Channel channel in channelList)
                    {
                        if (saveSampleDataPowerDatagram)
                            channel.sampleDataPowerParentChannelId = ++noOfSWChannels;
                        if (saveSampleDataAngleDatagram)
                            channel.sampleDataAngleParentChannelId = ++noOfSWChannels;
                        if (saveSampleDataSvDatagram || saveEchoTraceDatagram)
                            channel.sampleDataSvParentChannelId = ++noOfSWChannels;
                        if (saveSampleDataSpDatagram)
                            channel.sampleDataSpParentChannelId = ++noOfSWChannels;
                    }

                    // Identifier 0 is shared by the echo sounder tuple and every channel tuple
                    // that refers to it.
                    UInt32 echoSounderDocId = 0;

                    WriteEK60EchoSounderTuple(echoSounderDocId, noOfSWChannels);

                    // Channel tuples
                    foreach (Channel channel in channelList)
                    {
                        // Distance per sample is interval × sound speed × 0.5, and the range start
                        // divided by it gives the first sample. For example, 0.000256 × 1500 × 0.5
                        // = 0.192, so a range start of 10 gives 52.08, truncated to 52.
                        double binSampleDistance = channel.sampleInterval * soundSpeed * 0.5;
                        UInt16 startSample = (UInt16)((int)rangeSurfaceStart / binSampleDistance);
                        double transducerDepth = 0;
                        if (ownShipManagerTransducerDepth != null)
                            transducerDepth = ownShipManagerTransducerDepth.GetTransducerDepthBelowSurface(channel.id, dwlTime, true);

                        if (saveSampleDataPowerDatagram)
                            WriteEK60ChannelTuple(echoSounderDocId, channel.sampleDataPowerParentChannelId, (UInt16)enumSampleDataType.Power, startSample, transducerDepth, channel);
                        if (saveSampleDataAngleDatagram)
                            WriteEK60ChannelTuple(echoSounderDocId, channel.sampleDataAngleParentChannelId, (UInt16)enumSampleDataType.Angle, startSample, transducerDepth, channel);
                        if (saveSampleDataSvDatagram)
                            WriteEK60ChannelTuple(echoSounderDocId, channel.sampleDataSvParentChannelId, (UInt16)enumSampleDataType.Sv, startSample, transducerDepth, channel);
                        if (saveSampleDataSpDatagram)
                            WriteEK60ChannelTuple(echoSounderDocId, channel.sampleDataSpParentChannelId, (UInt16)enumSampleDataType.Sp, startSample, transducerDepth, channel);
                        // The parameter sub-channel uses the Sv identifier both as its parent and
                        // as its own sub-channel identifier, which matches the parent identifier
                        // in single-target tuples.
                        if (saveEchoTraceDatagram)
                            WriteSingleTargetParametersSubChannelTuple(channel.sampleDataSvParentChannelId, channel.sampleDataSvParentChannelId, channel);
                    }

                    if (debug)
                        MsgLog.LogDebugMessage("HAC file created: " + fileName);
                }
            }
            catch (Exception ex) { MsgLog.LogDebugMessage(ex.ToString()); }
        }

        /// <summary>
        /// Writes the end-of-file tuple and closes the file; with no file open it does nothing. The
        /// tuple reaches disk only while saveHAC is true, because it goes through
        /// WriteBufferToFile.
        /// </summary>
        private void CloseHACFile(enumFileClosingMode closingMode)
        {
            if (fsHAC != null)
            {
                // Written before closing so it is the last tuple in the file.
                WriteEndOfFileTuple(closingMode);
                fsHAC.Close();
                // Cleared so FileControl knows to create a new file.
                fsHAC = null;
            }
        }
        #endregion

        #region Tuples

        /// <summary>
        /// Single write path for every tuple. The lock on this object serializes writes, so bytes
        /// from concurrent notifications are not interleaved within the file. The saveHAC/fsHAC
        /// check drops writes when not recording instead of failing.
        /// </summary>
        private void WriteBufferToFile(byte[] buf)
        {
            try
            {
                lock (this)
                {
                    if (saveHAC && fsHAC != null)
                        fsHAC.Write(buf, 0, buf.Length);
                }
            }
            catch (Exception ex) { MsgLog.LogDebugMessage(ex.ToString()); }
        }

        /// <summary>
        /// The name is D, the UTC date as yyyyMMdd, -T, the UTC time as HHmmss, then the extension,
        /// joined to the path with '/'. Two files started in the same second get the same name.
        /// </summary>
        private string ConstructFileName(string path, ulong dwlTime, string extension)
        {
            // The FILETIME value is read as local time and converted back to UTC, giving the UTC
            // moment of the ping.
            DateTime dateTimeUTC = DateTime.FromFileTime((long)dwlTime).ToUniversalTime();
            string name = "D" + dateTimeUTC.ToString("yyyyMMdd") + "-T" + dateTimeUTC.ToString("HHmmss");
            return path + "/" + name + "." + extension;
        }

        /// <summary>
        /// Echo sounder tuple: carries the software channel count, the sound speed and the version
        /// text. The remaining fields get fixed values, so they are identical in every file.
        /// </summary>
        private void WriteEK60EchoSounderTuple(UInt32 echoSounderDocumentIdentifier, UInt16 noOfSWChannels)
        {
            StructEK60EchoSounderTuple structEK60EchoSounderTuple = new StructEK60EchoSounderTuple();
            structEK60EchoSounderTuple.TupleSize = 58;
            structEK60EchoSounderTuple.TupleType = 0xd2; // EK60 echo sounder
            structEK60EchoSounderTuple.NoOfSWChannels = noOfSWChannels;
            structEK60EchoSounderTuple.EchoSounderDocumentIdentifier = echoSounderDocumentIdentifier;

            // Sound speed times 10, truncated: 1500.3 gives 15003. It is 0 if no sound speed has
            // arrived yet.
            structEK60EchoSounderTuple.SoundSpeed = (UInt16)(soundSpeed * 10);
            structEK60EchoSounderTuple.PingInterval = (UInt16)(0);
            structEK60EchoSounderTuple.PingMode = (UInt16)(0xffff);
            structEK60EchoSounderTuple.Space = (UInt16)(0);
            structEK60EchoSounderTuple.Remarks = applicationVersion;
            structEK60EchoSounderTuple.TupleAttribute = 0;
            // 58 + 10 = 68, the full packed length of this struct.
            structEK60EchoSounderTuple.BackLink = structEK60EchoSounderTuple.TupleSize + 10;
            byte[] buf = RawSerializing.Serialize(structEK60EchoSounderTuple);
            WriteBufferToFile(buf);
        }

        /// <summary>
        /// Fills the channel tuple for one software channel from the cached Channel values,
        /// converting each one to an integer with a fixed scale. Convert rounds to nearest and
        /// throws OverflowException when a field cannot hold the value, such as a negative value in
        /// an unsigned field. The catch logs it, and this tuple is then left out of the header.
        /// </summary>
        private void WriteEK60ChannelTuple(UInt32 echoSounderDocumentIdentifier, UInt16 channelParentIdentifier, UInt16 dataType, UInt16 startSample,
            double transducerDepth, Channel channel)
        {
            try
            {
                StructEK60ChannelTuple structEK60ChannelTuple = new StructEK60ChannelTuple();
                structEK60ChannelTuple.TupleSize = 258;
                structEK60ChannelTuple.TupleType = 2100;
                structEK60ChannelTuple.ChannelParentIdentifier = channelParentIdentifier;
                structEK60ChannelTuple.EchoSounderDocumentIdentifer = echoSounderDocumentIdentifier;
                structEK60ChannelTuple.ChannelName = channel.id;
                structEK60ChannelTuple.TransceiverSWVersion = channel.transceiverSWVersion;
                structEK60ChannelTuple.DataType = dataType;
                structEK60ChannelTuple.AcousticFrequency = Convert.ToUInt32(channel.frequency);
                // Absorption is multiplied by 10,000,000: 0.0098 becomes 98000.
                structEK60ChannelTuple.AbsorptionCoefficient = Convert.ToUInt32((channel.absorptionCoefficient * 10000) * 1000);// E-6
                structEK60ChannelTuple.TransmissionPower = Convert.ToUInt32(channel.power);
                // Pulse duration and sample interval are scaled by 1e6: 0.001024 becomes 1024.
                structEK60ChannelTuple.PulseDuration = Convert.ToUInt32(channel.pulseDuration * 1e6);
                structEK60ChannelTuple.BandWidth = Convert.ToUInt32(channel.bandWidth);
                structEK60ChannelTuple.TimeSampleInterval = Convert.ToUInt32(channel.sampleInterval * 1e6);
                structEK60ChannelTuple.StartSample = startSample;
                structEK60ChannelTuple.PlatformIdentifier = (UInt16)(0xffff);
                structEK60ChannelTuple.TransducerShape = (UInt16)(1); // Circle
                // The transducer name is whatever follows the last space in the channel id,
                // including that space: an id "GPT 12" gives " 12". An id with no space gives an
                // empty name.
                int i = channel.id.LastIndexOf(" ");
                if (i >= 0)
                    structEK60ChannelTuple.TransducerName = channel.id.Substring(i);
                else
                    structEK60ChannelTuple.TransducerName = "";

                structEK60ChannelTuple.TransducerBeamType = (UInt16)(channel.beamType);
                // Depths and angles use a scale of 10000: a depth of 6.2 becomes 62000, and an
                // offset of -1.5 becomes -15000 in the signed fields.
                structEK60ChannelTuple.TransducerInstallationDepth = Convert.ToUInt32(transducerDepth * 10000);
                structEK60ChannelTuple.TransducerRotationAngle = Convert.ToInt32(channel.transducerRotationAngle * 10000);
                structEK60ChannelTuple.TransducerFaceAlongshipAngleOffset = Convert.ToInt32(channel.transducerFaceAlongshipAngleOffset * 10000);
                structEK60ChannelTuple.TransducerFaceAthwarthipAngleOffset = Convert.ToInt32(channel.transducerFaceAthwartshipAngleOffset * 10000);
                structEK60ChannelTuple.TransducerMainBeamAxisAlongshipAngleOffset = Convert.ToInt32(channel.angleOffsetAlongship * 10000);
                structEK60ChannelTuple.TransducerMainBeamAxisAthwartshipAngleOffset = Convert.ToInt32(channel.angleOffsetAthwartship * 10000);
                structEK60ChannelTuple.TransducerAlongshipAngleSensitivity = Convert.ToUInt32(channel.angleSensitivityAlongship * 10000);
                structEK60ChannelTuple.TransducerAthwartshipAngleSensitivity = Convert.ToUInt32(channel.angleSensitivityAthwartship * 10000);
                structEK60ChannelTuple.TransducerAlongship3dBBeamWidth = Convert.ToUInt32(channel.beamWidthAlongship * 10000);
                structEK60ChannelTuple.TransducerAthwartship3dBBeamWidth = Convert.ToUInt32(channel.beamWidthAthwartship * 10000);
                structEK60ChannelTuple.TransducerEquivalentTwoWayBeamAngle = Convert.ToInt32(channel.equivalentBeamAngle * 10000);
                structEK60ChannelTuple.TransducerGain = Convert.ToUInt32(channel.gain * 10000);
                structEK60ChannelTuple.TransducersACorrection = Convert.ToInt32(channel.saCorrection * 10000);
                structEK60ChannelTuple.BottomDetectionMinimumDepth = Convert.ToUInt32(channel.bottomDetectionMinimumDepth * 10000);
                structEK60ChannelTuple.BottomDetectionMaximumDepth = Convert.ToUInt32(channel.bottomDetectionMaximumDepth * 10000);
                structEK60ChannelTuple.BottomDetectionMinimumLevel = Convert.ToInt32(channel.bottomDetectionBackstepMinimumLevel * 10000);
                structEK60ChannelTuple.Remarks = "ChannelTuple comment";
                structEK60ChannelTuple.TupleAttribute = 0;
                // 258 + 10 = 268, the full packed length.
                structEK60ChannelTuple.BackLink = structEK60ChannelTuple.TupleSize + 10;
                byte[] buf = RawSerializing.Serialize(structEK60ChannelTuple);
                WriteBufferToFile(buf);
            }
            catch (Exception ex) { MsgLog.LogDebugMessage(ex.ToString()); }
        }

        /// <summary>
        /// Builds a ping tuple from raw sample data. Each sample becomes an entry made of a 2-byte
        /// sample index followed by the converted value or values. The header is serialized, the
        /// entries are spliced in before TupleAttribute and BackLink, and the whole tuple is
        /// written in one call. Nothing is written while not recording.
        /// </summary>
        private unsafe void WritePingU16Tuple(ulong dwlTime, UInt16 channelParentId, UInt16 tupleType, UInt16 transmitterMode, UInt32 pingNumber,
            double bottomDepth, double transducerDepth, byte[] sampleData)
        {
            try
            {
                if (!saveHAC)
                    return;

                DateTime dt = DateTime.FromFileTime((long)dwlTime);
                StructTimeANSI structTimeDataLocal = GetANSILocalTime(dt);

                byte[] data;
                // Angle input is pairs of signed bytes. Each pair becomes 6 bytes: the index, then
                // both converted angles. 100 input bytes give 50 entries in 300 bytes.
                if (tupleType == 10031) // Angle
                {
                    data = new byte[sampleData.Length * 3];

                    for (int i = 0; i < (data.Length / 6); i++)
                    {
                        byte[] buf = BitConverter.GetBytes((UInt16)i);
                        data[i * 6] = buf[0];
                        data[i * 6 + 1] = buf[1];
                        // The cast to sbyte reads the byte as signed: 0xC0 gives -64, which
                        // converts to -900.
                        buf = BitConverter.GetBytes(ConvertToElectricalAngle((sbyte)sampleData[i * 2]));
                        data[i * 6 + 2] = buf[0];
                        data[i * 6 + 3] = buf[1];
                        buf = BitConverter.GetBytes(ConvertToElectricalAngle((sbyte)sampleData[i * 2 + 1]));
                        data[i * 6 + 4] = buf[0];
                        data[i * 6 + 5] = buf[1];
                    }
                }
                else
                {
                    data = new byte[sampleData.Length * 2];

                    // Other types are 16-bit samples. Each 2-byte sample becomes 4 bytes: the
                    // index and the scaled value. 100 input bytes give 50 entries in 200 bytes.
                    for (int i = 0; i < (data.Length / 4); i++)
                    {
                        byte[] buf = BitConverter.GetBytes((UInt16)i);
                        data[i * 4] = buf[0];
                        data[i * 4 + 1] = buf[1];
                        Int16 tmp = 0;
                        // The sample is read in native byte order through a pinned pointer, which
                        // matches BitConverter on the same machine.
                        fixed (byte* ptr = &sampleData[i * 2])
                        {
                            tmp = *(Int16*)ptr;
                        }
                        // Multiplied by 0.011758984 and by 100, then truncated toward zero to
                        // Int16: 1000 gives 1175.8984, written as 1175.
                        double val = tmp * 0.011758984 * 100;
                        buf = BitConverter.GetBytes((Int16)val);
                        data[i * 4 + 2] = buf[0];
                        data[i * 4 + 3] = buf[1];
                    }
                }

                StructPingU16Tuple structPingU16Tuple = new StructPingU16Tuple();

                // 22 plus the entry bytes: 22 + 200 = 222. BackLink is then 232, the 32-byte
                // header plus the 200 bytes spliced in.
                structPingU16Tuple.TupleSize = (uint)22 + (uint)data.Length;
                structPingU16Tuple.TupleType = tupleType;
                structPingU16Tuple.ChannelParentIdentifier = channelParentId;
                structPingU16Tuple.TimeFraction = structTimeDataLocal.TimeFraction;
                structPingU16Tuple.Time = structTimeDataLocal.Time;
                structPingU16Tuple.TransmitterMode = transmitterMode;
                structPingU16Tuple.PingNumber = pingNumber;

                // Bottom range below the transducer: a depth of 85.4 with the transducer at 6.2
                // gives 79200. A bottom at or above the transducer, including the 0 depth before
                // any bottom data arrives, writes int.MaxValue instead.
                if (bottomDepth > transducerDepth)
                    structPingU16Tuple.DetectedBottomRange = (int)((bottomDepth - transducerDepth) * 1000d); // mm
                else
                    structPingU16Tuple.DetectedBottomRange = int.MaxValue;
                structPingU16Tuple.TupleAttribute = 0;
                structPingU16Tuple.BackLink = structPingU16Tuple.TupleSize + 10;

                // Splice: the 32-byte header is copied whole, the entries overwrite it from byte
                // 24 (where TupleAttribute started), and the header's last 8 bytes are copied
                // again at the end. For 200 entry bytes the result is 232 bytes, with
                // TupleAttribute and BackLink at bytes 224 to 231.
                int backLinkSiz = sizeof(Int32) + sizeof(UInt32); // TupleAttribute and BackLink
                byte[] buf1 = RawSerializing.Serialize(structPingU16Tuple);

                byte[] buf2 = new byte[buf1.Length + data.Length];

                buf1.CopyTo(buf2, 0);
                Array.Copy(data, 0, buf2, buf1.Length - backLinkSiz, data.Length);
                Array.Copy(buf1, buf1.Length - backLinkSiz, buf2, buf2.Length - backLinkSiz, backLinkSiz);

                WriteBufferToFile(buf2);
            }
            catch (Exception ex) { if (debug) MsgLog.LogDebugMessage(ex.ToString()); }
        }

        /// <summary>
        /// Position tuple stamped with the notification time; it is written only when a longitude
        /// arrives.
        /// </summary>
        private void WriteStandardPositionTuple(ulong dwlTime, double latitude, double longitude)
        {
            StructStandardPositionTuple structStandardPositionTuple = new StructStandardPositionTuple();
            DateTime dt = DateTime.FromFileTime((long)dwlTime);
            StructTimeANSI structTimeDataLocal = GetANSILocalTime(dt);
            // The GMT field comes from the same helper, applied to the UTC-converted time.
            StructTimeANSI structTimeDataGMT = GetANSILocalTime(dt.ToUniversalTime());
            structStandardPositionTuple.TupleSize = 26;
            structStandardPositionTuple.TupleType = 0x14;
            structStandardPositionTuple.TimeFraction = structTimeDataLocal.TimeFraction;
            structStandardPositionTuple.Time = structTimeDataLocal.Time;
            structStandardPositionTuple.GMTTime = structTimeDataGMT.Time;
            structStandardPositionTuple.PositioningSystem = 0xffff;
            structStandardPositionTuple.Space = 0;
            // Values are multiplied by 1,000,000 and truncated: 60.1234567 becomes 60123456.
            structStandardPositionTuple.Latitude = (Int32)(latitude * 1000000);
            structStandardPositionTuple.Longitude = (Int32)(longitude * 1000000);
            structStandardPositionTuple.TupleAttribute = 0;
            structStandardPositionTuple.BackLink = structStandardPositionTuple.TupleSize + 10;
            byte[] buf = RawSerializing.Serialize(structStandardPositionTuple);
            WriteBufferToFile(buf);
        }

        /// <summary>
        /// Signature tuple. AcquisitionSWVersion comes from applicationVersion cut to its first two
        /// dot-separated parts, and AcquisitionSWId packs up to four characters of applicationName.
        /// </summary>
        private void WriteSignatureTuple()
        {
            StructSignatureTuple structSignatureTuple = new StructSignatureTuple();
            structSignatureTuple.TupleSize = 14;
            structSignatureTuple.TupleType = 0xffff;
            structSignatureTuple.HACIdentifier = 0xacac;
            structSignatureTuple.HACVersion = 0x0096;
            string tmpVersion = applicationVersion;
            // Cuts at the second dot: "12.1.3" becomes "12.1". Text with one dot or none is kept
            // whole.
            int pos = applicationVersion.IndexOf(".");
            if (pos >= 0)
            {
                pos = applicationVersion.IndexOf(".", pos + 1);
                if (pos >= 0)
                    tmpVersion = applicationVersion.Remove(pos, applicationVersion.Length - pos);
            }
            double val = 0;
            // Only digits and dots are accepted; "1.2a" or an empty string leaves the version at
            // 0.
            if (tmpVersion.Length > 0)
            {
                bool OK = true;
                for (int j = 0; j < tmpVersion.Length; j++)
                    if (tmpVersion[j] != '.' && !Char.IsNumber(tmpVersion, j))
                    {
                        OK = false;
                        break;
                    }
                if (OK)
                    val = Convert.ToDouble(tmpVersion, cultureInfo);
            }
            // Convert.ToUInt16 rounds rather than truncates, so 12.1 × 100 = 1209.999… still gives
            // 1210.
            structSignatureTuple.AcquisitionSWVersion = Convert.ToUInt16(val * 100); // AcquisitionSWVersion is 8.3, for example 3.03 = 303, 12.1 = 1210.
            // The marshaled size of a UInt32 is 4, so at most four characters are used.
            int size = Marshal.SizeOf(structSignatureTuple.AcquisitionSWId);
            if (applicationName.Length < size)
                size = applicationName.Length;
            for (int i = 0; i < size; i++)
                structSignatureTuple.AcquisitionSWId += ((UInt32)applicationName[i] << (i * 8));
            structSignatureTuple.TupleAttribute = 0;
            structSignatureTuple.BackLink = structSignatureTuple.TupleSize + 10;
            byte[] buf = RawSerializing.Serialize(structSignatureTuple);
            WriteBufferToFile(buf);
        }

        /// <summary>
        /// End-of-file tuple, stamped with the current clock rather than a ping time.
        /// </summary>
        private void WriteEndOfFileTuple(enumFileClosingMode closingMode)
        {
            StructEndOfFileTuple structEndOfFileTuple = new StructEndOfFileTuple();
            DateTime dt = DateTime.Now;
            StructTimeANSI structTimeDataLocal = GetANSILocalTime(dt);

            structEndOfFileTuple.TupleSize = 14;
            structEndOfFileTuple.TupleType = 0xfffe; // End of file tuple
            structEndOfFileTuple.TimeFraction = structTimeDataLocal.TimeFraction;
            structEndOfFileTuple.Time = structTimeDataLocal.Time;
            structEndOfFileTuple.ClosingMode = (UInt16)closingMode; // 0: by the user, 1: auto by HACOutputMgr COM object
            structEndOfFileTuple.TupleAttribute = 0;
            structEndOfFileTuple.BackLink = structEndOfFileTuple.TupleSize + 10;
            byte[] buf = RawSerializing.Serialize(structEndOfFileTuple);
            WriteBufferToFile(buf);
        }

        /// <summary>
        /// Writes the single-target detection settings for the sub-channel, each multiplied by 100
        /// and truncated: a minimum echo length of 0.8 becomes 80. The values are the current
        /// settings at the moment the file is created.
        /// </summary>
        private void WriteSingleTargetParametersSubChannelTuple(UInt16 parentSoftwareChannelIdentifier, UInt16 subChannelParentIdentifier, Channel channel)
        {
            try
            {
                SingleTargetParametersSubChannelTuple singleTargetParametersSubChannelTuple = new SingleTargetParametersSubChannelTuple();
                singleTargetParametersSubChannelTuple.TupleSize = 54;
                singleTargetParametersSubChannelTuple.TupleType = 4000;
                singleTargetParametersSubChannelTuple.ParentSoftwareChannelIdentifier = parentSoftwareChannelIdentifier;// Up stream identifier, typically sample data Sv
                singleTargetParametersSubChannelTuple.SubChannelParentIdentifier = subChannelParentIdentifier;
                singleTargetParametersSubChannelTuple.ThresholdValue = (UInt16)((double)echoTraceMinTsValue * 100); // scaled with factor 100
                singleTargetParametersSubChannelTuple.MinimumEchoLength = (UInt16)((double)echoTraceMinEchoLength * 100);
                singleTargetParametersSubChannelTuple.MaximumEchoLength = (UInt16)((double)echoTraceMaxEchoLength * 100);
                singleTargetParametersSubChannelTuple.MaximumGainCompensation = (UInt16)((double)echoTraceMaxGainComp * 100);
                singleTargetParametersSubChannelTuple.MaximumPhaseCompensation = (UInt16)((double)echoTraceMaxPhaseDev * 100);
                singleTargetParametersSubChannelTuple.Remarks = "SingleTarget Par SC comment";
                singleTargetParametersSubChannelTuple.TupleAttribute = 0;
                singleTargetParametersSubChannelTuple.BackLink = singleTargetParametersSubChannelTuple.TupleSize + 10;
                byte[] buf = RawSerializing.Serialize(singleTargetParametersSubChannelTuple);
                WriteBufferToFile(buf);
            }
            catch (Exception ex) { MsgLog.LogDebugMessage(ex.ToString()); }
        }

        /// <summary>
        /// Single-target tuple: a header with the ping number, the recorded range and the bottom
        /// range, followed by the trace records unchanged. As in WritePingU16Tuple, the records are
        /// spliced in before TupleAttribute and BackLink.
        /// </summary>
        private void WriteSingleTargetTuple(ulong dwlTime, UInt16 channelParentId, UInt32 pingNumber, double bottomDepth, double transducerDepth,
            uint noOfTraces, byte[] traceBuffer)
        {
            try
            {
                if (!saveHAC)
                    return;

                DateTime dt = DateTime.FromFileTime((long)dwlTime);
                StructTimeANSI structTimeDataLocal = GetANSILocalTime(dt);

                SingleTargetTuple singleTargetTuple = new SingleTargetTuple();

                singleTargetTuple.TupleSize = (uint)34 + (uint)traceBuffer.Length;
                singleTargetTuple.TupleType = 10090;
                singleTargetTuple.TimeFraction = structTimeDataLocal.TimeFraction;
                singleTargetTuple.Time = structTimeDataLocal.Time;
                singleTargetTuple.ParentChannelId = channelParentId;
                singleTargetTuple.PingNumber = pingNumber;
                // Ranges are multiplied by 10000: start 10 with range 500 gives StartRange 100000
                // and EndRange 5100000.
                singleTargetTuple.StartRange = (uint)((int)rangeSurfaceStart * 10000);
                singleTargetTuple.EndRange = (uint)(((int)rangeSurface + (int)rangeSurfaceStart) * 10000);
                // Same bottom rule as the ping tuple, but with a scale of 10000: 79.2 gives
                // 792000. A bottom not below the transducer gives int.MaxValue.
                if (bottomDepth > transducerDepth)
                    singleTargetTuple.BottomRange = (int)((bottomDepth - transducerDepth) * 10000);
                else
                    singleTargetTuple.BottomRange = int.MaxValue;
                singleTargetTuple.NoOfDetectedSingleTargets = noOfTraces;
                singleTargetTuple.TupleAttribute = 0;
                singleTargetTuple.BackLink = singleTargetTuple.TupleSize + 10;

                int backLinkSiz = sizeof(Int32) + sizeof(UInt32); // TupleAttribute and BackLink
                byte[] buf1 = RawSerializing.Serialize(singleTargetTuple);

                byte[] buf2 = new byte[buf1.Length + traceBuffer.Length];
                buf1.CopyTo(buf2, 0);
                // For 40 trace bytes: a 44-byte header, traces at bytes 36 to 75, and
                // TupleAttribute and BackLink at 76 to 83. TupleSize is then 74 and BackLink 84,
                // which matches the total length.
                Array.Copy(traceBuffer, 0, buf2, buf1.Length - backLinkSiz, traceBuffer.Length);
                Array.Copy(buf1, buf1.Length - backLinkSiz, buf2, buf2.Length - backLinkSiz, backLinkSiz);

                WriteBufferToFile(buf2);
            }
            catch (Exception ex) { if (debug) MsgLog.LogDebugMessage(ex.ToString()); }
        }

        /// <summary>
        /// Converts a DateTime to whole seconds since the epoch the method constructs, plus a
        /// fraction. The epoch is midnight UTC converted to local time, so for a local input the
        /// difference is the true number of seconds since the epoch.
        /// </summary>
        private StructTimeANSI GetANSILocalTime(DateTime dt)
        {
            DateTime dtStart = new DateTime(1970, 1, 1).ToLocalTime();
            TimeSpan difference = dt - dtStart;
            StructTimeANSI structTimeANSI;
            structTimeANSI.Time = (UInt32)difference.TotalSeconds;
            // Milliseconds times 10, so the fraction counts tenths of a millisecond at millisecond
            // precision: 123 ms gives 1230.
            structTimeANSI.TimeFraction = (UInt16)(difference.Milliseconds * 10);
            return (structTimeANSI);
        }

        /// <summary>
        /// Returns step × 180 × 10 / 128 with integer division toward zero: 64 gives 900, -128
        /// gives -1800, and 127 gives 1785.
        /// </summary>
        private Int16 ConvertToElectricalAngle(sbyte step)
        {
            int angleStep = (step * 180 * 10) / 0x80;
            return ((Int16)(angleStep));
        }

        /// <summary>
        /// Called before each ping or single-target write. It opens a file on the first data after
        /// recording starts. When the file has grown past maxFileSize, it rolls over: the old file
        /// gets an Automatic end-of-file tuple and a new file is named from this ping's time. The
        /// check runs before the write, so a file ends slightly over the limit: with a limit of
        /// 1000000, a file at 1000100 bytes is closed on the next call.
        /// </summary>
        private void FileControl(ulong pingTime)
        {
            if (saveHAC && fsHAC == null)
                NewHACFile(pingTime);

            // A limit of 0 or less skips the size check, so the file grows without rollover.
            if ((fsHAC != null) && (int)maxFileSize > 0 && (fsHAC.Position > (int)maxFileSize))
            {
                CloseHACFile(enumFileClosingMode.Automatic);
                if (saveHAC && fsHAC == null)
                    NewHACFile(pingTime);
            }
        }
        #endregion
    }
}
