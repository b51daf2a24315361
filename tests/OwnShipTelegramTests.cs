using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Xml;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.NavigationAndMotion;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.ComponentManagement.ComponentManager;
using Lornevia.SonarCoreStandIns;
using Lornevia.TopsideApiContracts.OwnShip;
using Lornevia.TopsideApiInterfaces.OwnShip;
using Lornevia.WcfUtilities.Contracts;
using Xunit;

namespace Lornevia.Tests
{
    /// <summary>
    /// The own ship (038) as the server runs it: its components and telegram set-up from the server's
    /// configuration, the NMEA telegrams sent over UDP to the sensors' LAN port, where the core's
    /// sensor data manager stand-in reads and parses them.
    /// </summary>
    public class OwnShipTelegramTests
    {
        /// <summary>
        /// Component elements kept in the configuration by name; every other child of Components is
        /// removed unless the caller names it in alsoKept.
        /// </summary>
        private static readonly string[] Kept =
            { "StatusMessageLogger", "ParameterServer", "OptionsManager", "HWPortManager", "SensorDataManager", "SensorControl", "OwnShipManager" };

        /// <summary>
        /// The server configuration with the core stand-ins and the own-ship manager only, its LAN
        /// port on a free local port.
        /// </summary>
        private static void WithServer(Action<INavigationAndMotion, Action<string>> test)
        {
            // Keeps no extra components and hands the test the manager's INavigationAndMotion
            // service instead of the manager itself.
            WithServer(new string[0], (manager, send) => test((INavigationAndMotion)manager.GetService(typeof(INavigationAndMotion)), send));
        }

        /// <summary>
        /// The same with the named components kept too (and the configuration changed by configure).
        /// </summary>
        internal static void WithServer(string[] alsoKept, Action<ComponentManager, Action<string>> test, Action<XmlDocument> configure = null)
        {
            // Supplied before the components are launched, so the parameters they load can read
            // their attribute keys.
            ParameterAttributeKeys.Supply();
            MsgLog.Initialize(null);
            var document = new XmlDocument();
            document.Load(Path.Combine(ApplicationProperties.ApplicationBinPath, "..", "SonarServer_Settings", "SonarServer.xml"));
            // ToList copies the matched nodes first, so removing elements from the document does
            // not change the sequence being walked.
            foreach (XmlNode component in document.SelectNodes("/ApplicationConfiguration/Components/*").Cast<XmlNode>().ToList())
            {
                if (!Kept.Contains(component.Name) && !alsoKept.Contains(component.Name))
                {
                    component.ParentNode.RemoveChild(component);
                }
            }
            // Binding a UDP client to port 0 makes the system pick a free port, which is read back
            // and released for the hardware port manager to bind.
            int localPort;
            using (var probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                localPort = ((IPEndPoint)probe.Client.LocalEndPoint).Port;
            }
            var port = (XmlElement)document.SelectSingleNode("/ApplicationConfiguration/HWPortManager/Port");
            port.SetAttribute("LocalPort", localPort.ToString());
            // The remote port is simply the next number, for example 50001 when the free local
            // port is 50000.
            port.SetAttribute("RemotePort", (localPort + 1).ToString());
            if (configure != null)
            {
                configure(document);
            }

            var manager = new ComponentManager();
            // The temporary folder stands as the installation root, so launching the components
            // does not depend on an installed layout.
            manager.InstallationRootCatalog = Path.GetTempPath();
            // An empty global storage, so every setting comes from the edited configuration on the
            // next line.
            manager.GlobalParameterStorage = (IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString("<ApplicationConfiguration/>");
            manager.ConfigurationParameterStorage = (IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString(document.OuterXml);
            // The unbound client acts as the sensor; each send goes to the local port the hardware
            // port manager listens on.
            using (var sensor = new UdpClient())
            {
                try
                {
                    Assert.True(manager.LaunchComponents(ApplicationProperties.ApplicationBinPath));
                    test(manager, body =>
                    {
                        byte[] sentence = Encoding.ASCII.GetBytes(Sentence(body));
                        sensor.Send(sentence, sentence.Length, new IPEndPoint(IPAddress.Loopback, localPort));
                    });
                }
                finally
                {
                    // Done in finally so the components and their ports are released even when an
                    // assertion inside the test throws.
                    manager.ShutdownComponents();
                }
            }
        }

        /// <summary>An NMEA sentence of the body, with its checksum.</summary>
        internal static string Sentence(string body)
        {
            // The checksum XORs every character of the body and writes it as two upper-case hex
            // digits; for body "AB", 0x41 ^ 0x42 = 0x03 gives "$AB*03\r\n". The '$' and '*' are
            // not part of the sum.
            return "$" + body + "*" + body.Aggregate(0, (sum, c) => sum ^ c).ToString("X2") + "\r\n";
        }

        /// <summary>
        /// The navigation service's address from the service directory at the base address, once it answers.
        /// </summary>
        internal static string NavigationServiceAddress(string baseAddress)
        {
            string address = null;
            // Each attempt uses a fresh channel factory, and any exception is swallowed because
            // the directory does not answer until the WCF service manager has started; attempts go
            // on for up to 30 seconds.
            Until(() =>
            {
                var directory = new ChannelFactory<IServiceDirectory>(new NetTcpBinding(SecurityMode.None), "net.tcp://" + baseAddress + "/ServiceDirectory");
                try { address = directory.CreateChannel().GetServiceAddress(typeof(INavigationAndMotionService).FullName); }
                catch (Exception) { }
                // Abort closes the factory at once, without waiting for a graceful close on a
                // channel that may have faulted.
                directory.Abort();
                return address != null;
            }, 30);
            return address;
        }

        /// <summary>
        /// Evaluates the condition first and returns as soon as it holds. Otherwise it checks the
        /// deadline, failing the test once it has passed, and sleeps 100 ms before trying again.
        /// </summary>
        internal static void Until(Func<bool> condition, int seconds = 10)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                Assert.True(DateTime.Now < end);
                Thread.Sleep(100);
            }
        }

