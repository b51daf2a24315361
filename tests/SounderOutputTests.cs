/*
 * Checks the sounder output manager at two levels. Pure calls cover the NMEA checksum,
 * degree-and-minute position text and the unmanaged sizes of the XTF records. Two integration
 * tests build a ComponentManager from an XML configuration, launch its components and drive the
 * IOutputManager service they expose. One adds and removes a relay destination; the other adds a
 * DBT depth destination on a LAN port and reads the telegram from a loopback UDP receiver.
 * TransceiverChannelsStandIn supplies the channel list those outputs read, and tests announce a
 * channel by updating it. Every integration test shuts the components down and resets MsgLog in a
 * finally block.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.Interop.ProcessingManagement;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.ComponentManagement.ComponentManager;
using Lornevia.DataOutputManagement.SounderOutputMgr;
using Lornevia.DataOutputManagement.SounderOutputMgr.DataCollectors;
using Lornevia.DataOutputManagement.SounderOutputMgr.DataOutputMakers;
using Lornevia.SonarCoreStandIns;
using Xunit;

namespace Lornevia.Tests
{
    /// <summary>
    /// Stands in for the core's transceiver manager (a host) as far as the output manager reads it:
    /// the list of channels.
    /// </summary>
    public class TransceiverChannelsStandIn : ParameterProviderComponent
    {
        /// <summary>
        /// Tests call Channels.Update(new[] { "CH1" }) to announce the channel that outputs select
        /// by name.
        /// </summary>
        public readonly StringListParameter Channels = new StringListParameter();

        public TransceiverChannelsStandIn()
        {
            ParameterAttributeKeys.Supply();
            // Registered under EKText.ChannelsString, the key other components look the list up
            // by.
            Add(Channels.Initialize(EKText.ChannelsString, "Channels"));
        }
    }

    /// <summary>
    /// The sounder output manager (050): telegram checksums and fields, the XTF record layouts and
    /// the output set-up API from the server start.
    /// </summary>
    public class SounderOutputTests
    {
        /// <summary>
        /// GetCheckSum takes only the text between '$' and '*', and "X2" prints the result as two
        /// uppercase hex digits.
        /// </summary>
        [Fact]
        public void TheNmeaChecksumIsTheXorOfTheCharactersBetweenDollarAndStar()
        {
            // The worked example of the NMEA 0183 description: *47.
            Assert.Equal("47", RelayCollector.GetCheckSum("GPGGA,123519,4807.038,N,01131.000,E,1,08,0.9,545.4,M,46.9,M,,").ToString("X2"));
        }

        /// <summary>
        /// The formats give latitude two degree digits and longitude three before the minutes, and
        /// the sign picks the hemisphere. Traced: 0.5 degrees is 30 minutes, giving "5930.0000,N";
        /// -10.25 gives 0.25 × 60 = 15 minutes and "01015.0000,W".
        /// </summary>
        [Fact]
        public void APositionIsWrittenAsDegreesAndMinutesWithItsHemisphere()
        {
            // 59.5 N is 59 degrees 30 minutes; 10.25 W is 10 degrees 15 minutes.
            Assert.Equal("5930.0000,N,01015.0000,W", EthernetOutput.Position2String(59.5, -10.25, "0000.0000", "00000.0000"));
        }

        /// <summary>
        /// Marshal.SizeOf measures the unmanaged layout, so these checks pin the byte sizes the
        /// records take when written out.
        /// </summary>
        [Fact]
        public void TheXtfRecordsHaveTheSizesOfTheXtfFileFormat()
        {
            Assert.Equal(256, Marshal.SizeOf(typeof(XTFFILEHEADER)));
            Assert.Equal(128, Marshal.SizeOf(typeof(CHANINFO)));
            Assert.Equal(256, Marshal.SizeOf(typeof(XTFPINGHEADER)));
            Assert.Equal(64, Marshal.SizeOf(typeof(XTFPINGCHANHEADER)));
            // The file header and its six channel blocks fill the first kilobyte.
            Assert.Equal(1024, Marshal.SizeOf(typeof(XTFFILEHEADER)) + 6 * Marshal.SizeOf(typeof(CHANINFO)));
        }

        /// <summary>
        /// Walks one relay destination through its life: create a default, check it, add it, find
        /// it through its collector, then remove it.
        /// </summary>
        [Fact]
        public void AnOutputDestinationIsAddedToItsCollectorAndRemovedAgain()
        {
            ParameterAttributeKeys.Supply();
            // Reset here and again in the finally block, so each test starts and ends with the
            // same logger state.
            MsgLog.Initialize(null);
            var manager = new ComponentManager();
            manager.InstallationRootCatalog = System.IO.Path.GetTempPath();
            manager.GlobalParameterStorage = (IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString("<ApplicationConfiguration/>");
            // Config launches only the logger, parameter server, options manager and output
            // manager, with relay output for Annotation and Navigation enabled.
            manager.ConfigurationParameterStorage = (IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString(Config);
            try
            {
                Assert.True(manager.LaunchComponents(ApplicationProperties.ApplicationBinPath));
                var outputManager = (IOutputManager)manager.GetService(typeof(IOutputManager));
                Assert.NotNull(outputManager);

                // The default is asked for by the relay type's enum name; the destination fields
                // are then filled in, and CheckSettings must accept them before adding.
                BaseOutputConfiguration configuration = outputManager.CreateDefaultBaseOutputConfiguration(EnumRelayType.Annotation.ToString());
                configuration.OutputDestination = EnumOutputDestination.Port;
                configuration.PortName = "Lan Port 1";
                configuration.OriginalPortName = "Lan Port 1";
                Assert.True(outputManager.CheckSettings(configuration));

                BaseOutputConfiguration added = outputManager.AddNewOutputDestination(configuration);
                // The added output is named "<type> To <port>", here "Annotation To Lan Port 1".
                Assert.Equal("Annotation To Lan Port 1", added.OutputName);
                CollectorConfiguration relay = outputManager.GetCollectorConfigurationByDataType("RelayOutput");
                Assert.Equal(new[] { added.OutputName }, relay.ConfiguredOutputConfigurations.Select(c => c.OutputName));
                // Looking the collector up by output name returns the same instance as looking it
                // up by data type "RelayOutput".
                Assert.Same(relay, outputManager.GetCollectorConfiguration(added.OutputName));
                // The same destination again is refused.
                Assert.Null(outputManager.AddNewOutputDestination(configuration));

                // After removal, the collector lists no outputs and the name no longer resolves to
                // a configuration.
                outputManager.RemoveOutput(added.OutputName);
                Assert.Empty(outputManager.GetCollectorConfigurationByDataType("RelayOutput").ConfiguredOutputConfigurations);
                Assert.Null(outputManager.GetBaseOutputConfiguration(added.OutputName));
            }
            finally
            {
                manager.ShutdownComponents();
                MsgLog.Initialize(null);
            }
        }

        /// <summary>
        /// Follows one bottom depth from the processing publisher through a DBT output to a UDP
        /// receiver bound on loopback.
        /// </summary>
        [Fact]
        public void ADepthTelegramOfEachPingGoesOutOnTheLanPort()
        {
            ParameterAttributeKeys.Supply();
            MsgLog.Initialize(null);
            using (var receiver = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                receiver.Client.ReceiveTimeout = 5000;
                // The receiver's ephemeral port becomes the LAN port's remote port, so telegrams
                // sent on "Lan Port 1" arrive here.
                int remotePort = ((IPEndPoint)receiver.Client.LocalEndPoint).Port;
                int localPort;
                // Binds a throwaway client only to learn a free port number, then releases it for
                // the LAN port's local side.
                using (var probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
                {
                    localPort = ((IPEndPoint)probe.Client.LocalEndPoint).Port;
                }
                var manager = new ComponentManager();
                manager.InstallationRootCatalog = System.IO.Path.GetTempPath();
                manager.GlobalParameterStorage = (IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString("<ApplicationConfiguration/>");
                // DepthConfig writes both ports into the HWPortManager's "Lan Port 1" entry.
                manager.ConfigurationParameterStorage = (IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString(DepthConfig(localPort, remotePort));
                try
                {
                    Assert.True(manager.LaunchComponents(ApplicationProperties.ApplicationBinPath));
                    var outputManager = (IOutputManager)manager.GetService(typeof(IOutputManager));
                    var publisher = (ProcessedDataPublisherStandIn)manager.GetService(typeof(IProcessingManager));

                    // A DBT depth telegram bound to channel CH1, so it only has data once CH1
                    // appears in the channel list.
                    BaseOutputConfiguration configuration = outputManager.CreateDefaultBaseOutputConfiguration(EnumDepthTelegramType.DBT.ToString());
                    configuration.OutputDestination = EnumOutputDestination.Port;
                    configuration.PortName = "Lan Port 1";
                    configuration.OriginalPortName = "Lan Port 1";
                    configuration.SelectedChannel = "CH1";
                    Assert.NotNull(outputManager.AddNewOutputDestination(configuration));

                    // The core's operation control starts the operation, then the transceiver comes up.
                    ((IOperationControlObserver)outputManager).StartOperation(false, "");
                    ((TransceiverChannelsStandIn)manager.GetService(typeof(TransceiverChannelsStandIn))).Channels.Update(new[] { "CH1" });
                    // Exactly one bottom-detection subscription must be open once CH1 is
                    // announced.
                    Assert.Single(publisher.Open(EKText.BottomdetectionString));

                    // Time is a FILETIME-style tick count. A 20 m depth is what the expected body
                    // is derived from below.
                    publisher.Publish(EKText.BottomdetectionString, new StructBottomDepth { Time = 131000000000000000UL, BottomDepth = 20.0, Reflectivity = -30.0 });

                    var from = new IPEndPoint(IPAddress.Any, 0);
                    string telegram = Encoding.ASCII.GetString(receiver.Receive(ref from));
                    // 20 m is 20 / 0.3048 = 65.617 feet, printed as 65.62, and 20 / 1.8288 =
                    // 10.936 fathoms, printed as 10.94.
                    string body = "DBT,65.62,f,20.00,M,10.94,F";
                    // Computes the expected checksum by the same XOR rule the first test checks,
                    // over the body without '$' or '*'.
                    byte checksum = 0;
                    foreach (char c in body)
                    {
                        checksum ^= (byte)c;
                    }
                    // A complete telegram is "$", the body, "*", two hex digits and
                    // Environment.NewLine.
                    Assert.Equal("$" + body + "*" + checksum.ToString("X2") + Environment.NewLine, telegram);
                }
                finally
                {
                    manager.ShutdownComponents();
                    MsgLog.Initialize(null);
                }
            }
        }

        /// <summary>
        /// Builds the full chain the depth test needs: a port manager holding the two UDP ports and
        /// an OwnShipManager with a minimal vessel configuration. It also adds the channel and
        /// processing components from this assembly and an output manager whose only enabled output
        /// is DepthOutput with DBT. The output manager has the highest StartOrder, 10.
        /// </summary>
        private static string DepthConfig(int localPort, int remotePort)
        {
            return
            "<ApplicationConfiguration><Components>" +
            "<StatusMessageLogger Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.StatusMessageLogger\" StartOrder=\"0\"/>" +
            "<ParameterServer Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.ParameterServer\" StartOrder=\"1\"/>" +
            "<OptionsManager Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.OptionsManager\" StartOrder=\"2\"/>" +
            "<HWPortManager Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.HWPortManager\" StartOrder=\"3\"/>" +
            "<OwnShipManager Type=\"OwnShipManager.dll;Lornevia.ShipAndEnvironmentData.OwnShipManager.OwnShipManager\" StartOrder=\"5\"/>" +
            "<" + EKText.TransceiverMgrString + " Type=\"Lornevia.Tests.dll;Lornevia.Tests.TransceiverChannelsStandIn\" StartOrder=\"6\"/>" +
            "<ProcessingMgr Type=\"Lornevia.Tests.dll;Lornevia.Tests.ProcessedDataPublisherStandIn\" StartOrder=\"7\"/>" +
            "<SounderOutputManager Type=\"SounderOutputMgr.dll;Lornevia.DataOutputManagement.SounderOutputMgr.SounderOutputManager\" StartOrder=\"10\"/>" +
            "</Components>" +
            "<HWPortManager><Port Name=\"Lan Port 1\" LocalPort=\"" + localPort + "\" RemotePort=\"" + remotePort + "\"/></HWPortManager>" +
            "<OwnShipManager ApplyInducedHeave=\"0\" PositionSource=\"Auto\" SpeedSource=\"Auto\" VesselDepthSource=\"Auto\" " +
            "EchoDepthSource=\"Auto\" DistanceLogEnabled=\"false\" RememberManualVesselDepth=\"false\">" +
            "<Vessel Name=\"MyVessel\"><ViaPoints><TransducerOrigo Name=\"TransducerOrigo\"/></ViaPoints></Vessel><Telegrams/>" +
            "<PhysicalConfigurationPublisher PublishOwnShip=\"true\" ReplayPhysicalConfig=\"true\"/>" +
            "<Navigation/><Transducers/><SoundVelocityProfile/><Environment CurrentSVPFile=\"\" UseCmsCtdReceiver=\"false\"/>" +
            "<MotionData/><RemoteControl RemoteControlSource=\"Auto\"/><CableCounter/><WaterLevel/><DropKeel/></OwnShipManager>" +
            "<" + EKText.TransceiverMgrString + "/><ProcessingMgr/>" +
            "<SounderOutputManager EthernetOutput=\"0\" HACOutput=\"0\" SerialOutput=\"0\">" +
            "<DepthOutput Enabled=\"1\" DBT=\"1\"/>" +
            "</SounderOutputManager>" +
            "</ApplicationConfiguration>";
        }

        private const string Config =
            "<ApplicationConfiguration><Components>" +
            "<StatusMessageLogger Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.StatusMessageLogger\" StartOrder=\"0\"/>" +
            "<ParameterServer Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.ParameterServer\" StartOrder=\"1\"/>" +
            "<OptionsManager Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.OptionsManager\" StartOrder=\"2\"/>" +
            "<SounderOutputManager Type=\"SounderOutputMgr.dll;Lornevia.DataOutputManagement.SounderOutputMgr.SounderOutputManager\" StartOrder=\"10\"/>" +
            "</Components>" +
            "<SounderOutputManager EthernetOutput=\"0\" HACOutput=\"0\" SerialOutput=\"0\">" +
            "<RelayOutput Enabled=\"1\" Annotation=\"1\" Navigation=\"1\"/>" +
            "</SounderOutputManager>" +
            "</ApplicationConfiguration>";

    }
}
