/*
 * Exposes ping administration, ping configuration and ping usage operations to remote clients by
 * delegating to three provider objects located when the instance is built, and relays the
 * providers' change notifications back to the client. Reads run synchronously against a provider,
 * while most writes are queued to the thread pool and answered at once with a fixed result. A
 * client first calls one of the three Subscribe methods, which obtains the matching callback
 * channel and registers this instance with the provider. From then on, the provider's calls into
 * the Notify methods are forwarded over that channel. OnServiceClosing undoes each subscription
 * that still holds a channel and then drops every reference.
 */
using System;
using System.Threading;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.TopsideApiContracts.PingManagement;
using Lornevia.WcfUtilities.Intranet;
using Lornevia.WcfUtilities.Server;

namespace Lornevia.SonarTopsideServices
{
    [IntranetServiceBehavior]
    public class PingModeManagerServices : ServiceBase, IPingAdministrationService, IPingAdministrationServiceClient, IPingConfigurationService, IPingConfigurationServiceClient, IPingUsageConfigurationService, IPingUsageConfigurationServiceClient
    {
        /// <summary>
        /// Provider references are filled by the constructor and set to null by OnServiceClosing.
        /// The queued write methods copy them into locals first, so work already queued keeps its
        /// provider even if closing clears the field.
        /// </summary>
        private IPingAdministration _pingAdministration;
        private IPingConfiguration _pingConfiguration;
        private IPingUsage _pingUsage;
        /// <summary>
        /// There is one callback channel per subscription area. A non-null value marks that area as
        /// subscribed, and it gates both Notify forwarding and the unsubscribe done on closing.
        /// </summary>
        private IPingAdministrationServiceCallback _administrationCallback;
        private IPingConfigurationServiceCallback _configurationCallback;
        private IPingUsageConfigurationServiceCallback _usageCallback;

        /// <summary>
        /// All three providers are resolved up front, and members that dereference a provider field
        /// directly rely on it having been found here.
        /// </summary>
        public PingModeManagerServices()
        {
            LogMessage("PingModeManagerServices.CTOR", 0);
            _pingAdministration = LocateService<IPingAdministration>();
            _pingConfiguration = LocateService<IPingConfiguration>();
            _pingUsage = LocateService<IPingUsage>();
        }

        /// <summary>
        /// This only unsubscribes from providers whose channel is still held, so a client that
        /// never subscribed, or already unsubscribed, causes no provider call. The provider null
        /// checks also cover a second close after the fields were cleared.
        /// </summary>
        protected override void OnServiceClosing()
        {
            LogMessage("PingModeManagerServices.OnServiceClosing", 0);
            if (_administrationCallback != null && _pingAdministration != null)
            {
                _pingAdministration.UnsubscribePingAdministration(this);
            }
            if (_configurationCallback != null && _pingConfiguration != null)
            {
                _pingConfiguration.UnsubscribePingConfigurationChanges(this);
            }
            if (_usageCallback != null && _pingUsage != null)
            {
                _pingUsage.UnsubscribePingUsageConfiguration(this);
            }

            _pingAdministration = null;
            _pingConfiguration = null;
            _pingUsage = null;

            _administrationCallback = null;
            _configurationCallback = null;
            _usageCallback = null;
        }

        #region IPingAdministrationService Members

        /// <summary>
        /// The add is queued and string.Empty is returned right away, so the return value carries
        /// no result of the add. An exception thrown by the provider occurs on the pool thread, not
        /// in this caller.
        /// </summary>
        public string AddPing(string transceiverName, string pingName)
        {
            var pingAdministration = _pingAdministration;
            ThreadPool.QueueUserWorkItem(state =>
            {
                pingAdministration.AddPing(transceiverName, pingName);
            });

            return string.Empty;
        }

        /// <summary>
        /// This follows the same queued pattern as AddPing: true only means the delete was queued.
        /// </summary>
        public bool DeletePing(string pingName)
        {
            var pingAdministration = _pingAdministration;
            ThreadPool.QueueUserWorkItem(state =>
            {
                pingAdministration.DeletePing(pingName);
            });

            return true;
        }

        /// <summary>
        /// MovePingBack and MovePingForward return true once the move is queued, and the reordering
        /// itself happens later on a pool thread.
        /// </summary>
        public bool MovePingBack(string pingName)
        {
            var pingAdministration = _pingAdministration;
            ThreadPool.QueueUserWorkItem(state => { pingAdministration.MovePingBack(pingName);} );
            return true;
        }

