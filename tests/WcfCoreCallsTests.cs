using System;
using System.Linq;
using System.Threading;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.ComponentManagement.ComponentManager;
using Lornevia.TopsideApiInterfaces.PositionObject;
using Lornevia.SonarCoreStandIns;
using Xunit;

namespace Lornevia.Tests
{
    /// <summary>
    /// A client with the proxy host 047 and a server with the core's stand-ins (sensor control,
    /// server state, ping and position-object managers, operation control) and the WCF services host 061, each
    /// launched by ComponentManager from its configuration, in a discovery scope of their own.
    /// </summary>
    public sealed class WcfCoreSystem : IDisposable
    {
        private const string Core =
            "<StatusMessageLogger Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.StatusMessageLogger\" StartOrder=\"0\"/>" +
            "<ParameterServer Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.ParameterServer\" StartOrder=\"1\"/>";

        private const string CoreManagers =
            "<SensorControl Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.SensorControl\" StartOrder=\"2\"/>" +
            "<ServerStateManager Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.ServerStateManager\" StartOrder=\"3\"/>" +
            "<PingManager Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.PingManager\" StartOrder=\"4\"/>" +
            "<PositionObjectsManager Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.PositionObjectsManager\" StartOrder=\"5\"/>" +
            "<OperationControl Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.OperationControl\" StartOrder=\"6\"/>";

        private readonly string _scope = "WcfCoreCallsTests-" + Guid.NewGuid().ToString("N");
        private readonly string _baseAddress;

        static WcfCoreSystem()
        {
            Lornevia.WcfUtilities.WcfUtilitiesModule.RaisePoolThreads();
            ParameterAttributeKeys.Supply();
        }

        /// <summary>
        /// Launches the client first (both share the WCF library's module settings in this
        /// process, and the services must locate their backends through the server's integrator),
        /// then the server.
        /// </summary>
        public WcfCoreSystem()
        {
            _baseAddress = FreeBaseAddress();
            MsgLog.Initialize(null);
            Client = LaunchClient(_baseAddress, _scope);
            StartServer();
        }

        /// <summary>
        /// A base address on a free local port.
        /// </summary>
        internal static string FreeBaseAddress()
        {
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            string baseAddress = "127.0.0.1:" + ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return baseAddress;
        }

        /// <summary>
        /// The client: the proxy host, pointed at the server's base address and discovery scope.
        /// </summary>
        internal static ComponentManager LaunchClient(string baseAddress, string scope)
        {
            return Launch(
                "<SonarServerProxiesHost Type=\"SonarTopsideProxiesHost.dll;SonarTopsideProxiesHost.SonarServerProxiesHost\" StartOrder=\"50\"/>",
                "<SonarServerProxiesHost TopsideBaseAddress=\"" + baseAddress + "\" DiscoveryScope=\"" + scope + "\"/>");
        }

        public ComponentManager Client { get; private set; }

        public ComponentManager Server { get; private set; }

        public void StartServer()
        {
            Server = Launch(CoreManagers +
                "<WcfServiceManager Type=\"WcfServicesHost.dll;Lornevia.WcfServicesHost.WcfServiceManager\" StartOrder=\"50\"/>",
                "<WcfServiceManager ServicesBaseAddress=\"" + _baseAddress + "\" DiscoveryScope=\"" + _scope + "\"/>");
        }

        public void StopServer()
        {
            Server.ShutdownComponents();
            Server = null;
        }

        /// <summary>
        /// The client's service of type T once its proxy is open, or null after the timeout.
        /// </summary>
        public T Proxy<T>(int timeoutSeconds = 60) where T : class
        {
            return Proxy<T>(Client, timeoutSeconds);
        }

        /// <summary>
        /// A client's service of type T once its proxy is open, or null after the timeout.
        /// </summary>
        internal static T Proxy<T>(ComponentManager client, int timeoutSeconds = 60) where T : class
        {
            DateTime end = DateTime.Now.AddSeconds(timeoutSeconds);
            while (!(client.GetService(typeof(T)) is T) && DateTime.Now < end)
            {
                Thread.Sleep(100);
            }
            return client.GetService(typeof(T)) as T;
        }

