/*
 * Launches the logger, the parameter server, HWPortManager and the SensorMMI Reflector through
 * ComponentManager, with two LAN ports defined on fixed loopback UDP port numbers. The tests
 * choose the Reflector's ports by writing its InputPort and OutputPort parameters through the
 * server. They then send a telegram to the input port's local number and listen on the output
 * port's remote number.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.ComponentManagement.ComponentManager;
using Xunit;

namespace Lornevia.Tests
{
    /// <summary>
    /// SensorMMI's server component: the Reflector relays what arrives on its input port to its
    /// output port. The ports are the port manager stand-in's loopback UDP ports.
    /// </summary>
    public class SensorMMITests
    {
        /// <summary>
        /// As the tests use them, each LAN port receives on its LocalPort and sends to its
        /// RemotePort: telegrams go to InputLocal and are expected on OutputRemote.
        /// </summary>
        internal const int InputLocal = 56101;
        internal const int InputRemote = 56102;
        internal const int OutputLocal = 56103;
        internal const int OutputRemote = 56104;

        private static string Config()
        {
            return
            "<ApplicationConfiguration><Components>" +
            "<StatusMessageLogger Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.StatusMessageLogger\" StartOrder=\"0\"/>" +
            "<ParameterServer Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.ParameterServer\" StartOrder=\"1\"/>" +
            "<HWPortManager Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.HWPortManager\" StartOrder=\"2\"/>" +
            "<Reflector Type=\"SensorMMI.dll;Lornevia.SensorIoManagement.SensorMMI.Reflector\" StartOrder=\"10\"/>" +
            "</Components>" +
            "<HWPortManager>" +
            "<Port Name=\"Lan Port 1\" LocalPort=\"" + InputLocal + "\" RemotePort=\"" + InputRemote + "\"/>" +
            "<Port Name=\"Lan Port 2\" LocalPort=\"" + OutputLocal + "\" RemotePort=\"" + OutputRemote + "\"/>" +
            "</HWPortManager>" +
            "<Reflector/>" +
            "</ApplicationConfiguration>";
        }

        /// <summary>
        /// Launches the components for each test and passes only the parameter server to the body.
        /// Shutdown and the MsgLog reset run in finally, even after a failed assertion.
        /// </summary>
        internal static void WithReflector(Action<IParameterServerDN> test)
        {
            MsgLog.Initialize(null);
            var manager = new ComponentManager();
            manager.InstallationRootCatalog = System.IO.Path.GetTempPath();
            manager.GlobalParameterStorage = (IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString("<ApplicationConfiguration/>");
            manager.ConfigurationParameterStorage = (IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString(Config());
            try
            {
                Assert.True(manager.LaunchComponents(ApplicationProperties.ApplicationBinPath));
                test((IParameterServerDN)manager.GetService(typeof(IParameterServerDN)));
            }
            finally
            {
                manager.ShutdownComponents();
                MsgLog.Initialize(null);
            }
        }

        /// <summary>
        /// Writes a Reflector parameter by its path and asserts that the server reported 0. A wrong
        /// name therefore fails at once rather than showing up as a missing telegram.
        /// </summary>
        internal static void Set(IParameterServerDN server, string name, object value)
        {
            int result = 0;
            server.SetParameterNC_r("Reflector/" + name, value, ref result);
            Assert.Equal(0, result);
        }

        /// <summary>
        /// The next datagram on the listener, or null when none comes within two seconds.
        /// </summary>
        internal static string Receive(UdpClient listener)
        {
            // ReceiveTimeout is in milliseconds. When it expires, Receive throws SocketException,
            // which is turned into the null result.
            listener.Client.ReceiveTimeout = 2000;
            try
            {
                IPEndPoint from = null;
                return Encoding.ASCII.GetString(listener.Receive(ref from));
            }
            catch (SocketException)
            {
                return null;
            }
        }

        [Fact]
        public void TheReflectorSendsWhatArrivesOnItsInputPortOnItsOutputPort()
        {
            WithReflector(server =>
            {
                // The listener is bound first, so a relayed datagram has a receiver as soon as the
                // ports are set.
                using (var listener = new UdpClient(new IPEndPoint(IPAddress.Loopback, OutputRemote)))
                using (var sender = new UdpClient())
                {
                    Set(server, "OutputPort", "Lan Port 2");
                    Set(server, "InputPort", "Lan Port 1");
                    byte[] telegram = Encoding.ASCII.GetBytes("$GPHDT,123.4,T*00\r\n");
                    sender.Send(telegram, telegram.Length, new IPEndPoint(IPAddress.Loopback, InputLocal));

                    Assert.Equal("$GPHDT,123.4,T*00\r\n", Receive(listener));
                }
            });
        }

        [Fact]
        public void WithoutAnOutputPortTheReflectorSendsNothing()
        {
            WithReflector(server =>
            {
                using (var listener = new UdpClient(new IPEndPoint(IPAddress.Loopback, OutputRemote)))
                using (var sender = new UdpClient())
                {
                    // Only the input port is set, so the telegram arrives but has nowhere to go.
                    // Receive waits out its two-second timeout and returns null.
                    Set(server, "InputPort", "Lan Port 1");
                    byte[] telegram = Encoding.ASCII.GetBytes("$GPHDT,123.4,T*00\r\n");
                    sender.Send(telegram, telegram.Length, new IPEndPoint(IPAddress.Loopback, InputLocal));

                    Assert.Null(Receive(listener));
                }
            });
        }
    }
}
