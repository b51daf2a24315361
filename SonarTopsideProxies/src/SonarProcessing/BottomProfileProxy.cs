using System;
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.TopsideApiContracts.Processing;
using Lornevia.WcfUtilities.Base;
using Lornevia.WcfUtilities.Client;
using Lornevia.WcfUtilities.Intranet;

namespace SonarTopsideProxies.SonarProcessing
{
    /// <summary>
    /// Implements all methods defined in the service interface <see cref="IBottomProfileService"/>.
    /// This class is intended for use in clients that connects to a WCF service using NetTcpBinding.
    /// </summary>
    [ServiceProxyBehavior]
    public class BottomProfileProxy : IntranetProxyBase<IBottomProfileService>
        , IBottomProfileManager
    {
        /// <summary>
        /// Exposed through Callback; created anew on each ConnectToServer.
        /// </summary>
        private BottomProfileProxyServiceCallback _callback;

        /// <summary>
        /// Disposes resources created 
        /// </summary>
        public override void Shutdown()
        {
            this.Terminate();
        }

        public override void ConnectToServer(string baseAddress)
        {
            this._callback = new BottomProfileProxyServiceCallback();
            this.Initialize(this._callback, baseAddress);
        }

        /// <summary>
        /// Function to subscribe to bottom profile data
        /// </summary>
        /// <param name="fanName">Name of selected Fan</param>
        /// <param name="subscriber">An implenation of the IProfileSubscriber interface</param>
        /// <returns>A cookie handle for the subscription. Must be saved to be able to unsubscribe.</returns>
        public int SubscribeBottomProfile(string fanName, IProfileSubscriber subscriber)
        {
            try
            {
                // The server returns the cookie; only values above 0 are treated as a valid
                // subscription.
                int retVal = this.Service.SubscribeBottomProfile(fanName);

                // A null subscriber still opens the server subscription, but nothing local will
                // receive its data.
                if (retVal > 0 && subscriber != null)
                {
                    // SortedList.Add throws on a duplicate cookie; that case is caught below and
                    // marks the proxy faulted.
                    this._callback.AddSubscriber(retVal, subscriber);
                }
                return retVal;
            }
            catch (Exception ex)
            {
                this.SetServiceFaulted();
                this.LogMessage("SubscribeBottomProfile failed: " + ex.Message, 0);
            }

            // 0 means the subscription failed, matching the "greater than 0" test above.
            return 0;
        }

        /// <summary>
        /// Function to unsubscribe the bottom profile data
        /// </summary>
        /// <param name="cookie">Cookie handle to identify the correct server callback</param>
        /// <param name="fanName">Name of selected Fan</param>
        /// <param name="subscriber">An implenation of the IProfileSubscriber interface</param>
        public void CloseBottomProfileSubscription(int cookie, string fanName, IProfileSubscriber subscriber)
        {
            // Don't need use the subscriper reference in this implementation
            try
            {
                // The local entry goes first, so even if the server call fails no more data
                // reaches the subscriber.
                this._callback.RemoveSubscriber(cookie);
                this.Service.CloseBottomProfileSubscription(fanName, cookie);
            }
            catch (Exception ex)
            {
                this.SetServiceFaulted();
                this.LogMessage("CloseBottomProfileSubscription failed: " + ex.Message, 0);
            }
        }


        /// <summary>
        /// Function to get available profiles.
        /// </summary>
        /// <returns>Array of strings of available profiles</returns>
        public string[] GetAvailableProfiles()
        {
            try
            {
                return this.Service.GetAvailableProfiles();
            }
            catch (Exception ex)
            {
                this.SetServiceFaulted();
                this.LogMessage("GetAvailableProfiles failed: " + ex.Message, 0);
            }

            // On failure the result is one empty string, not an empty array; callers iterating it
            // see one blank entry.
            return new[] { "" };
        }

        public void SubscribeAvailableProfiles(IProfileSubscriber subscriber)
        {
            try
            {
                // A null subscriber skips the server call too, so no server subscription is made
                // without a receiver.
                if (subscriber == null)
                {
                    return;
                }
                // The server is asked first; the subscriber is added only if that call did not
                // throw.
                this.Service.SubscribeAvailableProfiles();
                this._callback.AddProfileSubscriber(subscriber);
            }
            catch (Exception ex)
            {
                this.SetServiceFaulted();
                this.LogMessage("SubscribeAvailableProfiles failed: " + ex.Message, 0);
            }
        }

        public void UnsubscribeAvailableProfiles(IProfileSubscriber subscriber)
        {
            try
            {
                if (subscriber == null)
                {
                    return;
                }
                // Each unsubscribe tells the server, even if other local subscribers remain.
                this.Service.UnsubscribeAvailableProfiles();
                this._callback.RemoveProfileSubscriber(subscriber);
            }
            catch (Exception ex)
            {
                this.SetServiceFaulted();
                this.LogMessage("UnsubscribeAvailableProfiles failed: " + ex.Message, 0);
            }
        }

        public BottomProfileProxyServiceCallback Callback
        {
            get { return this._callback; }
        }
    }