        public bool MovePingForward(string pingName)
        {
            var pingAdministration = _pingAdministration;
            ThreadPool.QueueUserWorkItem(state => { pingAdministration.MovePingForward(pingName); });
            return true;
        }

        public TransceiverPingInfo[] GetPingTypes()
        {
            return _pingAdministration.GetPingTypes();
        }

        /// <summary>
        /// Although it sits among the administration members, this property reads and writes the
        /// configuration provider, and its setter runs synchronously rather than being queued.
        /// </summary>
        public string SelectedPingName
        {
            get { return _pingConfiguration.SelectedPingName; }
            set { _pingConfiguration.SelectedPingName = value; }
        }

        public PingTxDelay[] GetPingTxDelays()
        {
            return _pingAdministration.GetPingTxDelays();
        }

        public string[] DatasetNames
        {
            get { return _pingAdministration.DatasetNames; }
        }

        public string[] FanNames
        {
            get { return _pingAdministration.FanNames; }
        }

        #endregion

        #region Subscription

        /// <summary>
        /// An existing channel from an earlier subscribe is reused. If no channel is obtained, the
        /// &amp;&amp; stops before the provider is touched and false is returned. Each call that
        /// does have a channel registers this instance with the provider again.
        /// </summary>
        public bool SubscribePingAdministration()
        {
            if (_administrationCallback == null)
                _administrationCallback = GetWcfChannel<IPingAdministrationServiceCallback>();
            return _administrationCallback != null && _pingAdministration.SubscribePingAdministration(this);
        }

        /// <summary>
        /// Clearing the channel first makes the Notify methods drop any notification that arrives
        /// while the provider is being unsubscribed.
        /// </summary>
        public bool UnsubscribePingAdministration()
        {
            _administrationCallback = null;
            return _pingAdministration.UnsubscribePingAdministration(this);
        }

        #endregion

        #region IPingAdministrationServiceClient Members

        /// <summary>
        /// This administration-client notification is relayed to both administration and
        /// configuration subscribers, so a client subscribed only to configuration changes still
        /// receives Tx configuration updates.
        /// </summary>
        public void NotifyPingTxConfigurationUpdated(PingTxConfigurations pingTxConfigurations, string hint)
        {
            if (_administrationCallback != null)
                RunMethod(() => _administrationCallback.NotifyPingTxConfigurationUpdated(pingTxConfigurations, hint), "NotifyPingTxConfigurationUpdated failed: ");
            if (_configurationCallback != null)
                RunMethod(() => _configurationCallback.NotifyPingTxConfigurationUpdated(pingTxConfigurations, hint), "NotifyPingTxConfigurationUpdated failed: ");
        }

        public void NotifyAvailableFansUpdated(string[] availableFans)
        {
            if (_administrationCallback != null)
                RunMethod(() => _administrationCallback.NotifyAvailableFansUpdated(availableFans), "NotifyAvailableFansUpdated failed: ");
        }

        public void NotifyTxDelaysUpdated(PingTxDelay[] pingTxDelays)
        {
            if (_administrationCallback != null)
                RunMethod(() => _administrationCallback.NotifyTxDelaysUpdated(pingTxDelays), "NotifyTxDelaysUpdated failed: ");
        }

        #endregion

        #region IPingConfigurationService Members

        /// <summary>
        /// The update is queued like the administration writes, so true only means it was queued. A
        /// GetPingTxConfigurations issued right after can still return the earlier configuration.
        /// </summary>
        public bool UpdatePingTxConfiguration(PingTxConfigurations pingTxConfigurations, string hint)
        {
            var pingConfiguration = _pingConfiguration;
            ThreadPool.QueueUserWorkItem(state => { pingConfiguration.UpdatePingTxConfiguration(pingTxConfigurations, hint); });
            return true;
        }

        public PingTxConfigurations GetPingTxConfigurations()
        {
            return _pingConfiguration.GetPingTxConfigurations();
        }

        public bool UpdatePingRxConfiguration(PingRxConfigurations pingRxConfigurations, string hint)
        {
            return false;
        }

        public PingRxConfigurations GetPingRxConfigurations()
        {
            return null;
        }

        public bool UpdateTransceiverBasedRxConfiguration(TransceiverBasedRxConfigurations transceiversBasedRxConfiguration, string hint)
        {
            var pingConfiguration = _pingConfiguration;
            ThreadPool.QueueUserWorkItem(state => { pingConfiguration.UpdateTransceiverBasedRxConfiguration(transceiversBasedRxConfiguration, hint); });
            return true;
        }

        public TransceiverBasedRxConfigurations GetTransceiverBasedRxConfiguration()
        {
            return _pingConfiguration.GetTransceiverBasedRxConfiguration();
        }

