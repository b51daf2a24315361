/*
 * Delivers queued log messages to a logging service found through discovery. Initialize gets a
 * queue and a background worker from ClassFactory, connects the queue's MessageAdded event to the
 * worker's Trigger, starts the worker with ProcessMessageQueue and a 10-second period, and then
 * starts discovery. An online announcement creates a proxy host aimed at the announced endpoint
 * and triggers a drain; an offline announcement shuts the host down and drops it. When the
 * worker's period elapses with no trigger, the connection is shut down, but the host object stays,
 * so the next drain reconnects it.
 */
using System;
using Lornevia.WcfUtilities.Discovery;
using MsgLog.Producer.Internal;
using MsgLog.Producer.Proxy;

namespace MsgLog.Producer.Logger
{
    public class MessageOutputController : IDisposable, IMessageOutputController
    {
        #region fields

        private IMessageQueue _messageQueue;
        private IMessageLoggerProxyHost _proxy;
        private IBackgroundWorker _backgroundWorker;
        private IDiscoveryController _discoveryController;

        #endregion

        #region methods

        /// <summary>
        /// Always returns true. Handlers are attached before the worker starts, and discovery
        /// starts last, so an early online announcement finds a running worker to trigger.
        /// </summary>
        public bool Initialize(Uri scope = null)
        {
            _messageQueue = ClassFactory.Get<IMessageQueue>();
            _backgroundWorker = ClassFactory.Get<IBackgroundWorker>();

            _messageQueue.MessageAdded += _messageQueue_MessageAdded;
            _backgroundWorker.PeriodElapsed += BackgroundWorkerOnPeriodElapsed;
            _backgroundWorker.Start(ProcessMessageQueue, TimeSpan.FromSeconds(10));

            InitializeDiscovery(scope);
            return true;
        }

        /// <summary>
        /// Runs on whichever thread pushed the message; it only sets the worker's event.
        /// </summary>
        void _messageQueue_MessageAdded(object sender, MessageAddedEventArgs e)
        {
            _backgroundWorker.Trigger();
        }

        public IMessageQueue MessageQueue { get { return _messageQueue; } }


        #region Dispose Pattern

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                TerminateDiscovery();
                // Handlers are detached before the worker is disposed so no late event reaches a
                // controller that is being torn down.
                if (_messageQueue != null) _messageQueue.MessageAdded -= _messageQueue_MessageAdded;
                if (_backgroundWorker != null)
                {
                    _backgroundWorker.PeriodElapsed -= BackgroundWorkerOnPeriodElapsed;
                    _backgroundWorker.Dispose();
                }
                if (_proxy != null) _proxy.Dispose();
                _backgroundWorker = null;
                _proxy = null;
                _messageQueue = null;
            }
        }
        #endregion

        #region service discovery handling

        private void InitializeDiscovery(Uri scope = null)
        {
            _discoveryController = ClassFactory.Get<IDiscoveryController>();
            _discoveryController.ServiceOnline += ServiceOnlineAnnouncementReceived;
            _discoveryController.ServiceOffline += ServiceOfflineAnnouncementReceived;
            // A null scope is passed on unchanged to Discover.
            _discoveryController.Discover<Zalrozo.MsgLog.Api.Contracts.IMessageLoggerService>(scope);
        }

        private void TerminateDiscovery()
        {
            if (_discoveryController != null)
            {
                _discoveryController.ServiceOnline -= ServiceOnlineAnnouncementReceived;
                _discoveryController.ServiceOffline -= ServiceOfflineAnnouncementReceived;
                var disposable = _discoveryController as IDisposable;
                if (disposable != null) disposable.Dispose();
            }
            // Cleared even when the controller is not IDisposable.
            _discoveryController = null;
        }
        private void ServiceOnlineAnnouncementReceived(System.ServiceModel.EndpointAddress endpoint)
        {
            _proxy = ClassFactory.Get<IMessageLoggerProxyHost>();
            if (_proxy == null) return;
            // Authority is host and port only, e.g. an endpoint on host h at port 8080 gives
            // "h:8080".
            _proxy.BaseAddress = endpoint.Uri.Authority;
            // Triggers a drain so messages queued while no service was known are sent at once.
            _backgroundWorker.Trigger();
        }

        private void ServiceOfflineAnnouncementReceived(System.ServiceModel.EndpointAddress endpoint)
        {
            if (_proxy == null) return;
            _proxy.ShutdownProxy();
            _proxy.Dispose();
            _proxy = null;
        }
        #endregion

        #region background worker handling

        private void BackgroundWorkerOnPeriodElapsed(object sender, EventArgs args)
        {
            // After an idle period the inner connection is closed; CheckProxyOk opens a new one on
            // the next drain because IsProxyOk is then false.
            if (_proxy != null) _proxy.ShutdownProxy();
        }

        private void ProcessMessageQueue()
        {
            try
            {
                // Local copy keeps the send loop on one host even if the offline handler clears
                // the field from another thread.
                var proxy = _proxy;
                if (proxy == null) return;
                CheckProxyOk();
                // Peeks first and removes only after a successful send: with queue A, B, C, if A
                // is sent and B fails, the loop stops and B and C stay queued for the next
                // trigger.
                var info = _messageQueue.GetFirstWithoutRemovingFromQueue();
                while (info != null)
                {
                    if(!proxy.LogMessage(info)) break;  //No longer connected
                    _messageQueue.RemoveFirstInQueue();
                    info = _messageQueue.GetFirstWithoutRemovingFromQueue();
                }
            }
            catch (Exception ex)
            {
                LogMessage(ex.Message);
            }
        }

        #endregion

        private void LogMessage(string message)
        {
            
        }

        private void CheckProxyOk()
        {
            // Reconnects when the host has no inner proxy or the service channel is faulted.
            if (!_proxy.IsProxyOk) _proxy.ConnectToServer();
        }
        #endregion

    }
}