        /// <summary>
        /// Whether the condition holds within 10 s: the services queue some calls on the server.
        /// </summary>
        public static bool Eventually(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!condition() && DateTime.Now < end)
            {
                Thread.Sleep(100);
            }
            return condition();
        }

        public void Dispose()
        {
            Server?.ShutdownComponents();
            Client.ShutdownComponents();
            MsgLog.Initialize(null);
        }

        private static ComponentManager Launch(string components, string nodes)
        {
            var manager = new ComponentManager();
            manager.InstallationRootCatalog = System.IO.Path.GetTempPath();
            manager.GlobalParameterStorage = (IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString("<ApplicationConfiguration/>");
            manager.ConfigurationParameterStorage = (IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString(
                "<ApplicationConfiguration><Components>" + Core + components + "</Components>" + nodes + "</ApplicationConfiguration>");
            Assert.True(manager.LaunchComponents(ApplicationProperties.ApplicationBinPath));
            return manager;
        }
    }

    /// <summary>
    /// A call on each area's proxy goes through its service to the core's manager on the server
    /// and returns the manager's answer.
    /// </summary>
    public class WcfCoreCallsTests : IClassFixture<WcfCoreSystem>
    {
        private readonly WcfCoreSystem _system;

        /// <summary>The replay file list that operation control last told of.</summary>
        private sealed class ReplaySubscriber : IOperationControlInfoSubscriber
        {
            public string ReplayFileList;

            public void ReplayFileListChanged(string replayFileList) { ReplayFileList = replayFileList; }
            public void OperationModeChanged(TopsideOperationMode mode) { }
            public void PlayStateChanged(TopsidePlayState playState) { }
            public void PingModeChanged(TopsidePingMode pingMode) { }
            public void PingIntervalChanged(int interval) { }
            public void ReplayLoopFilesChanged(bool looping) { }
            public void SyncModeChanged(TopsideSyncMode syncMode) { }
            public void SyncPortChanged(string syncPort) { }
            public void SyncDelayChanged(int syncDelay) { }
            public void NotifyOperationModeForcedToInactive(ReasonToForceInactiveMode reason, string additionalInfo) { }
        }

        public WcfCoreCallsTests(WcfCoreSystem system)
        {
            _system = system;
        }

        [Fact]
        public void APositionObjectAddedAndMovedThroughTheProxyIsTheManagersObject()
        {
            var positions = _system.Proxy<IPositionObjectsManager>();
            positions.AddPositionObject(new PositionObject(PositionObjectType.Marker, 0.1, 0.2, 30));
            IPositionObject added = Assert.Single(positions.GetPositionObjects());
            Assert.Equal(0.2, added.LongitudeRad);

            Assert.True(positions.MovePositionObject(added.UniqueIdentifier.Value, 0.3, 0.4, 40));
            var manager = (IPositionObjectsManager)_system.Server.GetService(typeof(IPositionObjectsManager));
            Assert.Equal(0.4, Assert.Single(manager.GetPositionObjects()).LongitudeRad);
        }

        [Fact]
        public void TheReplayFileListWrittenThroughTheOperatorsProxyIsTheServersAndItsSubscriberIsTold()
        {
            Assert.NotNull(_system.Proxy<IOperationControl>());
            // Located as the replay dialog's AcquireServices locates it.
            var operation = ServiceLocator.LocateService<IOperationControl>(_system.Client);
            var subscriber = new ReplaySubscriber();
            operation.SubscribeOperationControlInfo(subscriber);

            operation.ReplayFileList = "/data/a.raw;/data/b.raw";
            Assert.True(WcfCoreSystem.Eventually(() => subscriber.ReplayFileList == "/data/a.raw;/data/b.raw"));
            Assert.Equal("/data/a.raw;/data/b.raw", ((IOperationControl)_system.Server.GetService(typeof(IOperationControl))).ReplayFileList);
            Assert.Equal("/data/a.raw;/data/b.raw", operation.ReplayFileList);
            operation.UnsubscribeOperationControlInfo(subscriber);
        }

        [Fact]
        public void ASensorSetThroughTheProxyIsListedBySensorControl()
        {
            var sensors = _system.Proxy<ISensorControl2>();
            sensors.SetSensor(new SensorInfo { SensorName = "Gyro", PortName = "Lan 1" });
            Assert.Equal("Lan 1", Assert.Single(sensors.EnumSensors().Sensors).PortName);
        }

        [Fact]
        public void AServerStateSavedThroughTheProxyIsTheServersActiveState()
        {
            var states = _system.Proxy<IServerStateManagerProxy>();
            Assert.True(states.SaveCurrentServerStateAs("Survey"));
            Assert.Equal("Survey", states.GetServertState());
        }

        [Fact]
        public void APingAddedThroughAdministrationIsConfiguredAndUsed()
        {
            var administration = _system.Proxy<IPingAdministration>();
            var configuration = _system.Proxy<IPingConfiguration>();
            var usage = _system.Proxy<IPingUsage>();
            var manager = (IPingUsage)_system.Server.GetService(typeof(IPingUsage));
            // AddPing and the usage setters are queued on the server's thread pool; polling through the
            // proxies would keep Mono's pool busy and hold them back, so the manager is watched.
            administration.AddPing("Fan 1", "CW");
            Assert.True(WcfCoreSystem.Eventually(() => ((IPingAdministration)manager).DatasetNames.Length == 1));
            string ping = Assert.Single(administration.DatasetNames);
            administration.SelectedPingName = ping;

            PingTxConfigurations pings = configuration.GetPingTxConfigurations();
            Assert.Equal(ping, pings.SelectedPing);
            Assert.Equal("Fan 1", Assert.Single(pings.PingTxConfiguration).ParentArray);
            usage.DataSet4Tracking = new[] { ping };
            Assert.True(WcfCoreSystem.Eventually(() => manager.DataSet4Tracking != null));
            Assert.Equal(ping, Assert.Single(usage.DataSet4Tracking));
        }

        /// <summary>
        /// The receiver configuration page (015 ReceiverConfigViewModel.OnAcquireServices) takes IPingConfiguration
        /// from its service provider, the operator's integrator, and reads the receive configuration's transceivers
        /// and edit flag. The page itself cannot run under Mono: it first sets its array name through a
        /// WpfStringParameter, which asks for the WPF application (PresentationFramework). This is its call.
        /// </summary>
        [Fact]
        public void TheReceiverPageGetsTheServersReceiveConfigurationOfNoTransceivers()
        {
            _system.Proxy<IPingConfiguration>();
            var configuration = (IPingConfiguration)((IServiceProvider)_system.Client).GetService(typeof(IPingConfiguration));

            TransceiverBasedRxConfigurations rx = configuration.GetTransceiverBasedRxConfiguration();

            Assert.Empty(rx.TransceiverBasedRxConfiguration);
            Assert.False(rx.EnableParametersInDialog);
        }
    }

    /// <summary>
    /// The proxy host follows the server: it drops the proxies when the server says Bye and opens
    /// new ones when the server comes back.
    /// </summary>
    public class WcfReconnectTests
    {
        [Fact]
        public void AServerThatSaysByeIsDroppedAndProxiedAgainWhenItComesBack()
        {
            using (var system = new WcfCoreSystem())
            {
                var first = system.Proxy<IServerStateManagerProxy>();
                var proxies = (ISonarTopsideProcessorProxiesManager)system.Client.GetService(typeof(ISonarTopsideProcessorProxiesManager));
                var disconnected = new ManualResetEvent(false);
                proxies.SingleProxyDisconnected += (sender, e) => disconnected.Set();
                // Every proxy open: their number stays the same for three seconds.
                int count = -1;
                while (((IComponentGroupManager)proxies).Components.Count != count)
                {
                    count = ((IComponentGroupManager)proxies).Components.Count;
                    Thread.Sleep(3000);
                }

                system.StopServer();
                Assert.True(disconnected.WaitOne(10000));
                // The proxies' shutdown, waiting on the gone server, must not hold up the Hello.
                system.StartServer();
                var second = system.Proxy<IServerStateManagerProxy>(10);
                Assert.NotSame(first, second);
                Assert.True(second.SaveCurrentServerStateAs("Survey"));
            }
        }
    }
}
