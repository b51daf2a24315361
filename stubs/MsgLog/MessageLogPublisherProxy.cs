// Stand-in for the message-log product's client API (MsgLogApi.Client.Proxies: IMessageLogPublisherProxy,
// MessageLogPublisherProxy, MessageFeed): the viewer's proxy of the publisher service and the feed that
// caches what it publishes.
using System;
using System.Collections.Generic;
using Lornevia.WcfUtilities.Intranet;
using MsgLog.Consumer.Interfaces;
using MsgLog.Interfaces;
using Zalrozo.MsgLog.Api.Common;
using Zalrozo.MsgLog.Api.Contracts;

namespace MsgLogApi.Client.Proxies
{
    /// <summary>
    /// The publisher service as a viewer uses it.
    /// </summary>
    public interface IMessageLogPublisherProxy
    {
        event Action<List<Message>> NewMessages;

        event Action<List<Guid>> MessagesAcknowledged;

        event Action<List<Guid>> MessagesDeleted;

        event Action<StatusMessageStatistics> MessageStatistics;

        void Subscribe(MessageType messageTypes);

        void Unsubscribe();

        void DeleteMessage(List<Guid> messageIds);

        void AcknowledgeMessage(List<Guid> messageIds);

        void StartStatisticsSubscription();

        void StopStatisticsSubscription();
    }

    /// <summary>
    /// The client proxy of the publisher service; its callbacks come out as the events.
    /// </summary>
    [ServiceProxyBehavior]
    public class MessageLogPublisherProxy : IntranetProxyBase<IMessageLogPublisherService>, IMessageLogPublisherProxy, IMessageLogPublisherCallback
    {
        public event Action<List<Message>> NewMessages;

        public event Action<List<Guid>> MessagesAcknowledged;

        public event Action<List<Guid>> MessagesDeleted;

        public event Action<StatusMessageStatistics> MessageStatistics;

        public override void ConnectToServer(string baseAddress)
        {
            Initialize(this, baseAddress);
        }

        public override void Shutdown()
        {
            Terminate();
        }

        public void Subscribe(MessageType messageTypes)
        {
            Call(() => Service.Subscribe(messageTypes));
        }

        public void Unsubscribe()
        {
            Call(() => Service.Unsubscribe());
        }

        public void DeleteMessage(List<Guid> messageIds)
        {
            Call(() => Service.DeleteMessage(messageIds));
        }

        public void AcknowledgeMessage(List<Guid> messageIds)
        {
            Call(() => Service.AcknowledgeMessage(messageIds));
        }

        public void StartStatisticsSubscription()
        {
            Call(() => Service.StartStatisticsSubscription());
        }

        public void StopStatisticsSubscription()
        {
            Call(() => Service.StopStatisticsSubscription());
        }

        void IMessageLogPublisherCallback.NewMessages(List<Message> messages)
        {
            NewMessages?.Invoke(messages);
        }

        void IMessageLogPublisherCallback.MessagesAcknowledged(List<Guid> messageIds)
        {
            MessagesAcknowledged?.Invoke(messageIds);
        }

        void IMessageLogPublisherCallback.MessagesDeleted(List<Guid> messageIds)
        {
            MessagesDeleted?.Invoke(messageIds);
        }

        void IMessageLogPublisherCallback.MessageStatistics(StatusMessageStatistics statistics)
        {
            MessageStatistics?.Invoke(statistics);
        }

        /// <summary>
        /// Calls the service unless the proxy is faulted; a failure is logged.
        /// </summary>
        private void Call(Action call)
        {
            if (ServiceIsFaulted) return;
            try
            {
                call();
            }
            catch (Exception ex)
            {
                LogMessage("Exception in MessageLogPublisherProxy: " + ex.Message, 0);
            }
        }
    }

    /// <summary>
    /// Passes on what the publisher proxy publishes and keeps the messages that are neither
    /// deleted nor cleared.
    /// </summary>
    public class MessageFeed : IMessageFeed
    {
        private readonly List<Message> _cache = new List<Message>();
        private bool _cacheMessages;

        public event Action<List<Message>> NewMessages;

        public event Action<List<Guid>> MessagesAcknowledged;

        public event Action<List<Guid>> MessagesDeleted;

        public List<Message> CachedMessages
        {
            get { lock (_cache) { return new List<Message>(_cache); } }
        }

        public void ClearMesssageCache()
        {
            lock (_cache)
            {
                _cache.Clear();
            }
        }

        /// <summary>
        /// Follows the messages of the given kinds that the proxy publishes, keeping them when
        /// cacheMessages is true.
        /// </summary>
        public void Initialize(IMessageLogPublisherProxy proxy, MessageType messageTypes, bool cacheMessages)
        {
            _cacheMessages = cacheMessages;
            proxy.NewMessages += ProxyNewMessages;
            proxy.MessagesAcknowledged += ProxyMessagesAcknowledged;
            proxy.MessagesDeleted += ProxyMessagesDeleted;
            proxy.Subscribe(messageTypes);
        }

        /// <summary>
        /// Stops following the proxy; a null proxy is ignored.
        /// </summary>
        public void Terminate(IMessageLogPublisherProxy proxy)
        {
            if (proxy == null) return;
            proxy.NewMessages -= ProxyNewMessages;
            proxy.MessagesAcknowledged -= ProxyMessagesAcknowledged;
            proxy.MessagesDeleted -= ProxyMessagesDeleted;
            proxy.Unsubscribe();
        }

        private void ProxyNewMessages(List<Message> messages)
        {
            if (_cacheMessages)
            {
                lock (_cache)
                {
                    _cache.AddRange(messages);
                }
            }
            NewMessages?.Invoke(messages);
        }

        private void ProxyMessagesAcknowledged(List<Guid> messageIds)
        {
            MessagesAcknowledged?.Invoke(messageIds);
        }

        private void ProxyMessagesDeleted(List<Guid> messageIds)
        {
            lock (_cache)
            {
                _cache.RemoveAll(m => messageIds.Contains(m.UniqueId));
            }
            MessagesDeleted?.Invoke(messageIds);
        }
    }
}
