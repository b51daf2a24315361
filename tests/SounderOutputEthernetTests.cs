using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.Interop.ProcessingManagement;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.ComponentManagement.ComponentManager;
using Lornevia.DataOutputManagement.Output;
using Lornevia.DataOutputManagement.SounderOutputMgr;
using Lornevia.FormsAndControls.CommonForms;
using Lornevia.SonarCoreStandIns;
using Xunit;

namespace Lornevia.Tests
{
    /// <summary>
    /// Stands in for the core's transceiver manager (a host) as far as the Ethernet output reads
    /// it: the channels, the frequency of channel CH1 and the motion values.
    /// </summary>
    public class EthernetTransceiverStandIn : TransceiverChannelsStandIn
    {
        public readonly DoubleParameter Heave = new DoubleParameter();
        public readonly DoubleParameter Roll = new DoubleParameter();
        public readonly DoubleParameter Pitch = new DoubleParameter();

        public EthernetTransceiverStandIn()
        {
            ParameterAttributeKeys.Supply();
            Add(new DoubleParameter().Initialize("CH1/" + EKText.FrequencyString, "Frequency", 38000.0, 0.0, 1000000.0, 38000.0));
            Add(Heave.Initialize(EKText.HeaveString, "Heave", 0.0, -100.0, 100.0, 0.0));
            Add(Roll.Initialize(EKText.RollString, "Roll", 0.0, -180.0, 180.0, 0.0));
            Add(Pitch.Initialize(EKText.PitchString, "Pitch", 0.0, -180.0, 180.0, 0.0));
        }
    }

    /// <summary>
    /// Stands in for the core's own-ship position as far as the Ethernet output reads it.
    /// </summary>
    public class EthernetOwnShipStandIn : ParameterProviderComponent
    {
        public readonly DoubleParameter Latitude = new DoubleParameter();
        public readonly DoubleParameter Longitude = new DoubleParameter();

        public EthernetOwnShipStandIn()
        {
            ParameterAttributeKeys.Supply();
            Add(Latitude.Initialize(EKText.LatitudeString, "Latitude", 0.0, -90.0, 90.0, 0.0));
            Add(Longitude.Initialize(EKText.LongitudeString, "Longitude", 0.0, -180.0, 180.0, 0.0));
        }
    }

    /// <summary>
    /// The sounder output manager's (050) EK500 datagrams over UDP to 127.0.0.1, the parameter
    /// requests on UDP port 2000, and its WinForms dialogs under Xvfb.
    /// </summary>
    public class SounderOutputEthernetTests
    {
        /// <summary> 12:34:56.78 UTC: "12345678" in the datagrams' ping time. </summary>
        private static readonly ulong PingTime = (ulong)new DateTime(2024, 5, 1, 12, 34, 56, 780, DateTimeKind.Utc).ToFileTimeUtc();

        /// <summary> The configurations name components by their keys. </summary>
        static SounderOutputEthernetTests()
        {
            ParameterAttributeKeys.Supply();
        }

        /// <summary>
        /// The core's stand-ins, the transceiver manager, the own ship and the processing manager;
        /// no options manager: the Ethernet output runs as after a passed option check.
        /// </summary>
        private static string Config()
        {
            return
            "<ApplicationConfiguration><Components>" +
            "<StatusMessageLogger Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.StatusMessageLogger\" StartOrder=\"0\"/>" +
            "<ParameterServer Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.ParameterServer\" StartOrder=\"1\"/>" +
            "<" + EKText.TransceiverMgrString + " Type=\"Lornevia.Tests.dll;Lornevia.Tests.EthernetTransceiverStandIn\" StartOrder=\"6\"/>" +
            "<" + EKText.OwnShipString + " Type=\"Lornevia.Tests.dll;Lornevia.Tests.EthernetOwnShipStandIn\" StartOrder=\"6\"/>" +
            "<ProcessingMgr Type=\"Lornevia.Tests.dll;Lornevia.Tests.ProcessedDataPublisherStandIn\" StartOrder=\"7\"/>" +
            "</Components></ApplicationConfiguration>";
        }