        [Fact]
        public void PositionHeadingAndSpeedTelegramsReachTheNavigation()
        {
            WithServer((navigation, send) =>
            {
                // HDT gives a true heading of 45 degrees, and VTG gives a true course of 90
                // degrees at 10 knots.
                send("GPHDT,045.0,T");
                send("GPVTG,090.0,T,,M,10.0,N,18.5,K");
                // GGA latitude 6030.000 N is 60 degrees 30 minutes, or 60.5; longitude 00515.000 W
                // is 5 degrees 15 minutes west, or -5.25.
                send("GPGGA,120000.00,6030.000,N,00515.000,W,1,08,0.9,10.0,M,45.0,M,,");

                // Waits for the position because GGA was sent last; heading and position are
                // asserted once it arrives.
                Until(() => navigation.NavigationData.NavigationData.Position.SurfacePosition.Latitude != 0);
                var data = navigation.NavigationData.NavigationData;
                Assert.Equal(60.5, data.Position.SurfacePosition.Latitude, 6);
                Assert.Equal(-5.25, data.Position.SurfacePosition.Longitude, 6);
                Assert.Equal(45.0, navigation.Heading, 6);
                // The speed is held in m/s: 10 knots * 1852 m / 3600 s is about 5.144 m/s. It is
                // polled separately rather than asserted at once.
                Until(() => Math.Abs(navigation.NavigationData.NavigationData.SpeedValue.Value - 10.0 * 1852 / 3600) < 0.01);
            });
        }

