using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.ComponentManagement.ComponentManager;
using Lornevia.EquipmentManagement;
using Lornevia.SonarCoreStandIns;
using Xunit;

namespace Lornevia.Tests
{
    /// <summary>
    /// The fishing-gear manager (027) as the server runs it: its node, sensor library and saved sensor
    /// state from the server's configuration, the trawl-sensor telegrams sent over UDP to the sensors'
    /// LAN port, where the core's sensor data manager stand-in reads and parses them.
    /// </summary>
    public class FishingGearServerTests
    {
        [Fact]
        public void TrawlSensorTelegramsBecomeTheDepthWithItsHistoryAndAnAlarmBelowTheLimit()
        {
            ParameterAttributeKeys.Supply();
            MsgLog.Initialize(null);
            string[] kept = { "StatusMessageLogger", "ParameterServer", "HWPortManager", "SensorDataManager", EKText.FishingGearManagerString };
            var document = new XmlDocument();
            document.Load(Path.Combine(ApplicationProperties.ApplicationBinPath, "..", "SonarServer_Settings", "SonarServer.xml"));
            foreach (XmlNode component in document.SelectNodes("/ApplicationConfiguration/Components/*").Cast<XmlNode>().ToList())
            {
                if (!kept.Contains(component.Name))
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
                    foreach (string depth in new[] { "45.5", "12.0" })
                    {
                        string body = "PSIMP,D,120000,010125,D1,M,1,1,1," + depth + ",0.5,22,0,30.0,10.0,2,0,0";
                        byte[] sentence = Encoding.ASCII.GetBytes("$" + body + "*" + body.Aggregate(0, (sum, c) => sum ^ c).ToString("X2") + "\r\n");
                        sensor.Send(sentence, sentence.Length, new IPEndPoint(IPAddress.Loopback, localPort));
                    }

                    var gear = (IFishingGearMgr)manager.GetService(typeof(IFishingGearMgr));
                    SensorValueBase value = gear.SensorDictionarySorted["01"].sensorValueDictionarySorted["011_D1"];
                    DateTime end = DateTime.Now.AddSeconds(10);
                    while (value.historyValues.Count < 2 && DateTime.Now < end)
                    {
                        Thread.Sleep(100);
                    }
                    Assert.Equal(new[] { 45.5, 12.0 }, (double[])value.historyValues.GetValue());
                    Assert.Equal(22, value.quality.Value);
                    int alarms = 0;
                    ((IStatusMessageLogger)manager.GetService(typeof(IStatusMessageLogger))).GetMessageCountNotAcknowledged((uint)MessageType.OperationalAlarm, null, ref alarms);
                    Assert.Equal(1, alarms);
                }
                finally
                {
                    manager.ShutdownComponents();
                }
            }
        }
    }
}