        public RxConfigurationMode GetCurrentRxConfigurationMode()
        {
            return _pingConfiguration.GetCurrentRxConfigurationMode();
        }

        /// <summary>
        /// When the configuration provider also implements IPingConfigurationProvider, the result
        /// is built here from its current dataset instead of calling the provider's
        /// GetFanConfiguration.
        /// </summary>
        public ConfigurationData GetFanConfiguration()
        {
            IPingConfigurationProvider configurationProvider = _pingConfiguration as IPingConfigurationProvider;
            if (configurationProvider != null)
            {
                // This default is kept when no parameter provider exists or its status is
                // negative. For example, a status of -1 leaves AudioBearing at 0, while status 0
                // with a boxed 12.5 gives 12.5.
                double bearingHcs = 0;
                Object currentDataset;

                IParameterProviderDN parameterProvider = _pingConfiguration as IParameterProviderDN;
                if (parameterProvider != null)
                {
                    Object parameterValue;
                    int status;
                    // The unboxing cast below needs the parameter value to be a boxed double, and
                    // any other boxed type throws InvalidCastException.
                    parameterProvider.GetParameter_r("AudioBearing", out parameterValue, out status);
                    if (status >= 0)
                        bearingHcs = (double)parameterValue;
                }
                // currentDataset receives the current dataset and is cast to IPingConfigurationDataset
                // below, so the provider must hand back that type or the cast throws.
                configurationProvider.GetCurrentPingConfiguration(out currentDataset);

                // ConfigurationHint is fixed to "Any" on this path. The client receives whatever
                // Initialize returns after it is given the current dataset.
                return new ConfigurationData { ConfigurationHint = "Any", AudioBearing = bearingHcs }.Initialize((IPingConfigurationDataset)currentDataset);
            }

            // Providers without IPingConfigurationProvider build the fan configuration themselves.
            return _pingConfiguration.GetFanConfiguration();
        }

        /// <summary>
        /// This follows the same channel-reuse and short-circuit rules as
        /// SubscribePingAdministration, applied to the configuration provider.
        /// </summary>
        public bool SubscribePingConfigurationChanges()
        {
            if (_configurationCallback == null)
                _configurationCallback = GetWcfChannel<IPingConfigurationServiceCallback>();
            return _configurationCallback != null && _pingConfiguration.SubscribePingConfigurationChanges(this);
        }

        public bool UnsubscribePingConfigurationChanges()
        {
            _configurationCallback = null;
            return _pingConfiguration.UnsubscribePingConfigurationChanges(this);
        }

        /// <summary>
        /// The bearing and tilt setters return nothing and only queue their work, so the caller
        /// gets no signal of success or failure.
        /// </summary>
        public void SetBearing(string pingName, double bearingHcs)
        {
            var pingConfiguration = _pingConfiguration;
            ThreadPool.QueueUserWorkItem(state =>pingConfiguration.SetBearing(pingName, bearingHcs));
        }

        public void SetTilt(string pingName, double tiltHcs)
        {
            var pingConfiguration = _pingConfiguration;
            ThreadPool.QueueUserWorkItem(state => pingConfiguration.SetTilt(pingName, tiltHcs));
        }

        public void SetBearingAndTilt(string pingName, double bearingHcs, double tiltHcs)
        {
            var pingConfiguration = _pingConfiguration;
            ThreadPool.QueueUserWorkItem(state => pingConfiguration.SetBearingAndTilt(pingName, bearingHcs, tiltHcs));
        }

        public void SetAudioBearing(double bearingHcs)
        {
            var pingConfiguration = _pingConfiguration;
            ThreadPool.QueueUserWorkItem(state => pingConfiguration.SetAudioBearing(bearingHcs));
        }

        public void SetAudioTilt(double tiltHcs)
        {
            var pingConfiguration = _pingConfiguration;
            ThreadPool.QueueUserWorkItem(state => pingConfiguration.SetAudioTilt(tiltHcs));
        }

        public string GetStatusText()
        {
            return _pingConfiguration.StatusText;
        }

        #endregion

        #region IPingConfigurationServiceClient Members

        /// <summary>
        /// Unlike the RunMethod-based notifications, these three log the failure and then rethrow,
        /// so an exception from the client channel propagates to whoever invoked the notification.
        /// </summary>
        public void NotifyPingRxConfigurationUpdated(PingRxConfigurations pingRxConfigurations, string hint)
        {
            if (_configurationCallback != null)
            {
                try
                {
                    _configurationCallback.NotifyPingRxConfigurationUpdated(pingRxConfigurations, hint);
                }
                catch (Exception e)
                {
                    LogMessage("NotifyPingRxConfigurationUpdated failed: " + e.Message, 0);
                    throw;
                }
            }
        }

