/*
 * Client-side access to the ping usage configuration service, with reference counting of local
 * subscribers. The first IPingUsageConfigurationServiceClient to subscribe starts the server
 * subscription, and removing the last one ends it. Notifications reach clients through the
 * PingUsageServiceCallback created in ConnectToServer. Failures in Shutdown and the subscribe
 * calls are logged, mark the service faulted and are rethrown, while the plain getters and setters
 * pass exceptions straight through.
 */
using System;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.WcfUtilities.Base;
using Lornevia.WcfUtilities.Intranet;

namespace SonarTopsideProxies.PingManagement
{
    [ServiceProxyBehavior]
    public class PingUsageProxy : IntranetProxyBase<Lornevia.TopsideApiContracts.PingManagement.IPingUsageConfigurationService>, IPingUsage
    {
        #region IProxy
        /// <summary>
        /// This stays null until ConnectToServer runs, so the subscriber overloads below need a
        /// connection made first.
        /// </summary>
        private PingUsageServiceCallback _callback;

        /// <summary>
        /// Close the connection to the server
        /// </summary>
        public override void Shutdown()
        {
            try
            {
                Terminate();
            }
            catch (Exception e)
            {
                SetServiceFaulted();
                LogMessage("UnsubscribePingUsageConfiguration failed: " + e.Message);
                throw;
            }
        }

        /// <summary>
        /// Initialize the connection to the server
        /// </summary>
        public override void ConnectToServer(string baseAddress)
        {
            // Each connection gets a fresh callback, so clients registered on an earlier callback
            // are no longer held after reconnecting.
            _callback = new PingUsageServiceCallback();
            Initialize(_callback, baseAddress);
        }
        #endregion

        /// <summary>
        /// Get the profiling usage configurations
        /// </summary>
        public PingProfilingUsageConfiguration[] GetProfilingUsageConfigurations()
        {
            return Service.GetProfilingUsageConfigurations();
        }

        public string[] DataSet4Tracking
        {
            get { return Service.DataSet4Tracking; }
            set { Service.DataSet4Tracking = value; }
        }

        public string[] DataSet4ObjectAlarm
        {
            get { return Service.DataSet4ObjectAlarm; }
            set { Service.DataSet4ObjectAlarm = value; }
        }

        public bool UpdatePingProfilingUsageConfiguration(PingProfilingUsageConfiguration[] pingProfilingUsageConfigurations)
        {
            return Service.UpdatePingProfilingUsageConfiguration(pingProfilingUsageConfigurations);
        }
        
        public void SubscribePingUsageConfiguration()
        {
            try
            {
                Service.SubscribePingUsageConfiguration();
            }
            catch (Exception e)
            {
                SetServiceFaulted();
                LogMessage(String.Concat("SubscribePingProfilingUsageConfiguration failed: ", e.Message));
                throw;
            }
        }

        public void UnsubscribePingUsageConfiguration()
        {
            try
            {
                Service.UnsubscribePingUsageConfiguration();
            }
            catch (Exception e)
            {
                SetServiceFaulted();
                LogMessage(String.Concat("UnsubscribePingUsageConfiguration failed: ", e.Message));
                throw;
            }
        }

        public bool SubscribePingUsageConfiguration(IPingUsageConfigurationServiceClient theSubscriber)
        {

            // With no clients, the first call subscribes on the server; a second call sees a count
            // of 1 and only adds. If the server call throws, the client is not added and the
            // exception reaches the caller.
            if (_callback.SubscriberCount == 0)
            {
                SubscribePingUsageConfiguration();
            }
            _callback.AddSubscriber(theSubscriber);
            return true;
        }

        public bool UnsubscribePingUsageConfiguration(IPingUsageConfigurationServiceClient theSubscriber)
        {
            // Removal comes first so the count reflects the client just dropped. With two clients,
            // the first removal leaves 1, and the second reaches 0 and ends the server
            // subscription.
            _callback.RemoveSubscriber(theSubscriber);
            if (_callback.SubscriberCount == 0)
                UnsubscribePingUsageConfiguration();
            return true;
        }
    }
}
