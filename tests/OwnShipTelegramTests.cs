using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.ComponentManagement.ComponentManager;
using Lornevia.SonarCoreStandIns;
using Lornevia.TopsideApiInterfaces.OwnShip;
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
        private static readonly string[] Kept =
            { "StatusMessageLogger", "ParameterServer", "OptionsManager", "HWPortManager", "SensorDataManager", "SensorControl", "OwnShipManager" };

        /// <summary>
        /// The server configuration with the core stand-ins and the own-ship manager only, its LAN
        /// port on a free local port.
        /// </summary>
        private static void WithServer(Action<INavigationAndMotion, Action<string>> test)
        {
            ParameterAttributeKeys.Supply();
            MsgLog.Initialize(null);
            var document = new XmlDocument();
            document.Load(Path.Combine(ApplicationProperties.ApplicationBinPath, "..", "SonarServer_Settings", "SonarServer.xml"));
            foreach (XmlNode component in document.SelectNodes("/ApplicationConfiguration/Components/*").Cast<XmlNode>().ToList())
            {
                if (!Kept.Contains(component.Name))
                {
                    component.ParentNode.RemoveChild(component);
                }
            }
            int localPort;
            using (var probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                localPort = ((IPEndPoint)probe.Client.LocalEndPoint).Port;
            }
            var port = (XmlElement)document.SelectSingleNode("/ApplicationConfiguration/HWPortManager/Port");
            port.SetAttribute("LocalPort", localPort.ToString());
            port.SetAttribute("RemotePort", (localPort + 1).ToString());

            var manager = new ComponentManager();
            manager.InstallationRootCatalog = Path.GetTempPath();
            manager.GlobalParameterStorage = (IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString("<ApplicationConfiguration/>");
            manager.ConfigurationParameterStorage = (IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString(document.OuterXml);
            using (var sensor = new UdpClient())
            {
                try
                {
                    Assert.True(manager.LaunchComponents(ApplicationProperties.ApplicationBinPath));
                    test((INavigationAndMotion)manager.GetService(typeof(INavigationAndMotion)), body =>
                    {
                        byte[] sentence = Encoding.ASCII.GetBytes("$" + body + "*" + body.Aggregate(0, (sum, c) => sum ^ c).ToString("X2") + "\r\n");
                        sensor.Send(sentence, sentence.Length, new IPEndPoint(IPAddress.Loopback, localPort));
                    });
                }
                finally
                {
                    manager.ShutdownComponents();
                }
            }
        }

        private static void Until(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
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
                send("GPHDT,045.0,T");
                send("GPVTG,090.0,T,,M,10.0,N,18.5,K");
                send("GPGGA,120000.00,6030.000,N,00515.000,W,1,08,0.9,10.0,M,45.0,M,,");

                Until(() => navigation.NavigationData.NavigationData.Position.SurfacePosition.Latitude != 0);
                var data = navigation.NavigationData.NavigationData;
                Assert.Equal(60.5, data.Position.SurfacePosition.Latitude, 6);
                Assert.Equal(-5.25, data.Position.SurfacePosition.Longitude, 6);
                Assert.Equal(45.0, navigation.Heading, 6);
                Until(() => Math.Abs(navigation.NavigationData.NavigationData.SpeedValue.Value - 10.0 * 1852 / 3600) < 0.01);
            });
        }

        [Fact]
        public void MotionTelegramReachesTheMotionData()
        {
            WithServer((navigation, send) =>
            {
                send("PSXN,23,1.5,-2.0,045.0,0.30");

                Until(() => navigation.MotionData.MotionData.Roll != 0);
                var motion = navigation.MotionData.MotionData;
                Assert.Equal(1.5, motion.Roll, 6);
                Assert.Equal(-2.0, motion.Pitch, 6);
                Assert.Equal(0.30, motion.Heave, 6);
            });
        }
    }
}