        [Fact]
        public void MotionTelegramReachesTheMotionData()
        {
            WithServer((navigation, send) =>
            {
                // The fields give roll 1.5, pitch -2.0, heading 45.0 and heave 0.30, as the
                // assertions below read them back.
                send("PSXN,23,1.5,-2.0,045.0,0.30");

                Until(() => navigation.MotionData.MotionData.Roll != 0);
                var motion = navigation.MotionData.MotionData;
                Assert.Equal(1.5, motion.Roll, 6);
                Assert.Equal(-2.0, motion.Pitch, 6);
                Assert.Equal(0.30, motion.Heave, 6);
                // Roll is kept once a second: a reading a moment old has not timed out.
                Thread.Sleep(200);
                // HasTimedOut is read 200 ms after the reading arrived, well inside the one-second
                // keep time.
                Assert.False(navigation.MotionData.HasTimedOut);
            });
        }

        [Fact]
        public void TheChosenEchoDepthSourceIsUsedBeforeOneOfHigherPriority()
        {
            ParameterAttributeKeys.Supply();
            WithServer(new string[0], (manager, send) =>
            {
                // Cast to the concrete own-ship manager, because the bottom depth is read from it
                // rather than from INavigationAndMotion.
                var ownShip = (Lornevia.ShipAndEnvironmentData.OwnShipManager.OwnShipManager)manager.GetService(typeof(INavigationAndMotion));
                // DBS gives 50 m below the surface and DBT gives 40 m below the transducer, so the
                // asserted 40.0 shows which telegram was used.
                send("SDDBS,164.0,f,50.0,M,27.3,F");
                send("SDDBT,131.2,f,40.0,M,21.9,F");
                // The position sent after them shows that both were handled.
                send("GPGGA,120000.00,6030.000,N,00515.000,W,1,08,0.9,10.0,M,45.0,M,,");
                Until(() => ownShip.NavigationData.NavigationData.Position.SurfacePosition.Latitude != 0);
                // The depth below the transducer (draft 0) is taken, not the depth below surface.
                Assert.Equal(40.0, ownShip.BottomDepthData.BottomDepthValue.Value, 6);
            }, document =>
            {
                var ownShipNode = (XmlElement)document.SelectSingleNode("/ApplicationConfiguration/OwnShipManager");
                // Selecting DBT as the echo depth source must win over DBS, even though DBS
                // carries Priority 1 and DBT carries Priority 2.
                ownShipNode.SetAttribute("EchoDepthSource", "DBT");
                // Adds the two sounder telegrams, each mapping to a different echo depth
                // parameter, to the own-ship manager's telegram set-up.
                ownShipNode.SelectSingleNode("Telegrams").InnerXml +=
                    "<Telegram Name='DBS' SensorType='Sounder' SubscriptionPath='Sounder.DBS' InstallationPoint='TransducerOrigo'>" +
                    "<Value Name='" + OwnShipParam.EchoDepthString + "' Type='double' Priority='1'/></Telegram>" +
                    "<Telegram Name='DBT' SensorType='Sounder' SubscriptionPath='Sounder.DBT' InstallationPoint='TransducerOrigo'>" +
                    "<Value Name='" + OwnShipParam.EchoDepthTdString + "' Type='double' Priority='2'/></Telegram>";
            });
        }

        /// <summary>
        /// The client side of the navigation service's callback: the last latitude it was sent.
        /// </summary>
        internal sealed class NavigationCallback : INavigationAndMotionServiceCallback
        {
            /// <summary>
            /// Written by the WCF callback and polled by the test through Until.
            /// </summary>
            public double Latitude;

            /// <summary>
            /// Only navigation data is recorded; every other callback member is left empty because
            /// the test subscribes to navigation data alone.
            /// </summary>
            public void NotifyNavigationData(NavigationDataWithTimeStamp navigationDataWithTimeStamp) { Latitude = navigationDataWithTimeStamp.NavigationData.Position.SurfacePosition.Latitude; }
            public void VisibleTrackLineHistoryLengthInMinutesChanged(int historyLengthInMinutes) { }
            public void NotifyMotionData(MotionDataWithTimeStamp motionDataWithTimeStamp) { }
            public void NotifyDraftSensorDataWithTimeStamp(DraftSensorDataWithTimeStamp draftSensorDataWithTimeStamp) { }
            public void NotifyBottomDepthDataWithTimeStamp(BottomDepthDataWithTimeStamp bottomDepthDataWithTimeStamp) { }
            public void NavigationDataHistoryElementAdded(HistoryPoint historyPoint) { }
            public void NavigationDataHistoryCleared() { }
        }

