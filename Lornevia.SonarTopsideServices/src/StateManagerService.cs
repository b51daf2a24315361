/*
 * Exposes the server state manager as a WCF service. Activate, save and query calls pass straight
 * through, and each service instance can subscribe itself for state changes. The manager calls
 * NotifyServerStateUpdated on this instance, which relays the call to the client's callback
 * channel captured at subscription. Closing the service unsubscribes it if a callback is held and
 * drops both references.
 */
using System.ServiceModel;
using Lornevia.WcfUtilities.Intranet;
using Lornevia.WcfUtilities.Server;
using Lornevia.TopsideApiContracts.StateManagement;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;

namespace Lornevia.SonarTopsideServices
{
    [IntranetServiceBehavior]
    public class StateManagerService : ServiceBase, IServerStateManagerService, IServerStateManagerServiceClient
    {
        public StateManagerService()
        {
            LogMessage("StateManagerService.CTOR");
            _serverStateManager = LocateService<IServerStateManager>();
        }

        protected override void OnServiceClosing()
        {
            LogMessage("StateManagerService.OnServiceClosing");

            if (_callback != null)
                _serverStateManager.UnsubscribeServerStateChanges(this);

            _callback = null;
            _serverStateManager = null;
        }

        public bool ActivateServerState(string stateName)
        {
            return _serverStateManager.ActivateServerState(stateName);
        }
        
        public bool SaveCurrentServerStateAs(string stateName)
        {
            return _serverStateManager.SaveCurrentServerStateAs(stateName);
        }

        public string GetServerState()
        {
            return _serverStateManager.GetServerState();
        }

        /// <summary>
        /// The callback channel is fetched once and reused on repeated subscriptions. If no channel
        /// is available, the manager is not asked and false is returned.
        /// </summary>
        public bool SubscribeServerStateChanges()
        {
            if (_callback == null)
                _callback = GetWcfChannel<IServerStateManagerServiceCallback>();

            return (_callback != null && _serverStateManager.SubscribeServerStateChanges(this));
        }

        /// <summary>
        /// Clears the callback before unsubscribing, so OnServiceClosing won't unsubscribe a second
        /// time.
        /// </summary>
        public bool UnsubscribeServerStateChanges()
        {
            _callback = null;
            return _serverStateManager.UnsubscribeServerStateChanges(this);
        }

        public void NotifyServerStateUpdated(string serverState)
        {
            RunMethod(() => { _callback.NotifyServerStateUpdated(serverState); }, "NotifyServerStateUpdated failed: ");
        }

        private IServerStateManager _serverStateManager;
        private IServerStateManagerServiceCallback _callback;
    }
}
