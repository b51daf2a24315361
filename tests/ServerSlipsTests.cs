/*
 * Launches server-side components through ComponentManager from XML configurations built in memory
 * and checks how they join. The cases are: integration-layer values reaching a publisher, a layer
 * channel starting with no processing manager, a reflector changing input port, wide-band
 * calibration of off-axis targets, and own-ship environment and position data. Every launch here
 * follows one order: supply attribute keys, reset the message log, set the installation root and
 * both storages, launch, use services, then shut down and reset the log in a finally block.
 * Several tests build on helpers from RegionsTests, SensorMMITests, CalibrationFilterTests and
 * SounderOutputFileTests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.Interop.RegionManagement;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.ComponentManagement.ComponentManager;
using Lornevia.EchoSounderProcessing.Calibration;
using Lornevia.EchoSounderProcessing.SphereCalculationsMgr;
using Lornevia.EchoSounderViews.RegionsManager.DepthLayer;
using Lornevia.ShipAndEnvironmentData.OwnShipManager;
using Lornevia.ShipAndEnvironmentData.OwnShipManager.BackEnd.Controllers;
using Lornevia.TopsideApiInterfaces.OwnShip;
using Xunit;
using Environment = Lornevia.ShipAndEnvironmentData.OwnShipManager.Environment;

namespace Lornevia.Tests
{
    /// <summary>
    /// Stands in for the core's transceiver manager (a host): one channel sending an HFM pulse, a
    /// pulse form for the narrowband target detection.
    /// </summary>
    public class HfmTransceiverStandIn : ParameterProviderComponent
    {
        public HfmTransceiverStandIn()
        {
            // The parameter path's prefix "WBT 1-1 ES38" matches the ChannelId given to the layer
            // channel in the test below. The configuration loads this class under the transceiver
            // manager's element name.
            Add(new IntParameter().Initialize("WBT 1-1 ES38/" + EKText.PulseFormString, "Pulse form", (int)enumPulseForm.HFM));
        }
    }

    /// <summary>
    /// Server-side joins: the integration layer's threshold and margin (041), the reflector's input
    /// port (043), the wide-band calibration's beam compensation (059), and the own ship's profile,
    /// salinity and positions (038, 050), each through the components as ComponentManager joins them.
    /// </summary>
    public class ServerSlipsTests
    {
        [Fact]
        public void TheIntegrationSubscriptionCarriesTheLayersThresholdAndMargin()
        {
            RegionsTests.WithLayerChannel((manager, publisher, layer, channel) =>
            {
                string integration = EKText.IntegrationString;
                // The integration subscription opens exactly one entry, and that entry carries the
                // threshold with two decimals followed by a comma.
                Assert.Contains(EKText.SvThresholdString + "=-70.00,", Assert.Single(publisher.Open(integration)));

                // The properties are read, changed and assigned back as a whole, and the
                // assignment is what produces the published changes asserted next.
                StructIntegrationLayer properties = layer.LayerProperties;
                properties.SvThreshold = -60.0;
                properties.BottomMargin = 2.0;
                layer.LayerProperties = properties;

                // Changes are recorded as "subscription:key=value". The threshold keeps two
                // decimals, while the margin is written with one.
                Assert.Contains(integration + ":" + EKText.SvThresholdString + "=-60.00", publisher.Changes);
                Assert.Contains(integration + ":" + EKText.MarginString + "=2.0", publisher.Changes);
            });
        }

        /// <summary>
        /// A layer's channel started while the core serves no processing manager (the processed
        /// data publisher) starts without its subscriptions.
        /// </summary>
        [Fact]
        public void ALayersChannelStartsWithoutAProcessingManager()
        {
            Lornevia.SonarCoreStandIns.ParameterAttributeKeys.Supply();
            MsgLog.Initialize(null);
            var manager = new ComponentManager();
            manager.InstallationRootCatalog = Path.GetTempPath();
            manager.GlobalParameterStorage = (IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString("<ApplicationConfiguration/>");
            // The component list has a logger, a parameter server, the transceiver class above and
            // the regions manager, but no processing manager. That absence is the case this test
            // exercises.
            manager.ConfigurationParameterStorage = (IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString(
                "<ApplicationConfiguration><Components>" +
                "<StatusMessageLogger Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.StatusMessageLogger\" StartOrder=\"0\"/>" +
                "<ParameterServer Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.ParameterServer\" StartOrder=\"1\"/>" +
                "<" + EKText.TransceiverMgrString + " Type=\"Lornevia.Tests.dll;Lornevia.Tests.HfmTransceiverStandIn\" StartOrder=\"10\"/>" +
                "<RegionsManager Type=\"RegionsManager.dll;Lornevia.EchoSounderViews.RegionsManager.RegionsManager\" StartOrder=\"30\"/>" +
                "</Components><" + EKText.TransceiverMgrString + "/><RegionsManager/></ApplicationConfiguration>");
            try
            {
                // LaunchComponents must succeed before any service is fetched, because the regions
                // service comes from the launched components.
                Assert.True(manager.LaunchComponents(ApplicationProperties.ApplicationBinPath));
                var regions = (IRegionsManager)manager.GetService(typeof(IRegionsManager));
                IDepthLayer layer = regions.AddRegion(new StructIntegrationLayer { LayerType = EKText.PelagicString, StartRange = 10.0, Range = 40.0, SvThreshold = -70.0 });
                // The channel id matches the transceiver parameter's prefix, and AcquireServices
                // must run before Start so the channel can find the launched components.
                var channel = new DepthLayerChannel(layer) { ChannelId = "WBT 1-1 ES38" };
                ((IComponentRunControl)channel).AcquireServices(manager);

                // Both Start and Stop return true even though no processing manager is present.
                Assert.True(((IComponentRunControl)channel).Start());
                Assert.True(((IComponentRunControl)channel).Stop());
            }
            finally
            {
                // Running in finally means a failed assertion still shuts the components down and
                // resets the log.
                manager.ShutdownComponents();
                MsgLog.Initialize(null);
            }
        }

        [Fact]
        public void AReflectorSwitchedToAnotherInputPortRelaysOnlyTheNewPort()
        {
            SensorMMITests.WithReflector(server =>
            {
                // The listener is bound to loopback at the reflector's remote output port, where
                // relayed lines arrive.
                using (var listener = new UdpClient(new IPEndPoint(IPAddress.Loopback, SensorMMITests.OutputRemote)))
                using (var sender = new UdpClient())
                {
                    // The output goes to port 2, and the input is switched from port 1 to port 2,
                    // so the last setting leaves input and output on the same port.
                    SensorMMITests.Set(server, "OutputPort", "Lan Port 2");
                    SensorMMITests.Set(server, "InputPort", "Lan Port 1");
                    SensorMMITests.Set(server, "InputPort", "Lan Port 2");
                    byte[] old = Encoding.ASCII.GetBytes("$OLD\r\n");
                    byte[] current = Encoding.ASCII.GetBytes("$NEW\r\n");
                    // "$OLD" is sent to InputLocal and "$NEW" to OutputLocal. Only "$NEW" may
                    // arrive, and the second Receive returning null shows that nothing else was
                    // relayed.
                    sender.Send(old, old.Length, new IPEndPoint(IPAddress.Loopback, SensorMMITests.InputLocal));
                    sender.Send(current, current.Length, new IPEndPoint(IPAddress.Loopback, SensorMMITests.OutputLocal));

                    Assert.Equal("$NEW\r\n", SensorMMITests.Receive(listener));
                    Assert.Null(SensorMMITests.Receive(listener));
                }
            });
        }

        [Fact]
        public void AWideBandCalibrationCompensatesOffAxisTargets()
        {
            ISphere sphere;
            using (var sphereManager = new SphereCalculationsManager())
            {
                // The sphere is built from a 90 kHz to 170 kHz response with two values, and it is
                // used after the manager that created it is disposed.
                sphere = sphereManager.CreateSphereFromFrequencyResponse(90000.0, 170000.0, new[] { -42.0, -40.0 });
            }
            // Half a 7 degree beam width off axis, along and athwart: 6.02 dB of two-way beam loss,
            // and 1 dB below the sphere besides.
            CalibrationFilterTests.Target along = CalibrationFilterTests.FmTarget(-7.0206);
            along.Along = 3.5;
            CalibrationFilterTests.Target athwart = CalibrationFilterTests.FmTarget(-7.0206);
            athwart.Athwart = -3.5;

            using (var calibration = new WBTCalibration(sphere, 1, null, 5.0))
            {
                List<WBTCalibrationResult> results = calibration.PerformCalibration(new ISingleTargetData[] { along, athwart }, 7.0, 7.0, 0.0, 0.0, 10000.0, -21.0);

                // Once the beam loss is compensated, both targets read 1 dB low, and the gain
                // adjustment is -0.5. That is half the shortfall, because gain enters the two-way
                // target strength twice. Equal deviations give an RMS error of 0.
                Assert.All(results, r => Assert.Equal(-0.5, r.GainAdjust, 4));
                Assert.All(results, r => Assert.Equal(0.0, r.TsRmsError, 4));
                Assert.Equal(100, calibration.GetCalibrationProgress());
            }
        }

        /// <summary>
        /// Each own-ship test parses this text into fresh storage, except the CTD test, which
        /// passes one parsed storage to both of its launches.
        /// </summary>
        private const string OwnShipConfig =
            "<ApplicationConfiguration><Components>" +
            "<StatusMessageLogger Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.StatusMessageLogger\" StartOrder=\"0\"/>" +
            "<ParameterServer Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.ParameterServer\" StartOrder=\"1\"/>" +
            "<OwnShipManager Type=\"OwnShipManager.dll;Lornevia.ShipAndEnvironmentData.OwnShipManager.OwnShipManager\" StartOrder=\"5\"/>" +
            "</Components>" +
            "<OwnShipManager ApplyInducedHeave=\"0\" PositionSource=\"Auto\" SpeedSource=\"Auto\" VesselDepthSource=\"Auto\" " +
            "EchoDepthSource=\"Auto\" DistanceLogEnabled=\"false\" RememberManualVesselDepth=\"false\">" +
            "<Vessel Name=\"MyVessel\"><ViaPoints><TransducerOrigo Name=\"TransducerOrigo\"/></ViaPoints></Vessel><Telegrams/>" +
            "<PhysicalConfigurationPublisher PublishOwnShip=\"true\" ReplayPhysicalConfig=\"true\"/>" +
            "<Navigation/><Transducers/><SoundVelocityProfile/><Environment CurrentSVPFile=\"\" UseCmsCtdReceiver=\"false\"/>" +
            "<MotionData/><RemoteControl RemoteControlSource=\"Auto\"/><CableCounter/><WaterLevel/><DropKeel/></OwnShipManager>" +
            "</ApplicationConfiguration>";

        /// <summary> The own-ship manager launched on the configuration storage, shut down after the test </summary>
        private static void WithOwnShip(IHierarchicalParameterStg configuration, Action<IOwnShipManagerM> test)
        {
            Lornevia.SonarCoreStandIns.ParameterAttributeKeys.Supply();
            MsgLog.Initialize(null);
            var manager = new ComponentManager();
            manager.InstallationRootCatalog = Path.GetTempPath();
            manager.GlobalParameterStorage = (IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString("<ApplicationConfiguration/>");
            manager.ConfigurationParameterStorage = configuration;
            try
            {
                Assert.True(manager.LaunchComponents(ApplicationProperties.ApplicationBinPath));
                // The launched own-ship manager is fetched by its IOwnShipManagerM service type
                // and handed to the test before shutdown runs.
                test((IOwnShipManagerM)manager.GetService(typeof(IOwnShipManagerM)));
            }
            finally
            {
                manager.ShutdownComponents();
                MsgLog.Initialize(null);
            }
        }

        /// <summary>
        /// A CTD profile made active as the environment service makes it (from its decoder): the
        /// depth correction follows it, and the next start finds it again.
        /// </summary>
        [Fact]
        public void ACtdProfileMadeActiveCorrectsDepthsAndIsFoundAtTheNextStart()
        {
            using (var folder = new TempFolder())
            {
                var generator = new EdfFileGenerator();
                // The file is created as "cast1" and read back as "cast1.edf", so the generator
                // adds the extension.
                Assert.True(generator.CreateNewEdfFile(folder.File("cast1")));
                generator.InitDataRecord(true, true, true, true, true, false);
                // The second record is at 200 m. The value 1450 appears in both records, and the
                // expected correction below uses it as the profile's sound speed.
                generator.AddDataRecord(0.0, 10.0, 42.9, 35.0, 1450.0, 0);
                generator.AddDataRecord(200.0, 8.0, 41.0, 35.1, 1450.0, 0);
                generator.SaveFile();
                var configuration = (IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString(OwnShipConfig);
                // 100 m below the transducer at the default average sound speed, 1500 m/s, is
                // 100 / 1500 * 1450 m at the profile's 1450 m/s.
                double expected = 100.0 / 1500.0 * 1450.0;

                WithOwnShip(configuration, ownShip =>
                {
                    var environment = (Environment)ownShip.DefaultEnvironmentCalculation;
                    var decoder = new CtdFileDecoder();
                    Assert.True(decoder.ReadProfile(folder.File("cast1.edf")));
                    // Making the profile active through the decoder is what the depth correction
                    // on the next line follows.
                    environment.UpdateActiveProfileFromDecoder(decoder);

                    Assert.Equal(expected, environment.GetDepthCorrection(100.0, 0.0), 6);
                });

                // The next start runs from another folder.
                Directory.SetCurrentDirectory(Path.GetTempPath());
                // The second launch reuses the same configuration storage and finds the profile by
                // the full path that folder.File returned, independent of the working directory.
                WithOwnShip(configuration, ownShip =>
                {
                    var environment = (Environment)ownShip.DefaultEnvironmentCalculation;
                    Assert.Equal(folder.File("cast1.edf"), environment.ActiveProfile.ProfileName);
                    // The restored profile keeps both record depths, 0 and 200, and gives the same
                    // 96.6667 m correction.
                    Assert.Equal(new List<double> { 0.0, 200.0 }, environment.ActiveProfile.Depth);
                    Assert.Equal(expected, environment.GetDepthCorrection(100.0, 0.0), 6);
                });
            }
        }

        /// <summary> Salinity from conductivity away from 15 degrees C (PSS-78) </summary>
        [Fact]
        public void SalinityFromConductivityCarriesItsTemperatureCorrection()
        {
            WithOwnShip((IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString(OwnShipConfig), ownShip =>
            {
                var environment = (Environment)ownShip.DefaultEnvironmentCalculation;
                // Inputs of 36.0 and 10.0 give salinity 32.8711 to four decimals.
                Assert.Equal(32.8711, environment.CalculateSalinity(36.0, 10.0), 4);
            });
        }

        [Fact]
        public void AManualPositionSetsLatitudeAndLongitude()
        {
            WithOwnShip((IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString(OwnShipConfig), ownShip =>
            {
                var pings = (IOwnShipManager)ownShip;
                // A ping's own position of 61.0, 5.3 is stored first, so the assertions below show
                // that the manual position replaces it.
                pings.SetPingInfo(new SPingInfo { PingTime = SounderOutputFileTests.PingTime, Latitude = 61.0, Longitude = 5.3 });
                var sensorInfo = (IOwnShipSensorInfo)ownShip;
                // The manual position is assigned before the flag that selects it, and GetPingInfo
                // then returns 61.25 and 4.75.
                sensorInfo.ManualSurfacePosition = new SurfacePosition { Latitude = 61.25, Longitude = 4.75 };
                sensorInfo.IsManualSurfacePosition = true;

                var ping = new SPingInfo();
                pings.GetPingInfo(ref ping);
                Assert.Equal(61.25, ping.Latitude);
                Assert.Equal(4.75, ping.Longitude);
            });
        }

        [Fact]
        public void EachXyzLineHasItsOwnFixsLongitude()
        {
            // The configuration fragment disables HAC output and enables processed-data output
            // with XYZ.
            SounderOutputFileTests.Run("HACOutput=\"0\"><ProcessedData Enabled=\"1\" XYZ=\"1\"/>", (manager, storage, transceiver, publisher) =>
            {
                var outputManager = (IOutputManager)manager.GetService(typeof(IOutputManager));
                BaseOutputConfiguration configuration = outputManager.CreateDefaultBaseOutputConfiguration(EnumOutputType.XYZ.ToString());
                configuration.OutputDestination = EnumOutputDestination.File;
                configuration.SelectedChannel = "CH1";
                configuration.SelectedChannels = new List<string> { "CH1" };
                // A file destination for channel CH1 must be accepted, and operation started,
                // before the channel is reported ready.
                Assert.NotNull(outputManager.AddNewOutputDestination(configuration));
                ((IOperationControlObserver)outputManager).StartOperation(false, "");
                transceiver.Channels.Update(new[] { "CH1" });
                // Setting the flag to 1 starts recording. It is set back to 0 after the three
                // pings and before the file is read.
                storage.SaveRawData.Update(1);
                ((INotifyChannelEvents)outputManager).NotifyOneChannelReady("CH1");

                var ownShip = (IOwnShipManager)manager.GetService(typeof(IOwnShipManagerM));
                for (ulong ping = 0; ping < 3; ping++)
                {
                    // Pings are 10,000,000 time units apart, which is one second, because
                    // 5,000,000 units are half a second.
                    ulong time = SounderOutputFileTests.PingTime + ping * 10000000UL;
                    publisher.Publish(EKText.BottomdetectionString, new StructBottomDepth { Time = time, BottomDepth = 20.0, Reflectivity = -30.0 });
                    publisher.Publish(EKText.SampledataString, new SounderOutputFileTests.SamplePing { Time = time, Samples = new short[500] });
                    // A fix half a second after the ping.
                    ownShip.SetPingInfo(new SPingInfo { PingTime = time + 5000000UL, Latitude = 60.5 + ping, Longitude = -4.75 - ping, Heading = 90.0 });
                }
                storage.SaveRawData.Update(0);

                string[] xyz = File.ReadAllLines(Path.Combine(System.Environment.CurrentDirectory, "D20160215-T085320.XYZ"));
                // The first line starts with the first fix's 60.5 and -4.75, written as
                // 6050.0000000 and -0475.0000000. The second line carries the second fix's 61.5
                // and -5.75, so the lines do not share one fix.
                Assert.StartsWith("6050.0000000 -0475.0000000 ", xyz[0]);
                Assert.StartsWith("6150.0000000 -0575.0000000 ", xyz[1]);
            });
        }
    }
}
