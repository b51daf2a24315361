using System;
using System.Threading;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.ComponentManagement.ComponentManager;
using Lornevia.TopsideApiInterfaces.OwnShip;
using IServiceProxy = Lornevia.WcfUtilities.Intranet.IServiceProxy;
using Lornevia.SonarCoreStandIns;
using Xunit;

namespace Lornevia.Tests
{
    /// <summary>
    /// The server's time server, as the time server service locates it through the integrator: a
    /// fixed time.
    /// </summary>
    public class TimeServerStandIn : ParameterProviderComponent, ITimeServer
    {
        public const long FileTime = 131000000000000000;

        public long GetFileTimeAsLong()
        {
            return FileTime;
        }
    }

    /// <summary>
    /// The proxy host 047 (SonarServerProxiesHost) on a client, launched by ComponentManager from a
    /// client configuration, with the server's WCF services host 061 in the same process: it
    /// discovers the server's operation control services, opens the proxies of
    /// SonarTopsideProxies.dll at its TopsideBaseAddress and serves them through the integrator.
    /// </summary>
    public class WcfProxiesTests
    {
        /// <summary>
        /// A discovery scope of this test alone: other runs on this machine announce too.
        /// </summary>
        private readonly string _scope = "WcfProxiesTests-" + Guid.NewGuid().ToString("N");

        private readonly string _baseAddress = "127.0.0.1:" + FreePort();

        private const string Core =
            "<StatusMessageLogger Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.StatusMessageLogger\" StartOrder=\"0\"/>" +
            "<ParameterServer Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.ParameterServer\" StartOrder=\"1\"/>";

        private const string TimeServerEntry =
            "<TimeServer Type=\"Lornevia.Tests.dll;Lornevia.Tests.TimeServerStandIn\" StartOrder=\"10\"/>";

        static WcfProxiesTests()
        {
            Lornevia.WcfUtilities.WcfUtilitiesModule.RaisePoolThreads();
            ParameterAttributeKeys.Supply();
        }

