/*
 * Connects a remote bottom-profile client to the bottom-profile manager. It registers itself with
 * BottomProfileManager as the subscriber, keeps each profile/cookie pair the manager returns, and
 * passes the manager's notifications on to the client callback. BottomProfileManager must be set
 * before any subscribe or close call; if it is not, the call throws inside its try block and the
 * error is only logged. Terminate closes every recorded subscription with the manager, empties the
 * list, and then stops the available-profile notifications.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.TopsideApiContracts.Processing;
using Lornevia.WcfUtilities.Server;

namespace Lornevia.SonarTopsideServices
{
    internal class BottomProfileServiceCallbackHandler : ServiceHelperBase, IProfileSubscriber
    {
        #region Private fields

        /// <summary>
        /// Client that gets the forwarded notifications; if it is null, the null-conditional calls
        /// drop notifications silently.
        /// </summary>
        private readonly IBottomProfileServiceClient _callback;
        /// <summary>
        /// Profile/cookie pairs the manager returned; Terminate walks this list to close whatever
        /// is still open.
        /// </summary>
        private readonly List<SubscriptionData> _subscriptions = new List<SubscriptionData>();

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        internal BottomProfileServiceCallbackHandler(IBottomProfileServiceClient cb)
        {
            _callback = cb;
        }

        internal IBottomProfileManager BottomProfileManager { get; set; }

        internal int SubscribeBottomProfile(string profile)
        {
            try
            {
                // The manager's cookie identifies this subscription; closing it later needs the
                // cookie together with the profile name.
                int cookie = BottomProfileManager.SubscribeBottomProfile(profile, this);
                _subscriptions.Add(new SubscriptionData(profile, cookie));
                return cookie;
            }
            catch (Exception ex)
            {
                LogMessage("SubscribeBottomProfile, ex:" + ex);
                // Any failure returns 0 and records nothing.
                return 0;
            }
        }

        internal void CloseBottomProfileSubscription(string fanName, int cookie, bool remove = true)
        {
            try
            {
                // Terminate passes false because it is iterating _subscriptions, and removing from
                // a List during foreach throws InvalidOperationException; it clears the list after
                // the loop instead.
                if (remove)
                {
                    SubscriptionData subscriptionData =
                        _subscriptions.FirstOrDefault(subscr => subscr.ProfileName == fanName && subscr.Cookie == cookie);
                    if (subscriptionData != null)
                    {
                        _subscriptions.Remove(subscriptionData);
                    }
                    else
                    {
                        LogMessage("Close of unknown subscription ");
                    }
                }

                // The manager is asked to close the subscription even when the pair was not found
                // locally.
                BottomProfileManager.CloseBottomProfileSubscription(cookie, fanName, this);
            }
            catch (Exception ex)
            {
                LogMessage("CloseBottomProfileSubscription" + ex);
            }
        }

        public void SubscribeAvailableProfiles()
        {
            try
            {
                BottomProfileManager.SubscribeAvailableProfiles(this);
            }
            catch (Exception ex)
            {
                LogMessage("SubscribeAvailableProfiles" + ex);
            }
        }

        public void UnsubscribeAvailableProfiles()
        {
            try
            {
                BottomProfileManager.UnsubscribeAvailableProfiles(this);
            }
            catch (Exception ex)
            {
                LogMessage("UnsubscribeAvailableProfiles" + ex);
            }
        }

        internal void Terminate()
        {
            foreach (SubscriptionData subscription in _subscriptions)
            {
                LogMessage($"Close down subscription on {subscription.ProfileName} with cookie {subscription.Cookie}");
                CloseBottomProfileSubscription(subscription.ProfileName, subscription.Cookie, false);
            }
            // Cleared once all closes have been requested, since the loop passed remove=false.
            _subscriptions.Clear();
            UnsubscribeAvailableProfiles();
        }

        #region Implementation of IProfileSubscriber

        public void NotifyNewBottomProfile(Int32 cookie, ref BottomProfileData profileData)
        {
            try
            {
                // The manager passes the data by ref, but the client receives it by value.
                _callback?.NotifyNewBottomProfile(cookie, profileData);
            }
            catch (Exception ex)
            {
                LogMessage("NotifyNewBottomProfile:" + ex.Message);
            }
        }

        public void NotifyAvailableProfiles(string[] profilearray)
        {
            try
            {
                _callback?.NotifyAvailableProfiles(profilearray);
            }
            catch (Exception ex)
            {
                LogMessage("NotifyAvailableProfiles:" + ex.Message);
            }
        }

        #endregion
    }

    internal class SubscriptionData
    {
        internal SubscriptionData(string profile, int cookie)
        {
            ProfileName = profile;
            Cookie = cookie;
        }

        internal string ProfileName { get; set; }

        internal int Cookie { get; set; }
    }
}
