/*
 * Runs a ComponentManager server once per test class, built from an in-memory XML configuration,
 * and sends client calls to it over net.tcp. WcfCallsServer picks free loopback ports for the WCF
 * base address and for the UDP port's local and remote ends, launches the components, and blocks
 * until the service directory answers. The tests share that one fixture: they find addresses
 * through Directory or create connected client proxies through Proxy, make calls, then check the
 * effect on managers taken from the ComponentManager or on datagrams reaching Receiver. Each test
 * closes its own channels in a finally block, and the fixture's Dispose shuts the components down.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Text;
using System.Threading;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.NavigationAndMotion;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.ComponentManagement.ComponentManager;
using Lornevia.TopsideApiContracts.OwnShip;
using Lornevia.TopsideApiInterfaces.OwnShip;
using Lornevia.WcfUtilities.Contracts;
using SonarTopsideProxies.DataOutputManagement;
using SonarTopsideProxies.Ownship;
using SonarTopsideProxies.SounderOutputManagement;
using IServiceProxy = Lornevia.WcfUtilities.Intranet.IServiceProxy;
using Lornevia.SonarCoreStandIns;
using Xunit;

namespace Lornevia.Tests
{
    /// <summary>
    /// One server for the calls: the core's stand-ins, the own-ship manager (038), the sounder
    /// output manager (050) with its markers output and the WCF services host (061), launched by
    /// ComponentManager; "Lan Port 1" of the port manager stand-in sends to Receiver.
    /// </summary>
    public sealed class WcfCallsServer : IDisposable
    {
        public readonly string BaseAddress;
        public readonly ComponentManager Server = new ComponentManager();
        /// <summary>
        /// Bound to port 0 so the system picks a free loopback port; that port becomes "Lan Port
        /// 1"'s RemotePort in the configuration.
        /// </summary>
        public readonly UdpClient Receiver = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));

        public WcfCallsServer()
        {
            Lornevia.WcfUtilities.WcfUtilitiesModule.RaisePoolThreads();
            ParameterAttributeKeys.Supply();
            MsgLog.Initialize(null);
            // Opening a listener on port 0 and reading its endpoint yields a free port number; the
            // listener is stopped so the WCF host can bind that port itself.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            BaseAddress = "127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            int localPort;
            // The same trick for UDP gives the local port of "Lan Port 1"; the probe socket is
            // disposed so the port manager can take it.
            using (var probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                localPort = ((IPEndPoint)probe.Client.LocalEndPoint).Port;
            }
            // With a 5000 ms timeout, Receive throws a SocketException instead of blocking forever
            // when no datagram arrives.
            Receiver.Client.ReceiveTimeout = 5000;

            Server.InstallationRootCatalog = System.IO.Path.GetTempPath();
            Server.GlobalParameterStorage = (IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString("<ApplicationConfiguration/>");
            // Each component is named as "assembly;type" with a StartOrder. The settings further
            // down are the ones the tests rely on: ApplyInducedHeave="1", an enabled
            // MarkersOutput, the base address, and a discovery scope made distinct per fixture by
            // a new Guid in "N" form.
            Server.ConfigurationParameterStorage = (IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString(
                "<ApplicationConfiguration><Components>" +
                "<StatusMessageLogger Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.StatusMessageLogger\" StartOrder=\"0\"/>" +
                "<ParameterServer Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.ParameterServer\" StartOrder=\"1\"/>" +
                "<OptionsManager Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.OptionsManager\" StartOrder=\"2\"/>" +
                "<HWPortManager Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.HWPortManager\" StartOrder=\"3\"/>" +
                "<OwnShipManager Type=\"OwnShipManager.dll;Lornevia.ShipAndEnvironmentData.OwnShipManager.OwnShipManager\" StartOrder=\"5\"/>" +
                "<SounderOutputManager Type=\"SounderOutputMgr.dll;Lornevia.DataOutputManagement.SounderOutputMgr.SounderOutputManager\" StartOrder=\"10\"/>" +
                "<WcfServiceManager Type=\"WcfServicesHost.dll;Lornevia.WcfServicesHost.WcfServiceManager\" StartOrder=\"50\"/>" +
                "</Components>" +
                "<OptionsManager ProductName=\"Sonar\" ProductGroupId=\"\" MarketSegment=\"\"/>" +
                "<HWPortManager><Port Name=\"Lan Port 1\" LocalPort=\"" + localPort + "\" RemotePort=\"" + ((IPEndPoint)Receiver.Client.LocalEndPoint).Port + "\"/></HWPortManager>" +
                "<OwnShipManager ApplyInducedHeave=\"1\" PositionSource=\"Auto\" SpeedSource=\"Auto\" VesselDepthSource=\"Auto\" " +
                "EchoDepthSource=\"Auto\" DistanceLogEnabled=\"false\" RememberManualVesselDepth=\"false\">" +
                "<Vessel Name=\"MyVessel\"><ViaPoints><TransducerOrigo Name=\"TransducerOrigo\"/></ViaPoints></Vessel><Telegrams/>" +
                "<PhysicalConfigurationPublisher PublishOwnShip=\"true\" ReplayPhysicalConfig=\"true\"/>" +
                "<Navigation/><Transducers/><SoundVelocityProfile/><Environment CurrentSVPFile=\"\" UseCmsCtdReceiver=\"false\"/>" +
                "<MotionData/><RemoteControl RemoteControlSource=\"Auto\"/><CableCounter/><WaterLevel/><DropKeel/></OwnShipManager>" +
                "<SounderOutputManager EthernetOutput=\"0\" HACOutput=\"0\" SerialOutput=\"0\"><MarkersOutput Enabled=\"1\" Markers=\"1\"/></SounderOutputManager>" +
                "<WcfServiceManager ServicesBaseAddress=\"" + BaseAddress + "\" DiscoveryScope=\"WcfCallsTests-" + Guid.NewGuid().ToString("N") + "\"/>" +
                "</ApplicationConfiguration>");
            // If any component fails to launch, the fixture fails and so does every test that uses
            // it.
            Assert.True(Server.LaunchComponents(ApplicationProperties.ApplicationBinPath));

            // The services open on a pool thread, the service directory after them.
            DateTime end = DateTime.Now.AddSeconds(30);
            // Polls every 200 ms until the directory returns an address for the navigation
            // service; after 30 s the assert fails the fixture instead of waiting on.
            while (Directory(typeof(INavigationAndMotionService)) == null)
            {
                Assert.True(DateTime.Now < end);
                Thread.Sleep(200);
            }
        }

        /// <summary>
        /// The address of a contract's service from the directory at the base address; null while
        /// it does not answer.
        /// </summary>
        public string Directory(Type contract)
        {
            // A new factory for each lookup, without transport security, pointed at the
            // ServiceDirectory endpoint under the base address.
            var factory = new ChannelFactory<IServiceDirectory>(new NetTcpBinding(SecurityMode.None), "net.tcp://" + BaseAddress + "/ServiceDirectory");
            try
            {
                // The directory is queried by the contract's full type name.
                return factory.CreateChannel().GetServiceAddress(contract.FullName);
            }
            catch (Exception)
            {
                // Any failure, such as the host not listening yet, is reported as null, which the
                // constructor's loop reads as not ready.
                return null;
            }
            finally
            {
                // Abort tears the factory down without a graceful close, and it runs whether the
                // lookup succeeded or threw.
                factory.Abort();
            }
        }

        /// <summary>
        /// A client proxy connected to the server, as the proxy manager creates and connects each.
        /// </summary>
        public T Proxy<T>() where T : IServiceProxy, new()
        {
            // The new() constraint lets the fixture create any proxy type and connect it with the
            // bare base address.
            var proxy = new T();
            proxy.ConnectToServer(BaseAddress);
            return proxy;
        }

        public void Dispose()
        {
            // Components are shut down before the receiver is closed, so no output is still bound
            // to write to it.
            Server.ShutdownComponents();
            Receiver.Close();
            MsgLog.Initialize(null);
        }
    }

    /// <summary>
    /// With the server started, a call on each area's client proxy (046) reaches its manager on
    /// the server through the topside services (048) and returns its answer.
    /// </summary>
    public class WcfCallsTests : IClassFixture<WcfCallsServer>
    {
        /// <summary>
        /// xUnit passes the same fixture to every instance of this class, so all tests here share
        /// one server.
        /// </summary>
        private readonly WcfCallsServer _server;

        public WcfCallsTests(WcfCallsServer server)
        {
            _server = server;
        }

        /// <summary>
        /// The client side of the navigation and motion service's callback.
        /// </summary>
        private sealed class NavigationCallback : INavigationAndMotionServiceCallback
        {
            /// <summary>
            /// ManualResetEvents stay set once signalled, so a wait that begins after the callback
            /// arrived still succeeds.
            /// </summary>
            public readonly ManualResetEvent Navigation = new ManualResetEvent(false);
            public readonly ManualResetEvent LengthChanged = new ManualResetEvent(false);
            /// <summary>
            /// Written on the callback thread and read only after LengthChanged has been waited on.
            /// </summary>
            public int Length;

            public void NotifyNavigationData(NavigationDataWithTimeStamp navigationDataWithTimeStamp) { Navigation.Set(); }
            public void VisibleTrackLineHistoryLengthInMinutesChanged(int historyLengthInMinutes) { Length = historyLengthInMinutes; LengthChanged.Set(); }
            public void NotifyMotionData(MotionDataWithTimeStamp motionDataWithTimeStamp) { }
            public void NotifyDraftSensorDataWithTimeStamp(DraftSensorDataWithTimeStamp draftSensorDataWithTimeStamp) { }
            public void NotifyBottomDepthDataWithTimeStamp(BottomDepthDataWithTimeStamp bottomDepthDataWithTimeStamp) { }
            public void NavigationDataHistoryElementAdded(HistoryPoint historyPoint) { }
            public void NavigationDataHistoryCleared() { }
        }

        [Fact]
        public void NavigationCallsReachTheOwnShipManagerAndItsUpdatesReachTheSubscriber()
        {
            // Motion is left out: the own-ship manager sends it every 10 ms, more than Mono's
            // net.tcp client takes (it waits 50 ms before each message it receives).
            var callback = new NavigationCallback();
            // The InstanceContext routes the server's callbacks to this NavigationCallback; the
            // endpoint address comes from the service directory.
            var factory = new DuplexChannelFactory<INavigationAndMotionService>(new InstanceContext(callback),
                new NetTcpBinding(SecurityMode.None), _server.Directory(typeof(INavigationAndMotionService)));
            try
            {
                INavigationAndMotionService service = factory.CreateChannel();
                service.SubscribeToNavigationData(0);
                // A first NotifyNavigationData within 5 s shows that the subscription is live.
                Assert.True(callback.Navigation.WaitOne(5000));

                // The property set goes over the channel; reading the manager directly proves it
                // arrived, and the callback proves the manager's change was pushed back to the
                // subscriber.
                service.VisibleTrackLineHistoryLengthInMinutes = 17;
                var manager = (INavigationAndMotion)_server.Server.GetService(typeof(INavigationAndMotion));
                Assert.Equal(17, manager.VisibleTrackLineHistoryLengthInMinutes);
                Assert.True(callback.LengthChanged.WaitOne(5000));
                Assert.Equal(17, callback.Length);
                // A freshly started server answers the history query with an empty collection.
                Assert.Empty(service.GetNavigationDataHistory(0, 0));
                service.UnsubscribeAll();
            }
            finally
            {
                // Aborting in finally keeps a failed assertion from leaving the duplex channel
                // open on the shared server.
                factory.Abort();
            }
        }

        [Fact]
        public void AManualSoundVelocitySetOnTheEnvironmentProxyIsTheOwnShipManagersEnvironments()
        {
            var proxy = _server.Proxy<EnvironmentControlServiceProxy>();
            try
            {
                // Sets 1475 through the proxy and then reads it from the own-ship manager's
                // default environment calculation, on the server side.
                proxy.ManualSoundVelocity = new ManualSetting { IsManual = true, ManualValue = 1475 };
                var manager = (IOwnShipManagerM)_server.Server.GetService(typeof(IOwnShipManagerM));
                var environment = (IEnvironmentControl)manager.DefaultEnvironmentCalculation;
                Assert.Equal(1475, environment.ManualSoundVelocity.ManualValue);
                Assert.True(proxy.ManualSoundVelocity.IsManual);
                // The proxy's list of sources must equal the one held by the server's environment
                // object.
                Assert.Equal(environment.AvailableSoundVelocityDataSources, proxy.AvailableSoundVelocityDataSources);
                Assert.False(proxy.ServiceIsFaulted);
            }
            finally
            {
                // Shutdown runs even when an assertion fails, so the shared server does not keep
                // stale connections.
                proxy.Shutdown();
            }
        }

        [Fact]
        public void TheOwnShipConfigurationProxyAnswersWithTheServersConfiguration()
        {
            var proxy = _server.Proxy<OwnShipConfigurationServiceProxy>();
            try
            {
                // The server's configuration sets ApplyInducedHeave (default off).
                Assert.True(proxy.ApplyInducedHeave);
                // Checked after the call, so a call that faulted the channel fails here.
                Assert.False(proxy.ServiceIsFaulted);
            }
            finally
            {
                proxy.Shutdown();
            }
        }

        [Fact]
        public void AMarkersOutputAddedThroughTheOutputProxyCarriesTheMarkersSentThroughTheMarkersProxy()
        {
            var outputs = _server.Proxy<SounderOutputManagerServiceProxy>();
            var markers = _server.Proxy<MarkersOutputServiceProxy>();
            try
            {
                // The configuration enables markers output, yet it reports inactive until a
                // destination is added.
                Assert.False(markers.IsMarkersOutputActive());
                // The default configuration is requested by the markers type's enum name.
                BaseOutputConfiguration configuration = outputs.CreateDefaultBaseOutputConfiguration(EnumMarkersType.Markers.ToString());
                configuration.OutputDestination = EnumOutputDestination.Port;
                // "Lan Port 1" is the port the fixture configured to send to Receiver, so output
                // through it lands there.
                configuration.PortName = "Lan Port 1";
                configuration.OriginalPortName = "Lan Port 1";
                BaseOutputConfiguration added = outputs.AddNewOutputDestination(configuration);
                // The added output can be looked up again by the name it was given.
                Assert.Equal(added.OutputName, outputs.GetBaseOutputConfiguration(added.OutputName).OutputName);
                Assert.True(markers.IsMarkersOutputActive());

                // Receive blocks for up to the 5 s timeout; the datagram must be the ASCII text
                // "M1" followed by Environment.NewLine.
                markers.SendMarker(0, "M1");
                // Receive overwrites this endpoint with the sender's address.
                var from = new IPEndPoint(IPAddress.Any, 0);
                Assert.Equal("M1" + Environment.NewLine, Encoding.ASCII.GetString(_server.Receiver.Receive(ref from)));

                // Removing the output makes markers inactive again, returning the shared server to
                // its earlier state for the other tests.
                outputs.RemoveOutput(added.OutputName);
                Assert.False(markers.IsMarkersOutputActive());
                Assert.False(outputs.ServiceIsFaulted || markers.ServiceIsFaulted);
            }
            finally
            {
                // Both proxies are shut down whatever the outcome of the asserts.
                outputs.Shutdown();
                markers.Shutdown();
            }
        }
    }
}