    /// <summary>
    /// Hooks up for catching any callbacks initiated from servers on the other side of the proxy.
    /// </summary>
    public class BottomProfileProxyServiceCallback : ServiceCallbackBase, IBottomProfileServiceClient
    {
        /// <summary>
        /// Keyed by the server cookie; guarded by locking this list.
        /// </summary>
        private readonly SortedList<int, IProfileSubscriber> _subscriberList = new SortedList<int, IProfileSubscriber>();
        /// <summary>
        /// Guarded by locking this list, like the cookie list.
        /// </summary>
        private readonly List<IProfileSubscriber> _profileSubscribers = new List<IProfileSubscriber>();

        /// <summary>
        /// Notify any new bottom profile
        /// </summary>
        public void NotifyNewBottomProfile(int cookie, BottomProfileData profileData)
        {
            try
            {
                // The lock covers scheduling; the lookup inside the task takes it again when it
                // runs.
                lock (this._subscriberList)
                {
                    // Must schedule the handling of the event because the Notify{ThisEvent} functions are called via raw c++. 
                    // If user schedules tasks that use c++ driver while the driver is busy servicing an event, 
                    // a dead lock may occur.
                    this.ScheduleAsyncHandlingOfTask(() =>
                        {
                            // A subscription closed between scheduling and running is skipped
                            // here.
                            IProfileSubscriber subscriber;
                            lock (this._subscriberList)
                            {
                                if (!this._subscriberList.TryGetValue(cookie, out subscriber))
                                {
                                    return;
                                }
                            }
                            subscriber.NotifyNewBottomProfile(cookie, ref profileData);
                        });
                }
            }
            catch (Exception ex)
            {
                this.LogMessage("NotifyNewBottomProfile failed: " + ex.Message, 0);
            }
        }

        /// <summary>
        /// Notification for the available profiles
        /// </summary>
        public void NotifyAvailableProfiles(string[] profilearray)
        {
            try
            {
                // Must schedule the handling of the event because the Notify{ThisEvent} functions are called via raw c++. 
                // If user schedules tasks that use c++ driver while the driver is busy servicing an event, 
                // a dead lock may occur.
                this.ScheduleAsyncHandlingOfTask(() =>
                {
                    // A copy taken under the lock is iterated, so a change to the list
                    // meanwhile does not disturb the loop.
                    IProfileSubscriber[] snapshot;
                    lock (this._profileSubscribers)
                    {
                        snapshot = this._profileSubscribers.ToArray();
                    }
                    foreach (var theSubscriber in snapshot)
                    {
                        theSubscriber.NotifyAvailableProfiles(profilearray);
                    }
                }); }
            catch (Exception ex)
            {
                this.LogMessage("NotifyAvailableProfiles failed: " + ex.Message, 0);
            }
        }

        internal bool AddSubscriber(int cookie, IProfileSubscriber subscriber)
        {
            lock (this._subscriberList)
            {
                // Throws ArgumentException if the cookie is already present.
                this._subscriberList.Add(cookie, subscriber);
            }

            return true;
        }

        internal bool RemoveSubscriber(int cookie)
        {
            lock (this._subscriberList)
            {
                if (this._subscriberList.ContainsKey(cookie))
                {
                    this._subscriberList.Remove(cookie);
                    // True only when an entry existed for the cookie.
                    return true;
                }
            }

            return false;
        }

        public void AddProfileSubscriber(IProfileSubscriber subscriber)
        {
            lock (this._profileSubscribers)
            {
                this._profileSubscribers.Add(subscriber);
            }
        }

        public void RemoveProfileSubscriber(IProfileSubscriber subscriber)
        {
            // Removes only the first match when a subscriber was added more than once.
            lock (this._profileSubscribers)
            {
                this._profileSubscribers.Remove(subscriber);
            }
        }
    }
}