        [Fact]
        public void APositionTelegramReachesTheNavigationServicesSubscriber()
        {
            // Over a plain duplex channel without motion, which Mono's net.tcp client cannot keep up with (WcfCallsTests).
            Lornevia.WcfUtilities.WcfUtilitiesModule.RaisePoolThreads();
            // Listening on port 0 picks a free TCP port, which becomes the WCF base address once
            // the listener is stopped again.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string baseAddress = "127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // Keeps the WCF service manager too. WcfAt points its services at the chosen base
            // address and gives them a discovery scope that is unique to this run.
            WithServer(new[] { "WcfServiceManager" }, (manager, send) =>
            {
                var callback = new NavigationCallback();
                // The InstanceContext wraps the callback object, so notifications the service
                // sends on the duplex channel reach NavigationCallback.
                var factory = new DuplexChannelFactory<INavigationAndMotionService>(new InstanceContext(callback), new NetTcpBinding(SecurityMode.None), NavigationServiceAddress(baseAddress));
                try
                {
                    factory.CreateChannel().SubscribeToNavigationData(0);
                    send("GPGGA,120000.00,6030.000,N,00515.000,W,1,08,0.9,10.0,M,45.0,M,,");
                    // Waits until the callback has seen the GGA latitude of 60.5.
                    Until(() => Math.Abs(callback.Latitude - 60.5) < 1e-6);
                }
                finally
                {
                    // Aborted in finally, so the channel is torn down even when the wait fails.
                    factory.Abort();
                }
            }, WcfAt(baseAddress, "OwnShipTelegramTests-" + Guid.NewGuid().ToString("N")));
        }

        /// <summary>
        /// Sets the server configuration's WCF services to a base address and discovery scope.
        /// </summary>
        internal static Action<XmlDocument> WcfAt(string baseAddress, string scope)
        {
            // Returns an edit for WithServer's configure step, which runs after the component
            // pruning and port set-up.
            return document =>
            {
                var wcf = (XmlElement)document.SelectSingleNode("/ApplicationConfiguration/WcfServiceManager");
                wcf.SetAttribute("ServicesBaseAddress", baseAddress);
                wcf.SetAttribute("DiscoveryScope", scope);
            };
        }

        [Fact]
        public void DeadReckoningSwitchedOnRunsThePositionOnFromTheLastFix()
        {
            WithServer(new string[0], (manager, send) =>
            {
                var navigation = (INavigationAndMotion)manager.GetService(typeof(INavigationAndMotion));
                var parameters = (IParameterServerDN)manager.GetService(typeof(IParameterServerDN));
                int result = -1;
                // A result of 0 is treated as success; the assertion on the next line depends on
                // that.
                parameters.SetParameterNC_r("OwnShipManager/" + OwnShipParam.DeadReckonPositionString, 1, ref result);
                Assert.Equal(0, result);
                send("GPHDT,090.0,T");
                send("GPVTG,090.0,T,,M,10.0,N,18.5,K");
                // Heading 90, course 90 at 10 knots, and the fix at longitude 0, so any positive
                // longitude afterwards comes from dead reckoning.
                send("GPGGA,120000.00,6030.000,N,00000.000,E,1,08,0.9,10.0,M,45.0,M,,");

                // Due east at 10 knots: the latitude stays, the longitude runs on at the speed over the parallel's radius.
                Until(() => navigation.NavigationData.NavigationData.Position.SurfacePosition.Longitude > 0);
                // Two snapshots with different timestamps bound one dead-reckoning step between
                // them.
                NavigationDataWithTimeStamp first = navigation.NavigationData;
                Until(() => navigation.NavigationData.Time.Filetime != first.Time.Filetime);
                NavigationDataWithTimeStamp second = navigation.NavigationData;
                // FILETIME counts 100 ns ticks, so dividing by 1e7 gives seconds.
                double seconds = (second.Time.Filetime - first.Time.Filetime) / 1e7;
                Assert.Equal(60.5, second.NavigationData.Position.SurfacePosition.Latitude, 9);
                // At 60.5 degrees north the parallel's radius is 6371000 * cos 60.5, about 3137000
                // m. At 5.144 m/s that is about 1.64e-6 rad, or about 9.4e-5 degrees of longitude
                // per second between the two snapshots.
                Assert.Equal(10.0 * 1852 / 3600 * seconds / (6371000.0 * Math.Cos(60.5 * Math.PI / 180)) * 180 / Math.PI,
                    second.NavigationData.Position.SurfacePosition.Longitude - first.NavigationData.Position.SurfacePosition.Longitude, 9);
                // Its timer outlives the server's stop otherwise.
                parameters.SetParameterNC_r("OwnShipManager/" + OwnShipParam.DeadReckonPositionString, 0, ref result);
            });
        }

