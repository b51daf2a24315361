/*
 * Receives ping configuration notifications from the service and passes each one to every
 * registered IPingConfigurationServiceClient. The Rx and fan handlers first log a summary and then
 * notify subscribers on the calling thread, while the Tx handler hands the whole loop to
 * ScheduleAsyncHandlingOfTask. Subscribers are iterated from a copy taken under the lock on
 * _subscribers, so AddSubscriber and RemoveSubscriber can run during a notification.
 */
using System;
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.TopsideApiContracts.PingManagement;
using Lornevia.WcfUtilities.Client;
using Lornevia.WcfUtilities.Contracts;

namespace SonarTopsideProxies.PingManagement
{
    internal class PingConfigurationProxyServiceCallback : ServiceCallbackBase, IPingConfigurationServiceCallback
    {
        /// <summary>
        /// Receive NotifyPingTxConfigurationUpdated from contract
        /// </summary>
        public void NotifyPingTxConfigurationUpdated(PingTxConfigurations pingTxConfigurations, string hint)
        {
            // Send event on AsyncPool to avoid timing issues.
            ScheduleAsyncHandlingOfTask(() =>
            {
                // The subscriber copy is taken when the scheduled task runs, not when the
                // notification arrived, so a client added in between is also notified.
                foreach (IPingConfigurationServiceClient subscriber in Subscribers())
                    subscriber.NotifyPingTxConfigurationUpdated(pingTxConfigurations, hint);
            });            
        }

        /// <summary>
        /// Receive NotifyPingRxConfigurationUpdated from contract
        /// </summary>
        public void NotifyPingRxConfigurationUpdated(PingRxConfigurations pingRxConfigurations, string hint)
        {
            // Builds one line per entry. For example, a ping named P1 with TvgA 20 and Gain 5 adds
            // "\n  P1 TvgA: 20 Gain: 5" after the header.
            string lc = "List of Ping based Rx configurations:";
            foreach (PingRxConfiguration pr in pingRxConfigurations.PingRxConfiguration)
            {
                lc = lc + "\n  " + pr.PingName + " TvgA: " + pr.TvgA.Value + " Gain: " + pr.Gain.Value;
            }
            LogMethodCallInfo(lc);
            foreach (IPingConfigurationServiceClient subscriber in Subscribers())
                subscriber.NotifyPingRxConfigurationUpdated(pingRxConfigurations, hint);
        }

        /// <summary>
        /// Receive NotifyTransceiverBasedRxConfigurationUpdated from contract
        /// </summary>
        public void NotifyTransceiverBasedRxConfigurationUpdated(TransceiverBasedRxConfigurations transceiversBasedRxConfiguration, string hint)
        {
            string lc = "List of Transceiver based Rx configurations:";
            foreach (TransceiverBasedRxConfiguration tbr in transceiversBasedRxConfiguration.TransceiverBasedRxConfiguration)
            {
                // Each transceiver line shows its three Tvg values joined by slashes, such as "T1
                // Tvg: 1/2/3".
                lc = lc + "\n  " + tbr.TransceiverName + " Tvg: " + tbr.TvgA.Value + "/" + tbr.TvgB.Value + "/" + tbr.TvgC.Value;
            }
            LogMethodCallInfo(lc);
            foreach (IPingConfigurationServiceClient subscriber in Subscribers())
                subscriber.NotifyTransceiverBasedRxConfigurationUpdated(transceiversBasedRxConfiguration, hint);
        }
      
        public void NotifyFanConfigurationUpdated(ConfigurationData configuration, string hint)
        {
            // A null or empty hint adds nothing, so only the fixed prefix is logged.
            LogMethodCallInfo(String.Concat("Fan configuration updated:", String.IsNullOrEmpty(hint) ? "" : hint));
            foreach (IPingConfigurationServiceClient subscriber in Subscribers())
                subscriber.NotifyFanConfigurationUpdated(configuration, hint);
        }

        /// <summary>
        /// A copy of the subscribers taken under the lock, so a notification can iterate it while
        /// others add or remove.
        /// </summary>
        private IPingConfigurationServiceClient[] Subscribers()
        {
            lock (_subscribers)
                return _subscribers.ToArray();
        }

        /// <summary>
        /// Duplicates are allowed: a client added twice is notified twice, and each
        /// RemoveSubscriber call takes out only one entry.
        /// </summary>
        private List<IPingConfigurationServiceClient> _subscribers = new List<IPingConfigurationServiceClient>();
        public void AddSubscriber(IPingConfigurationServiceClient subscriber)
        {           
            lock (_subscribers)
                _subscribers.Add(subscriber);
        }
        public void RemoveSubscriber(IPingConfigurationServiceClient subscriber)
        {                
            lock (_subscribers)
                _subscribers.Remove(subscriber);
        }
        /// <summary>
        /// Reports the current number of entries, duplicates included.
        /// </summary>
        public int SubscriberCount { get { return _subscribers.Count; } }
    }

}
