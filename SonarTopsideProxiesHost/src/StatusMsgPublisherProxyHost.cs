/*
 * Keeps a client connection to a message log publisher service that is found at runtime by
 * discovery, not by a fixed address. Opening the proxies starts discovery scoped to a net.tcp URI
 * built from the configured scope or the machine name. When the service comes online, a new
 * publisher proxy is connected to the announced host, and configuration decides whether the
 * message feed and the statistics subscription are attached to it. Offline announcements,
 * disconnects and closing all shut the proxy down and clear it. Feed events and cached messages go
 * through one MessageFeed, which is created in the constructor and outlives each proxy.
 */
using MsgLog.Consumer.Interfaces;
using MsgLogApi.Client.Proxies;
using Lornevia.WcfUtilities.Discovery;
using System;
using System.Collections.Generic;
using Utility.Configuration;

namespace SonarTopsideProxiesHost
{
    public class StatusMsgPublisherProxyHost : ProxyHostBase, IMessageFeed, IMessageFeedControl, IDisposable, MsgLog.Interfaces.IMessageStatisticsProvider
    {
        #region Member Variables

        private IMessageLogPublisherProxy _proxy = null;
        private MessageFeed _messageFeed = null;
        private DiscoveryController _discoveryController = null;
        /// <summary>
        /// Default used when configuration has no "StatusMsgLoggerServiceBaseAddress" entry.
        /// </summary>
        private string _baseAddress = "localhost:22121";
        /// <summary>
        /// Empty means GetDiscoveryScope falls back to the machine name.
        /// </summary>
        private string _scope = String.Empty;
        private bool _subscribeMessageFeed = true;
        private bool _subscribeStatistics = false;
        #endregion

        #region Constructor
        public StatusMsgPublisherProxyHost()
            : base()
        {
            // The feed exists before any proxy, so subscribers can attach to its events before
            // discovery finds the service.
            _messageFeed = new MessageFeed();
        }

        #endregion
        #region Overrides

        protected override bool OnLoadConfiguration()
        {
            if (ConfigStg != null)
            {
                _baseAddress = ConfigStg.GetValue<string>("StatusMsgLoggerServiceBaseAddress", _baseAddress);
                _scope = ConfigStg.GetValue<string>("Scope", _scope);
                // Flags are stored as integers: any nonzero value enables them, and the current
                // flag is passed as the default, 1 or 0.
                _subscribeMessageFeed = ConfigStg.GetValue<int>("SubscibeMessageFeed", _subscribeMessageFeed ? 1 : 0) != 0;
                _subscribeStatistics = ConfigStg.GetValue<int>("SubscibeMessageStatistics", _subscribeStatistics ? 1 : 0) != 0;
            }


            // Local settings are read before the base class loads its own configuration.
            return base.OnLoadConfiguration();
        }

        public void Dispose()
        {
            Dispose(true);
            // Nothing is left for a finalizer once managed teardown has run.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Closing first stops discovery and drops subscriptions before the remaining
                // objects are disposed.
                DoCloseProxies();

                (_proxy as IDisposable)?.Dispose();
                _discoveryController?.Dispose();
            }

        }

        protected override void DoOpenProxies()
        {
            InitializeMessagePublisherDiscovery(GetDiscoveryScope());
            NotifyProxiesStarted();
        }

        protected override void DoCloseProxies()
        {
            // Discovery stops first, so an online announcement cannot create a new proxy during
            // teardown.
            TerminateDiscovery();
            if (_subscribeMessageFeed)
            {
                // _proxy may be null here if the service never came online.
                _messageFeed.Terminate(_proxy);
            }
            if (_subscribeStatistics && _proxy != null)
            {
                _proxy.MessageStatistics -= NewMessageStatistics;
                _proxy.StopStatisticsSubscription();
            }
            // Runs last because the steps above still need _proxy.
            TermMessagePublisherProxy();
        }

        protected override object DoQueryServiceByIid(Guid riid)
        {
            return null;
        }

        protected override  object DoGetServiceByType(Type serviceType)
        {
            // Only the publisher proxy type is resolved, and it is null while no service is
            // online.
            if (serviceType == typeof(IMessageLogPublisherProxy))
            {
                return _proxy;
            }
            return null;
        }

        protected override List<object> DoGetComponents()
        {
            // The feed is the only component exposed.
            return new List<object>() { _messageFeed };
        }

        #endregion

