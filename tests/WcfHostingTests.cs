/*
 * Launches the WCF services host in-process beside core components through ComponentManager, then
 * talks to it as a plain client over unsecured net.tcp. A service's address is found by asking the
 * host's ServiceDirectory endpoint, retrying until the host has finished opening. The discovery
 * tests use DiscoveryController with a scope unique to each test-class instance, so they see only
 * this host's online and offline announcements for the operation control contract.
 * OperationControlStandIn is launched as a backend so a duplex subscription can be traced end to
 * end. The trace runs from the client's callback, through the service, to the backend's subscriber
 * list, and out again when the session ends.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.ComponentManagement.ComponentManager;
using Lornevia.TopsideApiContracts.ApplicationManagement;
using Lornevia.TopsideApiContracts.OptionsManagement;
using Lornevia.WcfUtilities.Contracts;
using Lornevia.WcfUtilities.Discovery;
using Lornevia.SonarCoreStandIns;
using Xunit;

namespace Lornevia.Tests
{
    /// <summary>
    /// The operation control of the server, as the services locate it through the integrator:
    /// keeps its subscribers.
    /// </summary>
    public class OperationControlStandIn : ParameterProviderComponent, IOperationControl
    {
        /// <summary>
        /// Subscribe and Unsubscribe lock on the list itself. The test takes the same lock when it
        /// takes the single subscriber, because subscription calls arrive from the service side
        /// while the test reads.
        /// </summary>
        public readonly List<IOperationControlInfoSubscriber> Subscribers = new List<IOperationControlInfoSubscriber>();

        /// <summary>
        /// Plain auto-properties: setting one tells no subscriber, so the test raises callbacks by
        /// calling the registered subscriber directly.
        /// </summary>
        public TopsideOperationMode OperationMode { get; set; }
        public TopsidePlayState PlayState { get; set; }
        public TopsidePingMode PingMode { get; set; }
        public int PingInterval { get; set; }
        public string ReplayFileList { get; set; }
        public string ReplayFilesRootFolder { get; set; }
        public bool ReplayLoopFiles { get; set; }
        public TopsideSyncMode SyncMode { get; set; }
        public string SyncPort { get; set; }
        public int SyncDelay { get; set; }

        /// <summary>
        /// No duplicate check: subscribing the same object twice adds two entries, and the test
        /// then expects exactly one.
        /// </summary>
        public void SubscribeOperationControlInfo(IOperationControlInfoSubscriber subscriber)
        {
            lock (Subscribers)
            {
                Subscribers.Add(subscriber);
            }
        }

        public void UnsubscribeOperationControlInfo(IOperationControlInfoSubscriber subscriber)
        {
            lock (Subscribers)
            {
                // List.Remove takes out the first match only and does nothing if the subscriber is
                // absent.
                Subscribers.Remove(subscriber);
            }
        }
    }

    /// <summary>
    /// The WCF services host 061 (WcfServiceManager), launched by ComponentManager from a server
    /// configuration beside the core's stand-ins: it opens the services of SonarTopsideServices.dll
    /// at its base address, announces OperationControlServices and closes them on stop.
    /// </summary>
    public class WcfHostingTests
    {
        /// <summary>
        /// A discovery scope of this test alone: other runs on this machine announce too.
        /// </summary>
        private readonly string _scope = "WcfHostingTests-" + Guid.NewGuid().ToString("N");

        /// <summary>
        /// The logger, parameter server and options manager start at 0, 1 and 2. Backends use 10
        /// and the host 50, so the host comes up after everything its services locate.
        /// </summary>
        private const string Core =
            "<StatusMessageLogger Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.StatusMessageLogger\" StartOrder=\"0\"/>" +
            "<ParameterServer Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.ParameterServer\" StartOrder=\"1\"/>" +
            "<OptionsManager Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.OptionsManager\" StartOrder=\"2\"/>";

        private const string HostEntry =
            "<WcfServiceManager Type=\"WcfServicesHost.dll;Lornevia.WcfServicesHost.WcfServiceManager\" StartOrder=\"50\"/>";

        /// <summary>
        /// Runs once for the class, before any host is launched. Pool threads matter because the
        /// services open on a pool thread after AcquireServices.
        /// </summary>
        static WcfHostingTests()
        {
            Lornevia.WcfUtilities.WcfUtilitiesModule.RaisePoolThreads();
            ParameterAttributeKeys.Supply();
        }

        /// <summary>
        /// The client side of the options management service's callback.
        /// </summary>
        private sealed class OptionProviderCallback : IOptionProviderServiceCallback
        {
            /// <summary>
            /// Required by the duplex contract. The test never needs the server to ask for an
            /// option check.
            /// </summary>
            public void VerifyOptionState()
            {
            }
        }

        /// <summary>
        /// The client side of the operation control service's callback: the operation modes it
        /// is told of.
        /// </summary>
        private sealed class OperationControlCallback : IOperationControlServiceCallback
        {
            /// <summary>
            /// Modes keeps each reported mode in arrival order and is locked because WCF delivers
            /// callbacks on its own threads. ModeChanged is never reset, so it only signals that at
            /// least one arrived.
            /// </summary>
            public readonly List<TopsideOperationMode> Modes = new List<TopsideOperationMode>();
            public readonly ManualResetEvent ModeChanged = new ManualResetEvent(false);

            public void OperationModeChanged(TopsideOperationMode mode)
            {
                lock (Modes)
                {
                    Modes.Add(mode);
                }
                // Set after the add and outside the lock, so a waiter woken by it already finds
                // the mode in Modes.
                ModeChanged.Set();
            }

            public void PlayStateChanged(TopsidePlayState playState) { }
            public void PingModeChanged(TopsidePingMode pingMode) { }
            public void PingIntervalChanged(int interval) { }
            public void ReplayFileListChanged(string replayFileList) { }
            public void ReplayLoopFilesChanged(bool looping) { }
            public void SyncModeChanged(TopsideSyncMode syncMode) { }
            public void SyncPortChanged(string syncPort) { }
            public void SyncDelayChanged(int syncDelay) { }
            public void NotifyOperationModeForcedToInactive(ReasonToForceInactiveMode reason, string additionalInfo) { }
        }

        /// <summary>
        /// Binding loopback port 0 makes the system choose an unused port. Its number is read
        /// before Stop, and the host binds it later.
        /// </summary>
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static NetTcpBinding Binding()
        {
            // Every channel in these tests, for the directory and for both duplex services, uses
            // this same unsecured net.tcp binding.
            return new NetTcpBinding(SecurityMode.None);
        }

        /// <summary>
        /// Asks the service directory at the base address for the address of a contract.
        /// </summary>
        private static string ServiceAddress(string baseAddress, Type contract)
        {
            var factory = new ChannelFactory<IServiceDirectory>(Binding(), "net.tcp://" + baseAddress + "/ServiceDirectory");
            try
            {
                return factory.CreateChannel().GetServiceAddress(contract.FullName);
            }
            finally
            {
                // Abort, unlike Close, does not throw on a faulted or unreachable channel, so the
                // lookup's own exception is the one that reaches the caller.
                factory.Abort();
            }
        }

        /// <summary>
        /// The services open on a pool thread after AcquireServices: waits until the directory,
        /// opened after them, answers.
        /// </summary>
        private static string WaitForServiceAddress(string baseAddress, Type contract)
        {
            // Retries every 200 ms while the deadline is ahead. Once 30 s have passed, the
            // exception filter is false and the last failure propagates to the test.
            DateTime end = DateTime.Now.AddSeconds(30);
            while (true)
            {
                try
                {
                    return ServiceAddress(baseAddress, contract);
                }
                catch (Exception) when (DateTime.Now < end)
                {
                    Thread.Sleep(200);
                }
            }
        }

        private void WithServer(string baseAddress, Action<ComponentManager> test)
        {
            // The same launch with no backend components between the core and the host.
            WithServer(baseAddress, "", test);
        }

        private void WithServer(string baseAddress, string backends, Action<ComponentManager> test)
        {
            MsgLog.Initialize(null);
            var manager = new ComponentManager();
            manager.InstallationRootCatalog = System.IO.Path.GetTempPath();
            manager.GlobalParameterStorage = (IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString("<ApplicationConfiguration/>");
            // ProductName "Sonar" is what the options service must report. The WcfServiceManager
            // node carries the base address and this test's scope, which the discovery tests match
            // on the client side.
            manager.ConfigurationParameterStorage = (IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString(
                "<ApplicationConfiguration><Components>" + Core + backends + HostEntry + "</Components>" +
                "<OptionsManager ProductName=\"Sonar\" ProductGroupId=\"\" MarketSegment=\"\"/>" +
                "<WcfServiceManager ServicesBaseAddress=\"" + baseAddress + "\" DiscoveryScope=\"" + _scope + "\"/>" +
                "</ApplicationConfiguration>");
            try
            {
                // A false launch fails before the body runs, and the finally block still shuts
                // down.
                Assert.True(manager.LaunchComponents(ApplicationProperties.ApplicationBinPath));
                test(manager);
            }
            finally
            {
                // Shutting down stops the host, which the first test relies on for the services to
                // close and the offline announcement to go out.
                manager.ShutdownComponents();
                MsgLog.Initialize(null);
            }
        }

        [Fact]
        public void TheServicesOpenAtTheConfiguredBaseAddressAnswerAPlainClientAndCloseOnStop()
        {
            string baseAddress = "127.0.0.1:" + FreePort();
            var online = new List<string>();
            var offline = new List<string>();
            // Discovery starts before the server launches, so the host's online announcement is
            // caught as it happens. The handlers lock because announcements are raised off the
            // test thread.
            var discovery = new DiscoveryController();
            discovery.ServiceOnline += address => { lock (online) { online.Add(address.Uri.ToString()); } };
            discovery.ServiceOffline += address => { lock (offline) { offline.Add(address.Uri.ToString()); } };
            discovery.Discover<IOperationControlService>(new Uri("net.tcp://" + _scope));
            try
            {
                WithServer(baseAddress, manager =>
                {
                    // The options contract has a callback, so even a single property read needs a
                    // duplex factory with an InstanceContext.
                    string address = WaitForServiceAddress(baseAddress, typeof(IOptionsManagementService));
                    var factory = new DuplexChannelFactory<IOptionsManagementService>(
                        new InstanceContext(new OptionProviderCallback()), Binding(), address);
                    IOptionsManagementService options = factory.CreateChannel();
                    // The call reaches the stand-in options manager through the integrator: its
                    // configured product name, and every option off.
                    Assert.Equal("Sonar", options.ProductName);
                    // Unknown options report false here, as every option is off.
                    Assert.False(options.RequestOptionState("Biomass"));
                    // Mono's duplex net.tcp channels never finish closing.
                    factory.Abort();
                });

                // Stopped: the directory at the base address no longer answers.
                Assert.ThrowsAny<Exception>(() => ServiceAddress(baseAddress, typeof(IOptionsManagementService)));
                // The pause after shutdown gives the offline announcement time to arrive. Each
                // list must then hold exactly one address, the base address plus the operation
                // control contract's full name, so no other contract is announced and nothing
                // twice.
                Thread.Sleep(500);
                string announced = "net.tcp://" + baseAddress + "/" + typeof(IOperationControlService).FullName;
                lock (online)
                {
                    Assert.Equal(new[] { announced }, online);
                }
                lock (offline)
                {
                    Assert.Equal(new[] { announced }, offline);
                }
            }
            finally
            {
                // Stops discovery even when an assert above failed.
                discovery.Dispose();
            }
        }

        [Fact]
        public void AClientThatStartsLaterFindsTheOperationControlServicesByProbing()
        {
            string baseAddress = "127.0.0.1:" + FreePort();
            WithServer(baseAddress, manager =>
            {
                // Waiting for the directory first means the services are already open before this
                // client starts looking, so it can only find them by probing, not by an
                // announcement.
                WaitForServiceAddress(baseAddress, typeof(IOperationControlService));
                var found = new ManualResetEvent(false);
                string foundAddress = null;
                using (var discovery = new DiscoveryController())
                {
                    // foundAddress is written before the event is set, so it is filled in once
                    // WaitOne returns true.
                    discovery.ServiceOnline += address => { foundAddress = address.Uri.ToString(); found.Set(); };
                    discovery.Discover<IOperationControlService>(new Uri("net.tcp://" + _scope));
                    Assert.True(found.WaitOne(5000));
                }
                Assert.Equal("net.tcp://" + baseAddress + "/" + typeof(IOperationControlService).FullName, foundAddress);
            });
        }

        [Fact]
        public void DiscoveryWithinAScopeThatNoServerServesFindsNothing()
        {
            string baseAddress = "127.0.0.1:" + FreePort();
            WithServer(baseAddress, manager =>
            {
                WaitForServiceAddress(baseAddress, typeof(IOperationControlService));
                var found = new ManualResetEvent(false);
                using (var discovery = new DiscoveryController())
                {
                    discovery.ServiceOnline += address => found.Set();
                    // The host serves only _scope, so a scope with "-other" appended must raise no
                    // online event within 2 s.
                    discovery.Discover<IOperationControlService>(new Uri("net.tcp://" + _scope + "-other"));
                    Assert.False(found.WaitOne(2000));
                }
            });
        }

        [Fact]
        public void AClientsSubscriptionGetsTheBackendsCallbacksUntilItsSessionEnds()
        {
            string baseAddress = "127.0.0.1:" + FreePort();
            // The backend starts at 10, before the host at 50, so the operation control service
            // can locate it.
            const string backend = "<OperationControl Type=\"Lornevia.Tests.dll;Lornevia.Tests.OperationControlStandIn\" StartOrder=\"10\"/>";
            WithServer(baseAddress, backend, manager =>
            {
                // Fetched through the interface and cast to the concrete type, so this is the same
                // instance the service subscribes to.
                var operationControl = (OperationControlStandIn)manager.GetService(typeof(IOperationControl));
                string address = WaitForServiceAddress(baseAddress, typeof(IOperationControlService));
                var callback = new OperationControlCallback();
                var factory = new DuplexChannelFactory<IOperationControlService>(new InstanceContext(callback), Binding(), address);
                IOperationControlService service = factory.CreateChannel();
                // The service registers a subscriber of its own with the backend. The test reads
                // the list right after this call returns, so the registration is complete by then.
                service.SubscribeOperationControlInfo();
                IOperationControlInfoSubscriber subscriber;
                lock (operationControl.Subscribers)
                {
                    subscriber = Assert.Single(operationControl.Subscribers);
                }

                // Calling the registered subscriber plays the backend's part. The call must reach
                // the client's callback within 5 s as a single Replay.
                subscriber.OperationModeChanged(TopsideOperationMode.Replay);
                Assert.True(callback.ModeChanged.WaitOne(5000));
                lock (callback.Modes)
                {
                    Assert.Equal(TopsideOperationMode.Replay, Assert.Single(callback.Modes));
                }

                // The session ends: the service's closing unsubscribes it from the backend.
                factory.Abort();
                // Polls every 100 ms for up to 10 s; the final assert then decides whether the
                // service unsubscribed.
                DateTime end = DateTime.Now.AddSeconds(10);
                while (operationControl.Subscribers.Count > 0 && DateTime.Now < end)
                {
                    Thread.Sleep(100);
                }
                Assert.Empty(operationControl.Subscribers);
            });
        }
    }
}