        [Fact]
        public void ARemoteCommandTelegramSetsTheParameterOfTheComponentItAddresses()
        {
            // STARTLOGGING switches the sounder output manager's synchronisation with raw data recording on.
            ParameterAttributeKeys.Supply();
            // Keeps the sounder output manager as well, so its parameter can be read back after
            // the command.
            WithServer(new[] { EKText.SounderOutputManagerString }, (manager, send) =>
            {
                var outputs = (ISounderOutputManager)manager.GetService(typeof(ISounderOutputManager));
                // Set to 0 first, so the later change to 1 can only come from the command
                // telegram.
                int result = -1;
                ((IParameterServerDN)manager.GetService(typeof(IParameterServerDN))).SetParameterNC_r(
                    EKText.SounderOutputManagerString + "/" + EKText.SynchronizeWithRawDataRecordingString, 0, ref result);
                Assert.Equal(0, outputs.SynchronizeWithRawDataRecording);

                // The remote command is handled asynchronously, so the new value is polled for
                // rather than asserted at once.
                send("RCCMD,STARTLOGGING");
                Until(() => outputs.SynchronizeWithRawDataRecording == 1);
            });
        }

        [Fact]
        public void ARemoteCommandTelegramFromASourceOtherThanTheSelectedOneSetsNothing()
        {
            ParameterAttributeKeys.Supply();
            // The configure step selects CMD2 as the remote control source, so the RCCMD telegram
            // below does not come from the selected source.
            WithServer(new[] { EKText.SounderOutputManagerString }, (manager, send) =>
            {
                var outputs = (ISounderOutputManager)manager.GetService(typeof(ISounderOutputManager));
                var navigation = (INavigationAndMotion)manager.GetService(typeof(INavigationAndMotion));
                int result = -1;
                ((IParameterServerDN)manager.GetService(typeof(IParameterServerDN))).SetParameterNC_r(
                    EKText.SounderOutputManagerString + "/" + EKText.SynchronizeWithRawDataRecordingString, 0, ref result);

                // Sent before the position, so once the position has arrived the command has been
                // handled and the unchanged 0 can be asserted.
                send("RCCMD,STARTLOGGING");
                // The position sent after it shows that the command was handled.
                send("GPGGA,120000.00,6030.000,N,00515.000,W,1,08,0.9,10.0,M,45.0,M,,");
                Until(() => navigation.NavigationData.NavigationData.Position.SurfacePosition.Latitude != 0);
                Assert.Equal(0, outputs.SynchronizeWithRawDataRecording);
            }, document => ((XmlElement)document.SelectSingleNode("/ApplicationConfiguration/OwnShipManager/RemoteControl")).SetAttribute("RemoteControlSource", "CMD2"));
        }
    }
}