        private static int FreePort()
        {
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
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

        /// <summary>
        /// The server: the stand-in options manager, the given backends and the WCF services host.
        /// </summary>
        private ComponentManager LaunchServer(string backends, string backendNodes)
        {
            return Launch(
                "<OptionsManager Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.OptionsManager\" StartOrder=\"2\"/>" + backends +
                "<WcfServiceManager Type=\"WcfServicesHost.dll;Lornevia.WcfServicesHost.WcfServiceManager\" StartOrder=\"50\"/>",
                "<OptionsManager ProductName=\"Sonar\" ProductGroupId=\"\" MarketSegment=\"\"/>" + backendNodes +
                "<WcfServiceManager ServicesBaseAddress=\"" + _baseAddress + "\" DiscoveryScope=\"" + _scope + "\"/>");
        }

        /// <summary>
        /// The client: the proxy host, pointed at the server's base address and scope. It is
        /// launched before the server, since both share the WCF library's module settings in this
        /// process and the services must locate their backends through the server's integrator.
        /// </summary>
        private ComponentManager LaunchClient()
        {
            return Launch(
                "<SonarServerProxiesHost Type=\"SonarTopsideProxiesHost.dll;SonarTopsideProxiesHost.SonarServerProxiesHost\" StartOrder=\"50\"/>",
                "<SonarServerProxiesHost TopsideBaseAddress=\"" + _baseAddress + "\" DiscoveryScope=\"" + _scope + "\"/>");
        }

        /// <summary>
        /// The client's service of type T once its proxy is open, or null after the timeout.
        /// </summary>
        private static T WaitForProxy<T>(ComponentManager client, int timeoutMs = 60000) where T : class
        {
            DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
            while (true)
            {
                var service = client.GetService(typeof(T)) as T;
                if (service != null || DateTime.Now > end)
                {
                    return service;
                }
                Thread.Sleep(100);
            }
        }

        private static void Shutdown(params ComponentManager[] managers)
        {
            foreach (ComponentManager manager in managers)
            {
                if (manager != null)
                {
                    manager.ShutdownComponents();
                }
            }
            MsgLog.Initialize(null);
        }

        /// <summary>
        /// Waits until the client's proxy host has opened every proxy it can: their number stays
        /// the same for five seconds.
        /// </summary>
        private static void WaitForProxiesOpened(ComponentManager client)
        {
            var host = (IComponentGroupManager)client.GetService(typeof(ISonarTopsideProcessorProxiesManager));
            int count = -1;
            int stable = 0;
            DateTime end = DateTime.Now.AddSeconds(90);
            while (DateTime.Now < end && stable < 5)
            {
                Thread.Sleep(1000);
                int now = host.Components.Count;
                stable = now > 0 && now == count ? stable + 1 : 0;
                count = now;
            }
        }

        /// <summary>
        /// Waits until the client no longer serves a proxy of type T.
        /// </summary>
        private static object WaitForNoProxy<T>(ComponentManager client)
        {
            DateTime end = DateTime.Now.AddSeconds(60);
            while (client.GetService(typeof(T)) != null && DateTime.Now < end)
            {
                Thread.Sleep(100);
            }
            return client.GetService(typeof(T));
        }

        [Fact]
        public void TheProxyHostOpensTheDiscoveredServersProxiesAndDropsThemWhenTheServerGoesAway()
        {
            MsgLog.Initialize(null);
            ComponentManager client = null;
            ComponentManager server = null;
            try
            {
                client = LaunchClient();
                server = LaunchServer("", "");

                var timeServer = WaitForProxy<ITimeServer>(client);
                Assert.IsAssignableFrom<IServiceProxy>(timeServer);
                // The server has no time server of its own: its service answers with the local time.
                long now = DateTime.Now.ToFileTime();
                Assert.InRange(timeServer.GetFileTimeAsLong(), now - TimeSpan.TicksPerMinute, now + TimeSpan.TicksPerMinute);
                WaitForProxiesOpened(client);

                // The server stops: its Bye makes the client close and drop the proxies.
                server.ShutdownComponents();
                server = null;
                Assert.Null(WaitForNoProxy<ITimeServer>(client));
            }
            finally
            {
                Shutdown(server, client);
            }
        }

        [Fact]
        public void ACallOnEachAreasProxyReachesItsManagerOnTheServerAndReturnsItsAnswer()
        {
            MsgLog.Initialize(null);
            ComponentManager client = null;
            ComponentManager server = null;
            try
            {
                client = LaunchClient();
                server = LaunchServer(TimeServerEntry, "");

                // Time server: the server's time server answers.
                var timeServer = WaitForProxy<ITimeServer>(client);
                Assert.Equal(TimeServerStandIn.FileTime, timeServer.GetFileTimeAsLong());

                // Options: the stand-in options manager's answers; licence calls are refused.
                var options = WaitForProxy<IOptionsManager2>(client);
                Assert.Equal("Sonar", options.ProductName);
                Assert.False(options.RequestOptionState("Biomass"));
                Assert.Throws<NotImplementedException>(() => options.AddLicenseString("0000-0000"));
                Assert.False(((IServiceProxy)options).ServiceIsFaulted);
            }
            finally
            {
                Shutdown(server, client);
            }
        }

        [Fact]
        public void AServiceWhoseBackendIsAbsentFailsTheCallAndTheProxyReportsItsDisconnection()
        {
            MsgLog.Initialize(null);
            ComponentManager client = null;
            ComponentManager server = null;
            try
            {
                client = LaunchClient();
                // No own-ship manager on the server: the environment service has no backend.
                server = LaunchServer("", "");
                var environment = WaitForProxy<IEnvironmentControl>(client);
                var proxies = (ISonarTopsideProcessorProxiesManager)client.GetService(typeof(ISonarTopsideProcessorProxiesManager));
                object disconnected = null;
                proxies.SingleProxyDisconnected += (sender, e) => disconnected = sender;

                Assert.Equal(string.Empty, environment.AvailableSoundVelocityDataSources);
                Assert.True(((IServiceProxy)environment).ServiceIsFaulted);
                Assert.Same(environment, disconnected);
            }
            finally
            {
                Shutdown(server, client);
            }
        }

        [Fact]
        public void WithNoServerTheClientOpensNoProxies()
        {
            MsgLog.Initialize(null);
            ComponentManager client = null;
            try
            {
                client = LaunchClient();
                Assert.Null(WaitForProxy<ITimeServer>(client, 3000));
                Assert.NotNull(client.GetService(typeof(ISonarTopsideProcessorProxiesManager)));
            }
            finally
            {
                Shutdown(client);
            }
        }
    }
}
