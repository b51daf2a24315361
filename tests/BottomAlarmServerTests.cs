using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.ComponentManagement.ComponentManager;
using Lornevia.SonarCoreStandIns;
using Xunit;
using ParameterText = Lornevia.CommonAndInterfaces.Interop.ParameterText;

namespace Lornevia.Tests
{
    /// <summary>
    /// The bottom alarm as the server runs it: the server's configuration with the core's bottom alarm
    /// module stand-in fed by the sounder's depth telegrams, sent over UDP to the sensors' LAN port.
    /// </summary>
    public class BottomAlarmServerTests
    {
        private static readonly string[] Kept =
            { "StatusMessageLogger", "ParameterServer", "OptionsManager", "HWPortManager", "SensorDataManager", "_1524", "BottomAlarmClient" };

        private sealed class LogClient : IStatusMessageEventSink2
        {
            public readonly List<string> Open = new List<string>();

            public void NotifyNewMessage(IStatusMessage pIStatusMessage)
            {
                lock (Open) Open.Add(pIStatusMessage.MessageText);
            }

            public void NotifyMessageAcknowledged(IStatusMessage pIStatusMessage)
            {
                lock (Open) Open.Remove(pIStatusMessage.MessageText);
            }

            public void NotifyMessageDeleted(IStatusMessage pIStatusMessage)
            {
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
        public void ADepthBelowTheLimitRaisesTheBottomAlarmAndSoundOffAcknowledgesIt()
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
            using (var sounder = new UdpClient())
            {
                try
                {
                    Assert.True(manager.LaunchComponents(ApplicationProperties.ApplicationBinPath));
                    var log = new LogClient();
                    ((IStatusMessageLogger)manager.GetService(typeof(IStatusMessageLogger))).AddEventClient(log, (uint)MessageType.OperationalAlarm, null);
                    Action<string> send = body =>
                    {
                        byte[] sentence = Encoding.ASCII.GetBytes("$" + body + "*" + body.Aggregate(0, (sum, c) => sum ^ c).ToString("X2") + "\r\n");
                        sounder.Send(sentence, sentence.Length, new IPEndPoint(IPAddress.Loopback, localPort));
                    };

                    send("SDDBS,098.4,f,30.0,M,16.4,F");
                    send("SDDBS,049.2,f,15.0,M,8.2,F");
                    Until(() => log.Open.Count > 0);
                    Assert.Equal(new[] { "Bottom Alarm:  Range: 0m, Depth: 15m, Source: Sounder, PingNo: 2" }, log.Open);

                    // The operator turns the alarm sound off: the alarm message is acknowledged.
                    int result = 0;
                    ((IParameterServerDN)manager.GetService(typeof(IParameterServerDN))).SetParameterNC_r(
                        "BottomAlarmClient/" + ParameterText.BottomProfiling.EnableMessageSoundString, 0, ref result);
                    Assert.Equal(0, result);
                    Assert.Empty(log.Open);
                }
                finally
                {
                    manager.ShutdownComponents();
                    MsgLog.Initialize(null);
                }
            }
        }
    }
}