        private static void WithCore(string config, Action<ComponentManager> test)
        {
            MsgLog.Initialize(null);
            var manager = new ComponentManager();
            manager.InstallationRootCatalog = System.IO.Path.GetTempPath();
            manager.GlobalParameterStorage = (IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString("<ApplicationConfiguration/>");
            manager.ConfigurationParameterStorage = (IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString(config);
            try
            {
                Assert.True(manager.LaunchComponents(ApplicationProperties.ApplicationBinPath));
                test(manager);
            }
            finally
            {
                manager.ShutdownComponents();
                MsgLog.Initialize(null);
            }
        }

        private static T Get<T>(ComponentManager manager)
        {
            return (T)manager.GetService(typeof(T));
        }

        /// <summary>
        /// The Ethernet output behind the option check, as the output manager makes it: its
        /// services from the run context, its destination a receiver on 127.0.0.1 (set as the
        /// Ethernet dialog does, then re-initialised), the channels of the started operation and
        /// the output switched on.
        /// </summary>
        private static EthernetOutput Output(ComponentManager manager, UdpClient receiver)
        {
            Get<EthernetTransceiverStandIn>(manager).Channels.Update(new[] { "CH1" });
            var output = new EthernetOutput();
            output.AcquireServices(manager);
            output.SetParameter(EKText.DestIPAddressString, "127.0.0.1");
            output.SetParameter(EKText.DestPortString, ((IPEndPoint)receiver.Client.LocalEndPoint).Port);
            output.SetParameter(EKText.ReinitializeCommunicationString, 1);
            output.StartOperation(false, "");
            output.SetParameter(EKText.EnableEK500EthernetOutputString, true);
            return output;
        }

        private static UdpClient Receiver()
        {
            var receiver = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            receiver.Client.ReceiveTimeout = 5000;
            return receiver;
        }

        private static byte[] Receive(UdpClient receiver)
        {
            var from = new IPEndPoint(IPAddress.Any, 0);
            return receiver.Receive(ref from);
        }

        [Fact]
        public void EachPingsBottomDepthGoesOutAsAnEk500DepthDatagramTo127001()
        {
            WithCore(Config(), manager =>
            {
                using (var receiver = Receiver())
                {
                    var output = Output(manager, receiver);
                    output.SetParameter(EKText.SaveDepthDatagramString, true);

                    Get<ProcessedDataPublisherStandIn>(manager).Publish(EKText.BottomdetectionString,
                        new StructBottomDepth { Time = PingTime, BottomDepth = 20.5, Reflectivity = -30.25 });

                    // "D<channel>,HHmmssff," then depth, reflectivity, transducer number and slope.
                    byte[] datagram = Receive(receiver);
                    Assert.Equal(28, datagram.Length);
                    Assert.Equal("D1,12345678,", Encoding.ASCII.GetString(datagram, 0, 12));
                    Assert.Equal(20.5f, BitConverter.ToSingle(datagram, 12));
                    Assert.Equal(-30.25f, BitConverter.ToSingle(datagram, 16));
                    Assert.Equal(1u, BitConverter.ToUInt32(datagram, 20));
                    output.TerminateOperation();
                }
            });
        }

        /// <summary>
        /// A parameter request on UDP port 2000 (the port the code names) is answered with a "PR"
        /// parameter datagram to the configured destination. The only test that binds port 2000.
        /// </summary>
        [Fact]
        public void AParameterRequestOnPort2000IsAnsweredWithTheChannelsParameter()
        {
            WithCore(Config(), manager =>
            {
                using (var receiver = Receiver())
                using (var requester = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
                {
                    var output = Output(manager, receiver);
                    output.SetParameter(EKText.SaveParameterDatagramString, true);
                    output.Start();
                    try
                    {
                        byte[] request = Encoding.ASCII.GetBytes("/TRANSCEIVER MENU/Transceiver-1 Menu/Frequency");
                        string answer = "";
                        // The request thread binds the port on its own: ask again until it answers.
                        for (int i = 0; i < 10 && !answer.StartsWith("PR,"); i++)
                        {
                            requester.Send(request, request.Length, new IPEndPoint(IPAddress.Loopback, 2000));
                            receiver.Client.ReceiveTimeout = 500;
                            try
                            {
                                answer = Encoding.ASCII.GetString(Receive(receiver));
                            }
                            catch (SocketException)
                            {
                            }
                        }
                        Assert.Matches(@"^PR,\d{8},/TRANSCEIVER MENU/Transceiver-1 Menu/Frequency=38 kHz$", answer);
                    }
                    finally
                    {
                        output.Stop();
                    }
                }
            });
        }

        /// <summary>
        /// Sample data goes out in blocks of at most 1454 bytes, each with its block number, byte
        /// offset and length; the last block number has its top bit set.
        /// </summary>
        [Fact]
        public void SampleDataIsSplitIntoNumberedBlocksAndTheLastIsMarked()
        {
            WithCore(Config(), manager =>
            {
                using (var receiver = Receiver())
                {
                    var output = Output(manager, receiver);
                    output.SetParameter(EKText.SaveSampleDataSvDatagramString, true);
                    byte[] ping = new byte[8 + 3000];
                    BitConverter.GetBytes(PingTime).CopyTo(ping, 0);
                    ping[8 + 2999] = 0x5a;

                    // The processing manager's call for the sample subscription, with a raw buffer.
                    var subscriptions = Get<ProcessedDataPublisherStandIn>(manager).Subscriptions;
                    output.NotifyDataChanged(subscriptions.Single(sub => sub.Value.StartsWith(EKText.SampledataString + ",")).Key, ping.Length, ping);

                    // "V<channel>,HHmmssff," then block number, offset and length, then the bytes.
                    var blocks = new[] { Receive(receiver), Receive(receiver), Receive(receiver) };
                    Assert.All(blocks, block => Assert.Equal("V1,12345678,", Encoding.ASCII.GetString(block, 0, 12)));
                    Assert.Equal(new[] { "0/0/1454", "1/1454/1454", "32770/2908/92" },
                        blocks.Select(b => BitConverter.ToUInt16(b, 12) + "/" + BitConverter.ToUInt16(b, 14) + "/" + BitConverter.ToUInt16(b, 16)));
                    Assert.Equal(18 + 92, blocks[2].Length);
                    Assert.Equal(0x5a, blocks[2][18 + 91]);
                    output.TerminateOperation();
                }
            });
        }

        /// <summary>
        /// A position goes out when its longitude arrives (with the latitude before it) and the
        /// motion when its pitch arrives (with the heave and roll before it).
        /// </summary>
        [Fact]
        public void NavigationGoesOutOnTheLongitudeAndMotionOnThePitch()
        {
            WithCore(Config(), manager =>
            {
                using (var receiver = Receiver())
                {
                    var output = Output(manager, receiver);
                    output.SetParameter(EKText.SaveNavigationDatagramString, true);
                    output.SetParameter(EKText.SaveMotionSensorDatagramString, true);
                    var ownShip = Get<EthernetOwnShipStandIn>(manager);
                    var transceiver = Get<EthernetTransceiverStandIn>(manager);

                    ownShip.Latitude.TimedUpdate(59.5, PingTime);
                    ownShip.Longitude.TimedUpdate(-10.25, PingTime);
                    transceiver.Heave.TimedUpdate(1.5, PingTime);
                    transceiver.Roll.TimedUpdate(-2.5, PingTime);
                    transceiver.Pitch.TimedUpdate(3.25, PingTime);

                    Assert.Equal("GL,12345678,5930.0000,N,01015.0000,W", Encoding.ASCII.GetString(Receive(receiver)));
                    byte[] motion = Receive(receiver);
                    Assert.Equal("MS,12345678,", Encoding.ASCII.GetString(motion, 0, 12));
                    Assert.Equal(new[] { 1.5f, -2.5f, 3.25f }, new[] { 12, 16, 20 }.Select(i => BitConverter.ToSingle(motion, i)));
                    output.TerminateOperation();
                }
            });
        }

        /// <summary>
        /// The output manager with the core's stand-ins: the options manager refuses the EK500
        /// option, the stand-in parameter server reaches the outputs below the manager.
        /// </summary>
        private static string DialogConfig()
        {
            return
            "<ApplicationConfiguration><Components>" +
            "<StatusMessageLogger Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.StatusMessageLogger\" StartOrder=\"0\"/>" +
            "<ParameterServer Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.ParameterServer\" StartOrder=\"1\"/>" +
            "<OptionsManager Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.OptionsManager\" StartOrder=\"2\"/>" +
            "<" + EKText.TransceiverMgrString + " Type=\"Lornevia.Tests.dll;Lornevia.Tests.EthernetTransceiverStandIn\" StartOrder=\"6\"/>" +
            "<" + EKText.SounderOutputManagerString + " Type=\"SounderOutputMgr.dll;Lornevia.DataOutputManagement.SounderOutputMgr.SounderOutputManager\" StartOrder=\"10\"/>" +
            "</Components>" +
            "<" + EKText.SounderOutputManagerString + " EthernetOutput=\"1\" HACOutput=\"1\" SerialOutput=\"1\">" +
            "<" + EKText.DepthOutputString + " LineOutputs=\"1\"><L00 Port=\"None\" TalkerID=\"SD\"/></" + EKText.DepthOutputString + ">" +
            "</" + EKText.SounderOutputManagerString + ">" +
            "</ApplicationConfiguration>";
        }

        private static T Output<T>(ComponentManager manager)
        {
            return Get<SounderOutputManager>(manager).ListOfOutputComponents.OfType<T>().Single();
        }

        /// <summary> The option check stays in force: the refused EK500 option turns the output's licence flag off. </summary>
        [Fact]
        public void TheRefusedEk500OptionTurnsTheManagersEthernetOutputOff()
        {
            WithCore(DialogConfig(), manager =>
            {
                var output = Output<EthernetOutput>(manager);
                Assert.Equal(0, output.GetParameter("AllowEOutput"));
                output.SetParameter("AllowEOutput", true);
                Assert.Equal(0, output.GetParameter("AllowEOutput"));
            });
        }

        /// <summary> Closes each dialog of the type that opens modally, after acting on it. </summary>
        private static Timer Closer<T>(Action<T> act) where T : Form
        {
            var timer = new Timer { Interval = 200 };
            timer.Tick += (sender, e) =>
            {
                foreach (T form in Application.OpenForms.OfType<T>().ToArray())
                {
                    act(form);
                }
            };
            timer.Start();
            return timer;
        }

        /// <summary>
        /// The MS70 form loads SounderOutputMgr.dll and opens the Ethernet dialog; its datagram
        /// button opens the EK500 datagram choice. A new port and the depth datagram reach the
        /// Ethernet output on OK.
        /// </summary>
        [Fact]
        public void TheEthernetDialogFromTheMs70FormSetsThePortAndTheDatagramsOnOk()
        {
            WithCore(DialogConfig(), manager =>
            {
                var output = Output<EthernetOutput>(manager);
                var menu = new TemporaryFormMS70();
                ((IFormControl)menu).Initialize(new object[] { manager });
                SensorFormsTests.Show(menu);
                using (Closer<EK500DatagramForm>(form =>
                {
                    ((CheckBox)form.Controls.Find("checkBoxDepth", true).Single()).Checked = true;
                    form.Close();
                }))
                using (Closer<EthernetOutputForm>(form =>
                {
                    SensorFormsTests.Control<NumericUpDown>(form, "numericUpDownRemotePort").Value = 2021;
                    SensorFormsTests.Control<Button>(form, "buttonEK500Datagram").PerformClick();
                    SensorFormsTests.Control<Button>(form, "buttonOK").PerformClick();
                }))
                {
                    SensorFormsTests.Control<Button>(menu, "buttonEthernetOutput").PerformClick();
                }
                Assert.Equal(2021, output.GetParameter(EKText.DestPortString));
                Assert.Equal(1, output.GetParameter(EKText.SaveDepthDatagramString));
                menu.Close();
            });
        }

        /// <summary> The HAC dialog writes its choices through the parameter server on OK. </summary>
        [Fact]
        public void TheHacDialogSetsThePositionTupleOnOk()
        {
            WithCore(DialogConfig(), manager =>
            {
                var form = new HACDatagramForm();
                ((IFormControl)form).Initialize(new object[] { manager });
                SensorFormsTests.Show(form);

                SensorFormsTests.Control<CheckBox>(form, "checkBoxPosition").Checked = true;
                SensorFormsTests.Control<Button>(form, "OK").PerformClick();
                Application.DoEvents();

                Assert.Equal(1, Output<HACOutput>(manager).GetParameter(EKText.SavePositionTupleString));
            });
        }

        private static string[] TalkerIds(ComponentManager manager)
        {
            object ports;
            Output<SerialOutput>(manager).EnumSubObjects(out ports);
            return ((System.Collections.ArrayList)ports).Cast<SerialOutputPort>().Select(port => (string)port.GetParameter("TalkerID")).ToArray();
        }

        /// <summary>
        /// The serial output dialog lists the configured line; a line added (talker ID "SD") and a
        /// changed talker ID reach their ports on OK, and a line removed leaves the output.
        /// </summary>
        [Fact]
        public void TheSerialOutputDialogAddsChangesAndRemovesLinesOnOk()
        {
            WithCore(DialogConfig(), manager =>
            {
                var form = new SerialOutputForm2();
                ((IFormControl)form).Initialize(new object[] { manager });
                SensorFormsTests.Show(form);
                var list = SensorFormsTests.Control<GlacialComponents.Controls.GlacialList>(form, "glacialList1");
                Assert.Equal("L00", list.Items[0].Text);

                ((TextBox)list.Items[0].SubItems[3].Control).Text = "GP";
                SensorFormsTests.Control<Button>(form, "buttonAdd").PerformClick();
                Assert.Equal(2, list.Items.Count);
                SensorFormsTests.Control<Button>(form, "ButtonOk").PerformClick();
                Application.DoEvents();
                Assert.Equal(new[] { "GP", "SD" }, TalkerIds(manager));

                form = new SerialOutputForm2();
                ((IFormControl)form).Initialize(new object[] { manager });
                SensorFormsTests.Show(form);
                list = SensorFormsTests.Control<GlacialComponents.Controls.GlacialList>(form, "glacialList1");
                list.Items[0].Selected = true;
                SensorFormsTests.Control<Button>(form, "buttonRemove").PerformClick();
                SensorFormsTests.Control<Button>(form, "ButtonOk").PerformClick();
                Application.DoEvents();
                Assert.Equal(new[] { "SD" }, TalkerIds(manager));

                // Saved and loaded again, the line left keeps its name.
                var saved = XmlStructuredStorage.CreateFromString("<ApplicationConfiguration/>");
                Output<SerialOutput>(manager).SaveConfiguration(saved);
                var loaded = new SerialOutput();
                loaded.LoadConfiguration(saved);
                Assert.Equal(Output<SerialOutput>(manager).GetParameter("LineOutputs"), loaded.GetParameter("LineOutputs"));
            });
        }
    }
}
