/*
 * Integration tests that launch the sounder output manager through ComponentManager from an XML
 * configuration that Config builds, together with core components and the test classes above for
 * environment, ping configuration and storage. Each test opens a Lan, a loopback UDP receiver
 * whose ports become the local and remote ports of "Lan Port 1". It then creates a Run, which
 * launches the components and starts a live operation. Next it adds a port or file output for one
 * output type, pushes data in, and checks what arrives on the socket or in the audit files. Run is
 * disposed before Lan, so the socket stays open until the operation ends and the components shut
 * down.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.ComponentManagement.ComponentManager;
using Lornevia.DataOutputManagement.SounderOutputMgr.DataCollectors;
using Lornevia.SonarCoreStandIns;
using Xunit;
using DirectionHcs = Lornevia.CommonAndInterfaces.TopsideApiDataTypes.DirectionHcs;

namespace Lornevia.Tests
{
    /// <summary>
    /// The own ship's environment values (sound speed, temperature, salinity) under the native-text
    /// names the relay and the audit read them by (the own ship manager names its environment group
    /// in plain text, which the opaque keys cannot match).
    /// </summary>
    public class EnvironmentStandIn : ParameterProviderComponent
    {
        /// <summary>
        /// Public so the tests can push values straight in with Update or TimedUpdate and have them
        /// reach the relay and the audit.
        /// </summary>
        public readonly DoubleParameter SoundVelocity = new DoubleParameter();
        public readonly DoubleParameter Temperature = new DoubleParameter();
        public readonly DoubleParameter Salinity = new DoubleParameter();

        public EnvironmentStandIn()
        {
            // Called here as well as in the test class's static constructor, so the keys are in
            // place before any parameter below is initialized, whichever runs first.
            ParameterAttributeKeys.Supply();
            // Each path is the environment group name, a slash, then the value's name.
            string group = EKText.EnvironmentDataString + "/";
            // These defaults are what the audit shows for unchanged values. The audit test changes
            // only the sound speed, so its HTML row reads 1487.0, 10.0 and 35.
            Add(SoundVelocity.Initialize(group + EKText.SoundVelocityString, "Sound speed", 1500.0));
            Add(Temperature.Initialize(group + EKText.TemperatureString, "Temperature", 10.0));
            Add(Salinity.Initialize(group + EKText.SalinityString, "Salinity", 35.0));
        }
    }

    /// <summary>
    /// Stands in for the core's ping mode manager (a host) as far as the pre-information output reads
    /// it: the current ping configuration, one transceiver with one 38 kHz ping and one fan.
    /// </summary>
    public class PingModeManagerStandIn : IComponentRunControl, IPingModeManager, IPingConfigurationProvider, IPingConfigurationDataset
    {
        /// <summary>
        /// One transceiver shared by every PingConfiguration built below and by
        /// GetTransceiverByIndex, so each read sees the same ping and fan.
        /// </summary>
        private readonly TransceiverConfig _transceiver = new TransceiverConfig
        {
            TransceiverName = "TRX1",
            TxConfig = new TxConfiguration
            {
                NoOfPings = 1,
                TxPings = new[]
                {
                    new TxPingConfig
                    {
                        // The pre-information test reads the name "P38", the frequency 38000 and
                        // the range 100 back out of the telegram at fixed offsets.
                        Id = 1, PingName = "P38", Frequency = 38000, PulseDuration = 0.001f, Decimation = 1, Range = 100,
                        BeamWidthX = 7, BeamWidthY = 7, SteeringVectorHcs = new VectorI { X = 1 }
                    }
                }
            },
            RxConfig = new RxConfiguration
            {
                NoOfFans = 1,
                Fans = new[]
                {
                    new FanConfig
                    {
                        // TxPingId 1 ties this fan to the ping with Id 1 above.
                        TxPingId = 1, SampleInterval = 0.0001, NoOfRxBeams = 1,
                        RxBeams = new[] { new RxBeamConfig { BeamWidthX = 7, BeamWidthY = 7, SteeringVectorHcs = new DirectionHcs { DirectionX = 1 } } }
                    }
                }
            }
        };

        /// <summary>
        /// Subscriptions are ignored; the configuration never changes, so there is nothing to
        /// notify.
        /// </summary>
        public void AddPingConfigurationSubscriber(object subscriber) { }
        public void RemovePingConfigurationSubscriber(object subscriber) { }
        /// <summary>
        /// Hands out this object itself as the configuration, so the caller reaches the dataset
        /// members below through it.
        /// </summary>
        public void GetCurrentPingConfiguration(out object config) { config = this; }

        public PingConfiguration PingConfiguration
        {
            // A new wrapper on each read, around the same transceiver, with NoOfTransceivers
            // matching the one-element array.
            get { return new PingConfiguration { NoOfTransceivers = 1, TransceiverConfig = new[] { _transceiver } }; }
        }

        public int NoOfTransceivers { get { return 1; } }
        /// <summary>
        /// The index is ignored: any index, even out of range, returns the one transceiver.
        /// </summary>
        public TransceiverConfig? GetTransceiverByIndex(int index) { return _transceiver; }

        /// <summary>
        /// These throw, so if an output starts reading any of them the test fails loudly instead of
        /// running on an invented value.
        /// </summary>
        public int Id { get { throw new NotSupportedException(); } }
        public string ConfigurationName { get { throw new NotSupportedException(); } }
        public TransceiverConfig? GetTransceiverByName(string transceiverName) { throw new NotSupportedException(); }
        public TxPingConfig? GetTxPingById(int id) { throw new NotSupportedException(); }
        public FanConfig? GetRxFanByName(string theFanName) { throw new NotSupportedException(); }
        public ITransceiverConfiguration GetTransceiverConfigByName(string theName) { throw new NotSupportedException(); }
        public ITransceiverConfiguration GetTransceiverConfigByIndex(int theIndex) { throw new NotSupportedException(); }
        public object GetConfiguration(string theName) { throw new NotSupportedException(); }
        public string ConfigurationAsString { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public string GetPingChannels(string ping) { throw new NotSupportedException(); }
        public bool GetWeighSetsAndMapping(string Array, string TxRxDir, out object weights, out object weightMap) { throw new NotSupportedException(); }
        public string[] GetArrayNames() { throw new NotSupportedException(); }
        public string GetAutoSearchArrayName() { throw new NotSupportedException(); }
        public IPulseSettingsManager PulseSettingsManager { get { throw new NotSupportedException(); } }
        public string[] FanNames { get { throw new NotSupportedException(); } }
        public string[] DatasetNames { get { throw new NotSupportedException(); } }
        public string[] DataSet4Tracking { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public AutoSearchBearingSource GetAutoSearchBearingSource() { throw new NotSupportedException(); }

        /// <summary>
        /// Each lifecycle step succeeds with nothing to load, acquire or run, so LaunchComponents
        /// can report success.
        /// </summary>
        public bool LoadConfiguration(IHierarchicalParameterStg stg) { return true; }
        public bool AcquireServices(IServiceProvider integrator) { return true; }
        public bool Start() { return true; }
        public bool Stop() { return true; }
        public bool ReleaseServices() { return true; }
    }

    /// <summary>
    /// The sounder output manager's relay, marker, audit and pre-information outputs (050), launched
    /// by ComponentManager with the core's stand-ins.
    /// </summary>
    public class SounderOutputRelayTests
    {
        /// <summary>
        /// Runs once before the first test, so the parameter attribute keys exist before any
        /// configuration is parsed or component launched.
        /// </summary>
        static SounderOutputRelayTests()
        {
            ParameterAttributeKeys.Supply();
        }

        [Fact]
        public void AWaterTemperatureIsRelayedAsAnMtwTelegramOnTheLanPort()
        {
            // Lan is created first because Config writes its ports into the configuration. It is
            // disposed after Run, so the socket stays open while components still send.
            using (var lan = new Lan())
            using (var run = new Run(Config(lan, Environment, "<RelayOutput Enabled=\"1\" Temperature=\"1\"/>")))
            {
                // The output is added after launch, onto the port that Config names, so its
                // telegrams go to the Lan receiver.
                run.AddPortOutput(EnumRelayType.Temperature.ToString());
                // The telegram's time field comes from this timestamp: 13:45:07.250 gives
                // 13450725, that is hours, minutes, seconds and hundredths.
                ulong time = (ulong)new DateTime(2026, 1, 2, 13, 45, 7, 250, DateTimeKind.Utc).ToFileTimeUtc();
                ((EnvironmentStandIn)run.Manager.GetService(typeof(EnvironmentStandIn))).Temperature.TimedUpdate(12.5, time);

                // The checksum covers the characters between '$' and '*'.
                string body = "SDMTW,13450725,12.50,C";
                // The checksum of the body is printed as two upper-case hex digits after '*', so
                // the whole line must match character for character.
                Assert.Equal("$" + body + "*" + RelayCollector.GetCheckSum(body).ToString("X2"), lan.Receive());
            }
        }

        [Fact]
        public void AMarkerGoesOutOnTheLanPortOnceAMarkersOutputIsSet()
        {
            using (var lan = new Lan())
            using (var run = new Run(Config(lan, "", "<MarkersOutput Enabled=\"1\" Markers=\"1\"/>")))
            {
                var markers = (IMarkersOuput)run.Manager.GetService(typeof(IMarkersOuput));
                // Inactive until a port output of the markers type has been added, as the next two
                // lines check.
                Assert.False(markers.IsMarkersOutputActive());
                run.AddPortOutput(EnumMarkersType.Markers.ToString());
                Assert.True(markers.IsMarkersOutputActive());

                // Only the marker text and a newline are expected on the port; the time argument
                // does not appear in the received text.
                markers.SendMarker(131000000000000000UL, "M7");

                // Receive decodes the datagram as ASCII, so the newline must be the platform's
                // NewLine exactly.
                Assert.Equal("M7" + System.Environment.NewLine, lan.Receive());
            }
        }

        [Fact]
        public void AChangedSoundSpeedIsWrittenToTheAuditFileWhileRecording()
        {
            // A fresh folder per run, so the Single calls below see only this test's HTML and CSV
            // files.
            string folder = Path.Combine(Path.GetTempPath(), "audit" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                // The environment class, the storage class from this assembly and a real
                // OwnShipManager are launched. The storage node sets FilePath to the folder, which
                // is where the audit files appear.
                using (var lan = new Lan())
                using (var run = new Run(Config(lan,
                    Environment +
                    "<" + EKText.SounderStorageManagerString + " Type=\"Lornevia.Tests.dll;Lornevia.Tests.StorageManagerStandIn\" StartOrder=\"5\"/>" +
                    "<OwnShipManager Type=\"OwnShipManager.dll;Lornevia.ShipAndEnvironmentData.OwnShipManager.OwnShipManager\" StartOrder=\"5\"/>",
                    "<AuditOutput Enabled=\"1\" HTML=\"1\" CSV=\"1\"/>",
                    "<" + EKText.SounderStorageManagerString + " FilePath=\"" + folder + "\"/>" + OwnShipNode)))
                {
                    // Both file outputs are added before recording starts, so both are in place
                    // when the audit opens.
                    run.AddFileOutput(EnumAuditOutputType.HTML.ToString());
                    run.AddFileOutput(EnumAuditOutputType.CSV.ToString());
                    var storage = (StorageManagerStandIn)run.Manager.GetService(typeof(StorageManagerStandIn));

                    // Raw-data recording starts processed-data recording, which opens the audit.
                    storage.SaveRawData.Update(1);
                    ((EnvironmentStandIn)run.Manager.GetService(typeof(EnvironmentStandIn))).SoundVelocity.Update(1487.0);
                    // Recording stops inside the run. The files are read only after the using
                    // block ends, once Dispose has terminated the operation and shut the
                    // components down.
                    storage.SaveRawData.Update(0);
                }

                // The update report marks the changed value only.
                Assert.Contains("<td bgcolor=\"#bfbfbf\">1487.0</td><td>10.0</td><td>35</td>",
                    File.ReadAllText(Directory.GetFiles(folder, "*.HTML").Single()));
                // Every section of the CSV audit is empty (CsvAuditOutput): its file stays empty.
                Assert.Equal(0, new FileInfo(Directory.GetFiles(folder, "*.CSV").Single()).Length);
            }
            finally
            {
                // Removed recursively in finally, even when an assertion fails.
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ThePreInformationTelegramOfThePingConfigurationGoesOutOnTheLanPort()
        {
            // The ping mode manager here is the class above, loaded from this test assembly by its
            // Type attribute.
            using (var lan = new Lan())
            using (var run = new Run(Config(lan,
                "<PingModeManager Type=\"Lornevia.Tests.dll;Lornevia.Tests.PingModeManagerStandIn\" StartOrder=\"5\"/>",
                "<PreInformation Enabled=\"1\" PreInformation=\"1\"/>")))
            {
                run.AddPortOutput(EnumPreInformation.PreInformation.ToString());

                // The collector's timer sends it once a second.
                byte[] telegram = lan.ReceiveBytes();
                // The length, 107, is a UInt16 both at offset 0 and at 105, which holds the last
                // two bytes (105 + 2 = 107).
                Assert.Equal(107, telegram.Length);
                // The byte count leads and ends it.
                Assert.Equal(107, BitConverter.ToUInt16(telegram, 0));
                Assert.Equal(107, BitConverter.ToUInt16(telegram, 105));
                Assert.Equal(0x2A, telegram[2]);
                // Operation started live: the sounder is pinging.
                Assert.Equal(1, telegram[3]);
                Assert.Equal(1, BitConverter.ToUInt16(telegram, 12));
                // The ping: its name (count and UTF-16 characters), frequency, then the gate length and the fans.
                Assert.Equal(3, BitConverter.ToUInt16(telegram, 15));
                Assert.Equal("P38", Encoding.Unicode.GetString(telegram, 17, 6));
                // Frequency 38000 is a float at offset 50 and range 100 is a double at offset 78,
                // both from the ping configured above; offset 86 holds 1, matching the one fan.
                Assert.Equal(38000f, BitConverter.ToSingle(telegram, 50));
                Assert.Equal(100.0, BitConverter.ToDouble(telegram, 78));
                Assert.Equal(1, BitConverter.ToUInt16(telegram, 86));

                // Closed, then opened again to replay: the telegram after the next reports it opened.
                ((IOperationControlObserver)run.Outputs).TerminateOperation();
                ((IOperationControlObserver)run.Outputs).StartOperation(true, "");
                lan.ReceiveBytes();
                Assert.Equal(1, lan.ReceiveBytes()[3]);
            }
        }

        /// <summary> A loopback UDP receiver and a free local port for the port manager stand-in </summary>
        private sealed class Lan : IDisposable
        {
            /// <summary>
            /// Bound to port 0 on loopback so the system picks a free port; RemotePort reads it
            /// back.
            /// </summary>
            private readonly UdpClient _receiver = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            public readonly int LocalPort;

            public Lan()
            {
                // Receive waits at most 5000 ms and then throws a SocketException, so a missing
                // telegram fails the test instead of hanging it.
                _receiver.Client.ReceiveTimeout = 5000;
                // The probe binds a free port and closes at once; that number goes to the port
                // manager as its local port, distinct from the receiver's port.
                using (var probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
                {
                    LocalPort = ((IPEndPoint)probe.Client.LocalEndPoint).Port;
                }
            }

            /// <summary>
            /// Config gives this as the Lan port's RemotePort, so it is where the outputs send.
            /// </summary>
            public int RemotePort { get { return ((IPEndPoint)_receiver.Client.LocalEndPoint).Port; } }

            public byte[] ReceiveBytes()
            {
                var from = new IPEndPoint(IPAddress.Any, 0);
                // The sender's endpoint is written into from but not used.
                return _receiver.Receive(ref from);
            }

            public string Receive()
            {
                // ASCII suits the text telegrams; binary ones are read with ReceiveBytes.
                return Encoding.ASCII.GetString(ReceiveBytes());
            }

            public void Dispose()
            {
                _receiver.Close();
            }
        }

        /// <summary> The components of a configuration, launched and started; shut down on dispose </summary>
        private sealed class Run : IDisposable
        {
            public readonly ComponentManager Manager = new ComponentManager();
            public readonly IOutputManager Outputs;

            public Run(string configuration)
            {
                // Reset with null before launch and again on dispose, so each run starts and ends
                // in the same logging state.
                MsgLog.Initialize(null);
                Manager.InstallationRootCatalog = Path.GetTempPath();
                // The global storage is an empty root; all component and output settings come from
                // the configuration string.
                Manager.GlobalParameterStorage = (IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString("<ApplicationConfiguration/>");
                Manager.ConfigurationParameterStorage = (IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString(configuration);
                // Loads each component under Components by its "assembly;class" Type from the bin
                // path; a failed launch stops the test here.
                Assert.True(Manager.LaunchComponents(ApplicationProperties.ApplicationBinPath));
                // The same object is cast to IOperationControlObserver to start and end
                // operations.
                Outputs = (IOutputManager)Manager.GetService(typeof(IOutputManager));
                // The core's operation control starts the operation.
                ((IOperationControlObserver)Outputs).StartOperation(false, "");
            }

            /// <summary>
            /// Starts from the type's default configuration and routes it to "Lan Port 1", the port
            /// Config declares. A null result from AddNewOutputDestination fails the test.
            /// </summary>
            public void AddPortOutput(string type)
            {
                BaseOutputConfiguration configuration = Outputs.CreateDefaultBaseOutputConfiguration(type);
                configuration.OutputDestination = EnumOutputDestination.Port;
                configuration.PortName = "Lan Port 1";
                configuration.OriginalPortName = "Lan Port 1";
                Assert.NotNull(Outputs.AddNewOutputDestination(configuration));
            }

            /// <summary>
            /// No path is set here; in the audit test the files land in the storage node's FilePath
            /// folder.
            /// </summary>
            public void AddFileOutput(string type)
            {
                BaseOutputConfiguration configuration = Outputs.CreateDefaultBaseOutputConfiguration(type);
                configuration.OutputDestination = EnumOutputDestination.File;
                Assert.NotNull(Outputs.AddNewOutputDestination(configuration));
            }

            /// <summary>
            /// The operation is terminated before the components shut down, reversing the
            /// constructor's order.
            /// </summary>
            public void Dispose()
            {
                ((IOperationControlObserver)Outputs).TerminateOperation();
                Manager.ShutdownComponents();
                MsgLog.Initialize(null);
            }
        }

        /// <summary> The environment values at the path the relay and the audit read them </summary>
        private static string Environment
        {
            // StartOrder 5 puts it after the core components (0 to 3) and before the output
            // manager (10).
            get { return "<" + EKText.OwnShipString + " Type=\"Lornevia.Tests.dll;Lornevia.Tests.EnvironmentStandIn\" StartOrder=\"5\"/>"; }
        }

        /// <summary>
        /// Settings for a real OwnShipManager: every source is Auto, induced heave, the distance
        /// log and the remembered manual depth are off, and there is one vessel with only a
        /// transducer origin point.
        /// </summary>
        private const string OwnShipNode =
            "<OwnShipManager ApplyInducedHeave=\"0\" PositionSource=\"Auto\" SpeedSource=\"Auto\" VesselDepthSource=\"Auto\" " +
            "EchoDepthSource=\"Auto\" DistanceLogEnabled=\"false\" RememberManualVesselDepth=\"false\">" +
            "<Vessel Name=\"MyVessel\"><ViaPoints><TransducerOrigo Name=\"TransducerOrigo\"/></ViaPoints></Vessel><Telegrams/>" +
            "<PhysicalConfigurationPublisher PublishOwnShip=\"true\" ReplayPhysicalConfig=\"true\"/>" +
            "<Navigation/><Transducers/><SoundVelocityProfile/><Environment CurrentSVPFile=\"\" UseCmsCtdReceiver=\"false\"/>" +
            "<MotionData/><RemoteControl RemoteControlSource=\"Auto\"/><CableCounter/><WaterLevel/><DropKeel/></OwnShipManager>";

        /// <summary>
        /// Builds the whole configuration. Four core components come first, then the given
        /// components, then the output manager. After them come the Lan port entry, any extra
        /// nodes, and the output manager's node holding the given outputs, with Ethernet, HAC and
        /// serial output off.
        /// </summary>
        private static string Config(Lan lan, string components, string outputs, string nodes = "")
        {
            return
            "<ApplicationConfiguration><Components>" +
            "<StatusMessageLogger Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.StatusMessageLogger\" StartOrder=\"0\"/>" +
            "<ParameterServer Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.ParameterServer\" StartOrder=\"1\"/>" +
            "<OptionsManager Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.OptionsManager\" StartOrder=\"2\"/>" +
            "<HWPortManager Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.HWPortManager\" StartOrder=\"3\"/>" +
            components +
            // Named as in its parameter path, so the collectors reach its RecordProcessedData.
            "<" + EKText.SounderOutputManagerString + " Type=\"SounderOutputMgr.dll;Lornevia.DataOutputManagement.SounderOutputMgr.SounderOutputManager\" StartOrder=\"10\"/>" +
            "</Components>" +
            "<HWPortManager><Port Name=\"Lan Port 1\" LocalPort=\"" + lan.LocalPort + "\" RemotePort=\"" + lan.RemotePort + "\"/></HWPortManager>" +
            nodes +
            "<" + EKText.SounderOutputManagerString + " EthernetOutput=\"0\" HACOutput=\"0\" SerialOutput=\"0\">" + outputs +
            "</" + EKText.SounderOutputManagerString + ">" +
            "</ApplicationConfiguration>";
        }

    }
}
