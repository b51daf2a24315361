/*
 * Relays command-target requests from a client connection to the shared CommandTargetFrontEnd.
 * Value and attribute writes are queued on the shared background work queue and return at once.
 * Connect and disconnect run inline, with subscriptions keyed by this instance's callback channel.
 * That channel is fetched lazily on the first connect and cached. Closing the service or
 * disconnecting all removes every subscription for it and clears the cache, so a later connect
 * fetches a new channel.
 */
using System;

using Lornevia.TopsideApiContracts.ApplicationManagement;
using Lornevia.WcfUtilities;
using Lornevia.WcfUtilities.ChannelProvider;
using Lornevia.WcfUtilities.Intranet;
using Lornevia.WcfUtilities.Server;

namespace Lornevia.SonarTopsideServices.CommandTarget
{
    [IntranetServiceBehavior]
    public class CommandTargetServices : ServiceBase, ICommandTargetService
    {
        #region Private Members

        /// <summary>
        /// Null until the first ConnectCommandTarget; it is the subscriber identity used for all of
        /// this instance's subscriptions.
        /// </summary>
        private ICommandTargetServiceCallback _callback;

        #endregion Private Members

        #region Public Methods

        public CommandTargetServices()
        {
            LogMessage("CommandTargetServices.CTOR", 0);
        }

        protected override void OnServiceClosing()
        {
            LogMessage("CommandTargetServices.OnServiceClosing", 0);
            // Releases this client's subscriptions on close so they are not left registered
            // against this callback.
            CheckTerminateCallback();
        }

        public void SetCommandTargetValue(String commandTargetUrl, Object value)
        {
            LogMethodCallInfo(String.Format("CommandTargetServices.SetCommandTargetValue: {0}:{1}", commandTargetUrl, value));
            // The front-end call runs later on the background queue, so the caller returns before
            // the value is applied and sees no error from it.
            QueueWorkItem(() => CmdTrg.SetItemValue(commandTargetUrl, value));
        }

        public void SetCommandTargetAttribute(String commandTargetUrl, String attributeName, Object value)
        {
            LogMethodCallInfo(String.Format("CommandTargetServices.SetCommandTargetAttribute: {0}.{1}:{2}", commandTargetUrl, attributeName, value));
            QueueWorkItem(() => CmdTrg.SetItemAttribute(commandTargetUrl, attributeName, value));
        }

        public bool ConnectCommandTarget(String commandTargetUrl)
        {
            LogMethodCallInfo(String.Format("CommandTargetServices.ConnectCommandTarget:{0}", commandTargetUrl));
            CheckInitializeCallback();
            // Returns false without subscribing when no callback channel was obtained; otherwise
            // the front end's result is returned.
            return _callback != null && CmdTrg.AddSubscriber(commandTargetUrl, _callback);
        }

        public void DisconnectCommandTarget(String commandTargetUrl)
        {
            LogMethodCallInfo(String.Format("CommandTargetServices.DisconnectCommandTarget:{0}", commandTargetUrl));
            // Without a cached callback there is no subscription to remove.
            if (_callback == null) return;
            CmdTrg.RemoveSubscriber(commandTargetUrl, _callback);
        }

        public void DisconnectAllCommandTargets()
        {
            LogMethodCallInfo("CommandTargetServices.DisconnectAllCommandTargets");
            CheckTerminateCallback();
        }

        #endregion Public Methods

        #region Private Methods

        private void CheckInitializeCallback()
        {
            if (_callback != null) return;
            // Fetched once and reused by later connects until CheckTerminateCallback clears it.
            _callback = GetWcfChannel<ICommandTargetServiceCallback>();
        }

        private void CheckTerminateCallback()
        {
            if (_callback == null) return;
            // Subscriptions are dropped before the field is cleared, because the cached callback
            // is the key that identifies them.
            CmdTrg.CloseSubscriptionsForSubscriber(_callback);
            _callback = null;
        }

        private static CommandTargetFrontEnd CmdTrg
        {
            get { return CommandTargetFrontEnd.Instance; }
        }

        private static void QueueWorkItem(Action workItemAction)
        {
            BackgroundWorkQueue.Instance.QueueItem(workItemAction);
        }

        #endregion Private Methods
    }
}
