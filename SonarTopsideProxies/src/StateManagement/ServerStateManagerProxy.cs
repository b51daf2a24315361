using System;
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.TopsideApiContracts.StateManagement;
using Lornevia.WcfUtilities.Base;
using Lornevia.WcfUtilities.Client;
using Lornevia.WcfUtilities.Intranet;

namespace SonarTopsideProxies.StateManagement
{
    /// <summary>
    /// Implements all methods defined in <see cref="IServerStateManagerProxy"/>
    /// </summary>
    [ServiceProxyBehavior]
    public class ServerStateManagerProxy : IntranetProxyBase<IServerStateManagerService>
        , IServerStateManagerProxy
    {
        /// <summary>
        /// Holds the subscriber list; the server-side subscription is tied to whether this list is
        /// empty.
        /// </summary>
        private ServerStateManagerServiceCallback _callback;

        /// <summary>
        /// Disposes resources created when <see cref="IntranetProxyBase&lt;T&gt;.Initialize"/> method was called.
        /// </summary>
        public override void Shutdown()
        {
            try
            {
                this.Terminate();
            }
            catch (Exception ex)
            {
                this.SetServiceFaulted();
                LogMessage("Shutdown failed: " + ex.Message, 0);
                throw;
            }
        }

        public override void ConnectToServer(string baseAddress)
        {
            // A new callback means an empty subscriber list, so subscribers added before a
            // reconnect are lost.
            this._callback = new ServerStateManagerServiceCallback();
            this.Initialize(this._callback, baseAddress);
        }

        /// <summary>
        /// Function to activate a new operation mode
        /// </summary>
        /// <param name="stateName">Name of Server state</param>
        /// <returns>Operation mode changed status</returns>
        public bool ActivateServerState(string stateName)
        {
            try
            {
                return this.Service.ActivateServerState(stateName);
            }
            catch (Exception ex)
            {
                // Failures are swallowed and reported as false, so a caller cannot tell a refused
                // switch from a broken connection.
                this.SetServiceFaulted();
                this.LogMessage("ActivateServerState failed: " + ex.Message, 0);
                return false;
            }
        }

        /// <summary>
        /// Function to ask for the possibility to change the type of the server state
        /// </summary>
        /// <param name="stateName">Name of new server state </param>
        /// <returns>Operation mode possibility status</returns>
        public bool SaveCurrentServerStateAs(string stateName)
        {
            try
            {
                return this.Service.SaveCurrentServerStateAs(stateName);
            }
            catch (Exception ex)
            {
                // Unlike the other members, this one rethrows after marking the proxy faulted.
                this.SetServiceFaulted();
                this.LogMessage("SaveCurrentServerStateAs failed: " + ex.Message, 0);
                throw;
            }
        }

        /// <summary>
        /// Function to get the current operation mode
        /// </summary>
        /// <returns>Name of current operation mode</returns>
        public string GetServertState()
        {
            try
            {
                return this.Service.GetServerState();
            }
            catch (Exception ex)
            {
                this.SetServiceFaulted();
                this.LogMessage("GetServerState failed: " + ex.Message, 0);
                // An empty string on failure; callers cannot tell it from a server state with an
                // empty name.
                return "";
            }
        }

        /// <summary>
        /// Function to get notifications on changes in operation mode
        /// </summary>
        public void SubscribeServerStateChanges()
        {
            try
            {
                this.Service.SubscribeServerStateChanges();
            }
            catch (Exception ex)
            {
                // Failure is logged and swallowed, so a subscriber may be added locally while the
                // server sends no notifications.
                this.SetServiceFaulted();
                this.LogMessage("SubscribeServerStateChanges failed: " + ex.Message, 0);
            }
        }

        /// <summary>
        /// Function to stop notifications on changes in operation mode
        /// </summary>
        public void UnsubscribeServerStateChanges()
        {
            try
            {
                this.Service.UnsubscribeServerStateChanges();
            }
            catch (Exception ex)
            {
                this.SetServiceFaulted();
                this.LogMessage("UnsubscribeServerStateChanges failed: " + ex.Message, 0);
            }
        }

        /// <summary>
        /// Only the first local subscriber opens the server subscription; later ones share it.
        /// Example: with 2 subscribers the server sees one subscription.
        /// </summary>
        public bool SubscribeServerStateChanges(IServerStateManagerServiceClient theSubscriber)
        {
            // The count is read before adding, so the check is on 0 and not 1.
            if (this._callback.SubscriberCount == 0)
            {
                this.SubscribeServerStateChanges();
            }

            // Duplicates are allowed; the same subscriber added twice is notified twice and must
            // be removed twice.
            this._callback.AddSubscriber(theSubscriber);

            return true;
        }

        public bool UnsubscribeServerStateChanges(IServerStateManagerServiceClient theSubscriber)
        {
            // Removing first lets the count reach 0 so the last removal closes the server
            // subscription.
            this._callback.RemoveSubscriber(theSubscriber);

            if (this._callback.SubscriberCount == 0)
            {
                this.UnsubscribeServerStateChanges();
            }

            return true;
        }
    }

    /// <summary>
    /// Callback class for ServerStateManagerProxy.
    /// 
    /// Used when callback functions are needed on the client side.
    /// </summary>
    internal class ServerStateManagerServiceCallback : ServiceCallbackBase, IServerStateManagerServiceCallback
    {
        /// <summary>
        /// Locked for add and remove; a notification iterates a copy taken under the lock.
        /// </summary>
        readonly List<IServerStateManagerServiceClient> _subscribers = new List<IServerStateManagerServiceClient>();

        /// <summary>
        /// Function called when a new Server state has been activated 
        /// </summary>
        /// <param name="serverState">Name of the new operation mode</param>
        public void NotifyServerStateUpdated(string serverState)
        {
            LogMessage(" New server state activated: " + serverState, 0);

            // An exception from one subscriber stops delivery to the rest and propagates to the
            // caller of this callback.
            IServerStateManagerServiceClient[] snapshot;
            lock (_subscribers)
            {
                snapshot = _subscribers.ToArray();
            }
            foreach (IServerStateManagerServiceClient theSubscriber in snapshot)
            {
                theSubscriber.NotifyServerStateUpdated(serverState);
            }
        }

        public void AddSubscriber(IServerStateManagerServiceClient subscriber)
        {
            lock (this._subscribers)
            {
                this._subscribers.Add(subscriber);
            }
        }

        public void RemoveSubscriber(IServerStateManagerServiceClient subscriber)
        {
            lock (this._subscribers)
            {
                this._subscribers.Remove(subscriber);
            }
        }

        public int SubscriberCount
        {
            get { return this._subscribers.Count; }
        }
    }
}
