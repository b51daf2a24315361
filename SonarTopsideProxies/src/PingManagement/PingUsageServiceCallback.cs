/*
 * Receives profiling, tracking and object alarm usage notifications from the service, logs each
 * list entry by entry, and passes it on to every registered IPingUsageConfigurationServiceClient
 * on the calling thread. Clients are kept in _subscribers, which PingUsageProxy fills and drains
 * through AddSubscriber and RemoveSubscriber. Its SubscriberCount decides when the proxy
 * subscribes on the server.
 */
using System;
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.TopsideApiContracts.PingManagement;
using Lornevia.WcfUtilities.Client;
using Lornevia.WcfUtilities.Contracts;

namespace SonarTopsideProxies.PingManagement
{
    internal class PingUsageServiceCallback : ServiceCallbackBase, IPingUsageConfigurationServiceCallback
    {
        /// <summary>
        /// Receive ProfilingUsageChanged from contract
        /// </summary>
        public void NotifyPingProfilingUsageUpdated(Lornevia.CommonAndInterfaces.TopsideApiDataTypes.PingProfilingUsageConfiguration[] pingProfilingUsageConfigurations)
        {                   
            // The header is logged as its own entry, followed by one log entry per configuration
            // rather than one combined message.
            LogMethodCallInfo("List of Ping Profiling usage:");  
            foreach (Lornevia.CommonAndInterfaces.TopsideApiDataTypes.PingProfilingUsageConfiguration pv in pingProfilingUsageConfigurations)
            {
                // Only the name and the BottomProfiling value of each configuration are logged;
                // the full array goes to subscribers.
                LogMethodCallInfo(pv.PingName + " Profiling usage: " + pv.BottomProfiling.Value);
            }
            foreach (IPingUsageConfigurationServiceClient subscriber in Subscribers())
                subscriber.NotifyPingProfilingUsageUpdated(pingProfilingUsageConfigurations);
        }
        public void NotifyPingTrackingUsageUpdated(string[] pingTrackingUsageConfigurations)
        {
            LogMethodCallInfo("List of Tracking usage:");
            foreach (string pv in pingTrackingUsageConfigurations)
            {
                // An empty array logs only the header and still notifies every subscriber.
                LogMethodCallInfo(" Tracking usage: " + pv);
            }
            foreach (IPingUsageConfigurationServiceClient subscriber in Subscribers())
                subscriber.NotifyPingTrackingUsageUpdated(pingTrackingUsageConfigurations);
        }

        public void NotifyPingObjectAlarmUsageUpdated(string[] pingObjectAlarmUsageConfigurations)
        {
            LogMethodCallInfo("List of Object Alarm usage:");
            foreach (string pv in pingObjectAlarmUsageConfigurations)
            {
                LogMethodCallInfo(" Object Alarm usage: " + pv);
            }
            foreach (IPingUsageConfigurationServiceClient subscriber in Subscribers())
                subscriber.NotifyPingObjectAlarmUsageUpdated(pingObjectAlarmUsageConfigurations);
        }

        /// <summary>
        /// A copy of the subscribers taken under the lock, so a notification can iterate it while
        /// others add or remove.
        /// </summary>
        private IPingUsageConfigurationServiceClient[] Subscribers()
        {
            lock (_subscribers)
                return _subscribers.ToArray();
        }

        /// <summary>
        /// Duplicates are kept, so a client added twice is notified twice, and removing it once
        /// leaves one entry.
        /// </summary>
        private List<IPingUsageConfigurationServiceClient> _subscribers = new List<IPingUsageConfigurationServiceClient>();
        public void AddSubscriber(IPingUsageConfigurationServiceClient subscriber)
        {
            lock (_subscribers)
                _subscribers.Add(subscriber);
        }
        public void RemoveSubscriber(IPingUsageConfigurationServiceClient subscriber)
        {
            lock (_subscribers)
                _subscribers.Remove(subscriber);
        }
        /// <summary>
        /// PingUsageProxy compares this with 0 to decide when to subscribe or unsubscribe on the
        /// server, and duplicates count toward it.
        /// </summary>
        public int SubscriberCount { get { return _subscribers.Count; } }
    }

}
