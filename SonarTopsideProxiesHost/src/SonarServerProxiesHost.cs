using System;
using System.Linq;
using Lornevia.CommonAndInterfaces.InteropInterfaces.RemoteCommandManagement;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.WcfUtilities;
using Lornevia.WcfUtilities.Client;
using Lornevia.WcfUtilities.Discovery;

namespace SonarTopsideProxiesHost
{
    /// <summary>
    /// A proxy management node hosting client-side proxies to sonar server services - e.g. StateControlServer.
    /// The proxies are not React clients.
    /// Implements IComponentGroupManager so that that a ComponentGroupManager can connect to it.
    /// </summary>
    public class SonarServerProxiesHost : ProxyHostBase, ISonarTopsideProcessorProxiesManager
    {
        private readonly ProxyManager _proxyManager;
        private IDataSourceManager _dummyDataSourceManager;
        private DiscoveryController _discoveryController;
        private readonly StringParameter _topsideServerBaseAddress = new StringParameter();
        private readonly StringParameter _discoveryScope = new StringParameter();
        private readonly System.Collections.Generic.List<string> _proxyDlls = new System.Collections.Generic.List<string>();

        public SonarServerProxiesHost()
        {
            _proxyManager = new ProxyManager();
            Add(_topsideServerBaseAddress.Initialize("TopsideBaseAddress",
                "Base address of sonar topside server, i.e localhost:8733, 203.0.113.21:12345", "localhost:8733"));
            Add(_discoveryScope.Initialize("DiscoveryScope",
                "Scope of the discoverable sonar services, the server's DiscoveryScope; empty means the machine name", ""));
        }

        public event EventHandler<EventArgs> SingleProxyDisconnected
        {
            add
            {
                _proxyManager.SingleProxyDisconnected += value;
            }
            remove
            {
                _proxyManager.SingleProxyDisconnected -= value;
            }
        }

        public string BaseAddress
        {
            get { return _topsideServerBaseAddress.Value; }
            set { _topsideServerBaseAddress.Value = value; }
        }

        protected override bool OnLoadConfiguration()
        {
            _topsideServerBaseAddress.Value = ConfigStg.GetValue(_topsideServerBaseAddress.Name, _topsideServerBaseAddress.Value);
            _discoveryScope.Value = ConfigStg.GetValue(_discoveryScope.Name, _discoveryScope.Value);
            _proxyDlls.Add("SonarTopsideProxies.dll");
            return base.OnLoadConfiguration();
        }

        /// <summary>
        /// Returns the first proxy whose type implements an interface with the requested GUID, or
        /// null when no proxy matches or none are open yet.
        /// </summary>
        protected override object DoQueryServiceByIid(Guid riid)
        {
            // Just return the first one for now, we don't have a scenario with more than one
            foreach (var proxy in _proxyManager.Proxies)
                if (proxy.GetType().GetInterfaces().Any(interf => interf.GUID == riid))
                    return proxy;
            return null;
        }

        protected override object DoGetServiceByType(Type serviceType)
        {
            var service = _proxyManager.GetService(serviceType);
            // The dummy is handed out only when the proxy manager has no IDataSourceManager, so a
            // real proxy always takes precedence.
            if (service == null && serviceType == typeof(IDataSourceManager))
            {
                // Created lazily and reused, so every caller asking for IDataSourceManager gets
                // the same instance.
                if (_dummyDataSourceManager == null)
                    _dummyDataSourceManager = new DummyDataSourceManager();
                service = _dummyDataSourceManager;
            }

            return service;
        }

        protected override System.Collections.Generic.List<object> DoGetComponents()
        {
            // A copy is returned, so callers cannot change the proxy manager's own collection.
            return new System.Collections.Generic.List<object>(_proxyManager.Proxies);
        }

        protected override void DoCloseProxies()
        {
            // Discovery stops first, so an online announcement cannot open proxies after the stop.
            _discoveryController?.Dispose();
            _proxyManager.CloseProxies();
        }

        protected override void DoOpenProxies()
        {
            // Proxies are not opened here directly; they are opened when discovery announces the
            // server is online.
            InitializeSonarServerProxyDiscovery(GetDiscoveryScope());
        }

        /// <summary>
        /// Start off the discovery process. When the service is discovered the callback ServiceOnlineAnnouncementReceived 
        /// will be called to take actions.
        /// </summary>
        private void InitializeSonarServerProxyDiscovery(Uri scope = null)
        {
            // A fresh controller is created on each call, and the online and offline handlers are
            // attached before Discover starts so no announcement is missed.
            _discoveryController = new DiscoveryController();
            _discoveryController.ServiceOnline += ServiceOnlineAnnouncementReceived;
            _discoveryController.ServiceOffline += ServiceOfflineAnnouncementReceived;
            _discoveryController.Discover<Lornevia.TopsideApiContracts.ApplicationManagement.IOperationControlService>(scope);
        }

        private Uri GetDiscoveryScope()
        {
            if (string.IsNullOrEmpty(_discoveryScope))
                _discoveryScope.Value = Environment.MachineName;
            return new Uri($"net.tcp://{_discoveryScope.Value}");
        }

        private void ServiceOfflineAnnouncementReceived(System.ServiceModel.EndpointAddress obj)
        {
            _proxyManager.CloseProxies(true);
        }

        /// <summary>
        /// Proxies are opened from the configured base address, not from the announced endpoint, so
        /// the base address must match the discovered server. They are opened on a pool thread, as
        /// the proxies of a gone server are shut down, so that the discovery thread can take the
        /// server's Bye while they open.
        /// </summary>
        private void ServiceOnlineAnnouncementReceived(System.ServiceModel.EndpointAddress obj)
        {
            System.Threading.ThreadPool.QueueUserWorkItem(state =>
            {
                _proxyManager.OpenProxies(_topsideServerBaseAddress, _proxyDlls);
                // Completes an async startup that is waiting; later online announcements find the
                // callback cleared and notify nothing.
                NotifyProxiesStarted();
                foreach (var proxy in _proxyManager.Proxies)
                    LogDebug("Created:" + proxy);
            });
        }
    }
}