        #region IMessageFeed
        /// <summary>
        /// Handlers attach to the long-lived feed, so they stay subscribed across proxy reconnects.
        /// </summary>
        public event Action<List<Message>> NewMessages
        {
            add
            {
                _messageFeed.NewMessages += value;
            }
            remove
            {
                _messageFeed.NewMessages -= value;
            }
        }

        public event Action<List<Guid>> MessagesAcknowledged
        {
            add
            {
                _messageFeed.MessagesAcknowledged += value;
            }
            remove
            {
                _messageFeed.MessagesAcknowledged -= value;
            }
        }
        public event Action<List<Guid>> MessagesDeleted
        {
            add
            {
                _messageFeed.MessagesDeleted += value;
            }
            remove
            {
                _messageFeed.MessagesDeleted -= value;
            }
        }

        public List<Message> CachedMessages => _messageFeed.CachedMessages;

        public void ClearMesssageCache()
        {
            _messageFeed.ClearMesssageCache();
        }

        public void DeleteMessage(List<Guid> messageIds)
        {
            // With no connected service the call is silently dropped; the same holds for
            // AcknowledgeMessage.
            _proxy?.DeleteMessage(messageIds);
        }

        public void AcknowledgeMessage(List<Guid> messageIds)
        {
            _proxy?.AcknowledgeMessage(messageIds);
        }

        #endregion


        private Uri GetDiscoveryScope()
        {
            if (string.IsNullOrEmpty(_scope))
            {
                _scope = Environment.MachineName;
            }
            return new Uri($@"net.tcp://{_scope}");
        }

        #region Discovery
        private void InitializeMessagePublisherDiscovery(Uri scope = null)
        {
            // A new controller is created on each open; DoCloseProxies disposes the previous one
            // and sets it to null.
            _discoveryController = new DiscoveryController();
            _discoveryController.ServiceOnline += ServiceOnlineAnnouncementReceived;
            _discoveryController.ServiceOffline += ServiceOfflineAnnouncementReceived;
            _discoveryController.Discover<Zalrozo.MsgLog.Api.Contracts.IMessageLogPublisherService>(scope);
        }

        private void TerminateDiscovery()
        {
            if (_discoveryController == null)
            {
                return;
            }
            _discoveryController.ServiceOnline -= ServiceOnlineAnnouncementReceived;
            _discoveryController.ServiceOffline -= ServiceOfflineAnnouncementReceived;
            _discoveryController.Dispose();
            _discoveryController = null;
        }

        private void ServiceOnlineAnnouncementReceived(System.ServiceModel.EndpointAddress endpoint)
        {
            _proxy = new MessageLogPublisherProxy();
            string address = endpoint.Uri.Authority;
            var serviceProxy = _proxy as Lornevia.WcfUtilities.Intranet.IServiceProxy;
            serviceProxy.ConnectToServer(address);
            // A server disconnect routes to the same teardown as an offline announcement.
            serviceProxy.DisconnectedFromServer += ProxyDisconnectedFromServer;

            if (_subscribeMessageFeed)
            {
                // The feed is bound to the new proxy for all message types.
                _messageFeed?.Initialize(_proxy, Zalrozo.MsgLog.Api.Common.MessageType.All, true);
            }
            if (_subscribeStatistics)
            {
                // Statistics are relayed through NewMessageStatistics to this host's own
                // MessageStatistics event.
                _proxy.MessageStatistics += NewMessageStatistics;
                _proxy.StartStatisticsSubscription();
            }
        }

        public event Action<MsgLog.Interfaces.StatusMessageStatistics> MessageStatistics;

        private void NewMessageStatistics(MsgLog.Interfaces.StatusMessageStatistics statistics)
        {
            MessageStatistics?.Invoke(statistics);
        }

        private void ServiceOfflineAnnouncementReceived(System.ServiceModel.EndpointAddress endpoint)
        {
            TermMessagePublisherProxy();
        }

        private void ProxyDisconnectedFromServer(Lornevia.WcfUtilities.Intranet.IServiceProxy obj)
        {
            TermMessagePublisherProxy();
        }

        private void TermMessagePublisherProxy()
        {

            // Returns early when there is no proxy or it is not an IServiceProxy, so repeated
            // teardown calls are harmless.
            var serviceProxy = _proxy as Lornevia.WcfUtilities.Intranet.IServiceProxy;
            if (serviceProxy == null)
            {
                return;
            }
            // The handler is detached before Shutdown, and _proxy is cleared afterwards, so feed
            // and acknowledge calls see no connection.
            serviceProxy.DisconnectedFromServer -= ProxyDisconnectedFromServer;
            serviceProxy.Shutdown();
            _proxy = null;
        }
        #endregion
    }
}