        public void NotifyTransceiverBasedRxConfigurationUpdated(TransceiverBasedRxConfigurations transceiversBasedRxConfiguration, string hint)
        {
            if (_configurationCallback != null)
            {
                try
                {
                    _configurationCallback.NotifyTransceiverBasedRxConfigurationUpdated(transceiversBasedRxConfiguration, hint);
                }
                catch (Exception e)
                {
                    LogMessage("NotifyTransceiverBasedRxConfigurationUpdated failed: " + e.Message, 0);
                    throw;
                }
            }
        }

        public void NotifyFanConfigurationUpdated(ConfigurationData configuration, string hint)
        {
            if (_configurationCallback != null)
            {
                try
                {
                    _configurationCallback.NotifyFanConfigurationUpdated(configuration, hint);
                }
                catch (Exception e)
                {
                    LogMessage("NotifyFanConfigurationUpdated failed: " + e.Message, 0);
                    throw;
                }
            }
        }

        #endregion

        #region IPingUsageConfigurationService Members

        /// <summary>
        /// The update is queued, so true only means it was accepted for the pool thread.
        /// </summary>
        public bool UpdatePingProfilingUsageConfiguration(PingProfilingUsageConfiguration[] pingProfilingUsageConfigurations)
        {
            var pingUsage = _pingUsage;
            ThreadPool.QueueUserWorkItem(state => pingUsage.UpdatePingProfilingUsageConfiguration(pingProfilingUsageConfigurations));
            return true;
        }

        public PingProfilingUsageConfiguration[] GetProfilingUsageConfigurations()
        {
            return _pingUsage.GetProfilingUsageConfigurations();
        }

        /// <summary>
        /// The getter reads the provider synchronously while the setter is queued, so a get issued
        /// right after a set can still return the previous array.
        /// </summary>
        public string[] DataSet4Tracking
        {
            get { return _pingUsage.DataSet4Tracking; }
            set { var pingUsage = _pingUsage; ThreadPool.QueueUserWorkItem(state => pingUsage.DataSet4Tracking = value); }
        }

        public string[] DataSet4ObjectAlarm
        {
            get { return _pingUsage.DataSet4ObjectAlarm; }
            set { var pingUsage = _pingUsage; ThreadPool.QueueUserWorkItem(state => pingUsage.DataSet4ObjectAlarm = value); }
        }

        /// <summary>
        /// This follows the same channel-reuse and short-circuit rules as the other two subscribe
        /// methods.
        /// </summary>
        public bool SubscribePingUsageConfiguration()
        {
            if (_usageCallback == null)
                _usageCallback = GetWcfChannel<IPingUsageConfigurationServiceCallback>();
            return _usageCallback != null && _pingUsage.SubscribePingUsageConfiguration(this);
        }

        public bool UnsubscribePingUsageConfiguration()
        {
            _usageCallback = null;
            return _pingUsage.UnsubscribePingUsageConfiguration(this);
        }

        #endregion

        #region IPingUsageConfigurationServiceClient Members

        /// <summary>
        /// Usage notifications are forwarded only while a usage channel is held, and each goes
        /// through RunMethod with its own failure-message prefix.
        /// </summary>
        public void NotifyPingProfilingUsageUpdated(PingProfilingUsageConfiguration[] pingProfilingUsageConfigurations)
        {
            if (_usageCallback != null)
            {
                RunMethod(() => _usageCallback.NotifyPingProfilingUsageUpdated(pingProfilingUsageConfigurations), "NotifyPingProfilingUsageUpdated failed: ");
            }
        }

        public void NotifyPingTrackingUsageUpdated(string[] pingTrackingUsageConfigurations)
        {
            if (_usageCallback != null)
            {
                RunMethod(() => _usageCallback.NotifyPingTrackingUsageUpdated(pingTrackingUsageConfigurations), "NotifyPingTrackingUsageUpdated failed: ");
            }
        }

        public void NotifyPingObjectAlarmUsageUpdated(string[] pingObjectAlarmUsageConfigurations)
        {
            if (_usageCallback != null)
            {
                RunMethod(() => _usageCallback.NotifyPingObjectAlarmUsageUpdated(pingObjectAlarmUsageConfigurations), "NotifyPingObjectAlarmUsageUpdated failed: ");
            }
        }

        #endregion
    }
}
