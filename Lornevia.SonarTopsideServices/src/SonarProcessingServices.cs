/*
 * Serves sonar data subscriptions over WCF. On first use the service builds one
 * SonarProcessingServiceCallback and wires it to the client channel, the processing manager, the
 * ping mode manager and the BiteDisplayRepository. The callback opens subscriptions with the
 * processing manager and receives ping start, data and finish notifications. It converts the
 * datasets into contract types with the Initialize helpers, pushes them to the client, and also
 * forwards transceiver status changes. Closing the service terminates the callback, which closes
 * every subscription it recorded.
 */
namespace Lornevia.SonarTopsideServices
{
    using System;
    using System.Collections.Generic;
    using Lornevia.TopsideApiContracts.Processing;
    using Lornevia.CommonAndInterfaces.InteropInterfaces;
    using Lornevia.CommonAndInterfaces.ManagedInterfaces;
    using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
    using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
    using Lornevia.WcfUtilities.Intranet;
    using Lornevia.WcfUtilities.Server;

    /// <summary>
    /// WCF Service class that implements the service contract.
    /// </summary>
    [IntranetServiceBehavior]
    public class SonarProcessingServices : ServiceBase, ISonarProcessingService
    {
        private SonarProcessingServiceCallback _callback;

        public SonarProcessingServices()
            : base()
        {
            LogMessage("SonarProcessingServices.CTOR");
        }

        protected override void OnServiceClosing()
        {
            LogMessage("SonarProcessingServices.OnServiceClosing");

            CheckTerminateCallback();
        }

        public int SubscribeSonarData(string fanName)
        {
            CheckInitializeCallback();
            if (_callback == null)
            {
                // Returns 0 when there is no callback. The callback itself returns -1 when no
                // processing manager was found.
                return 0;
            }

            return _callback.SubscribeSonarData(fanName);
        }

        public bool CloseSonarDataSubscription(int cookie)
        {
            CheckInitializeCallback();
            if (_callback == null)
            {
                return false;
            }

            // The callback's own result is discarded, so this method returns true whenever a
            // callback exists.
            _callback.CloseSonarDataSubscription(cookie);

            return true;
        }

        void CheckInitializeCallback()
        {
            if (_callback != null)
            {
                return;
            }

            _callback = new SonarProcessingServiceCallback(GetWcfChannel<ISonarProcessingServiceClient>());
            _callback.SonarProcessingMgr = LocateService<ISonarProcessingMgr>();
            // Cast with "as", so a ping mode manager that lacks IParameterProviderDN leaves the
            // property null and the audio bearing stays 0.
            _callback.PingModeManager = LocateService<IPingModeManager>() as IParameterProviderDN;
            _callback.BiteDisplayRepository = LocateService<IBiteDisplayRepository>();
        }

        void CheckTerminateCallback()
        {
            if (_callback == null)
            {
                return;
            }

            _callback.Terminate();
            _callback = null;
        }
    }

    /// <summary>
    /// Receives ping progress from the processing manager for each subscription it opened and
    /// forwards it to one client channel. It remembers subscription cookies so Terminate can close
    /// them.
    /// </summary>
    internal class SonarProcessingServiceCallback : IPingProgressSubscriber
    {
        private ISonarProcessingServiceClient _callback;
        private IBiteDisplayRepository _biteDisplayRepository;
        /// <summary>
        /// Cookies of subscriptions opened here and not closed through CloseSonarDataSubscription.
        /// Only positive cookies are added.
        /// </summary>
        private List<int> _cookies = new List<int>();

        internal SonarProcessingServiceCallback(ISonarProcessingServiceClient cb)
        {
            _callback = cb;
        }

        internal ISonarProcessingMgr SonarProcessingMgr { get; set; }

        internal IParameterProviderDN PingModeManager { get; set; }

        internal IBiteDisplayRepository BiteDisplayRepository
        {
            get { return _biteDisplayRepository; }
            set
            {
                // The handler is detached from the old repository before the new one is stored, so
                // replacing or clearing the property never leaves two handlers attached.
                if (_biteDisplayRepository != null)
                {
                    _biteDisplayRepository.TransceiverStatusChangedEvent -= BiteDisplayRepository_TransceiverStatusChangedEvent;
                }

                _biteDisplayRepository = value;

                if (_biteDisplayRepository != null)
                {
                    _biteDisplayRepository.TransceiverStatusChangedEvent += BiteDisplayRepository_TransceiverStatusChangedEvent;   
                }
            }
        }

        private void BiteDisplayRepository_TransceiverStatusChangedEvent(object sender, StatusIntArgs e)
        {
            _callback.NotifyNewTransceiverStatus(e.ParameterValue);
        }

        #region IPingProgressSubscriber Members
        public void NotifyPingStarted(int subscriptionId, object pingInfoDataset, object datasetGroup, string hintPingConfigChangesSinceLastPing)
        {
            try
            {
                // A notification whose group is not an IDatasetGroup is dropped without reaching
                // the client.
                var group = datasetGroup as IDatasetGroup;
                if (group != null)
                {
                    double audioBearing = 0;
                    if (PingModeManager != null)
                    {
                        object vObject;
                        int iStatus;
                        PingModeManager.GetParameter_r("AudioBearing", out vObject, out iStatus);
                        // A negative status keeps the bearing at 0. Otherwise the boxed value must
                        // be a double for the cast to succeed.
                        if (iStatus >= 0)
                        {
                            audioBearing = (double)vObject;
                        }
                    }

                    var dataset = group.GetDatasetByName("ConfigurationDataset") as IPingConfigurationDataset;
                    var configData = new ConfigurationData { ConfigurationHint = hintPingConfigChangesSinceLastPing, AudioBearing = audioBearing };
                    // The configuration dataset is passed to the helper as is, even when the
                    // lookup yields null.
                    configData = TopsideApiExtensions.Initialize(configData, dataset);

                    var pingData = new PingInfoData();
                    pingData = ProcessingExtensionMethods.Initialize(pingData, pingInfoDataset as IPingInfoDataset);

                    _callback.NotifyPingStarted(subscriptionId, pingData, configData);
                }
            }
            catch (Exception ex)
            {
                // An exception ends only this notification. LogMessage below has an empty body, so
                // the message is not recorded.
                LogMessage(ex.Message);
            }
        }

        public void NotifyPingData(int subscriptionId, object dataset)
        {
            try
            {
                if (_callback != null)
                {
                    // The direct cast throws for a dataset that is not an ISampleDataset, and the
                    // catch absorbs it. A null dataset casts to null, and the package goes out
                    // with no sample slots filled.
                    var package = new SonarDataPackage();
                    package = ProcessingExtensionMethods.Initialize(package, (ISampleDataset)dataset);
                    _callback.NotifyNewSonarData(subscriptionId, package);
                }
            }
            catch (Exception ex)
            {
                LogMessage(ex.Message);
            }
        }

        public void NotifyPingFinished(int subscriptionId, object dataset)
        {
            try
            {
                if (_callback != null)
                {
                    // The dataset argument is not used; only the subscription id is reported.
                    _callback.NotifyPingFinnished(subscriptionId);
                }
            }
            catch (Exception ex)
            {
                LogMessage(ex.Message);
            }
        }
        #endregion IPingProgressSubscriber Members

        internal int SubscribeSonarData(string fanName)
        {
            if (SonarProcessingMgr == null)
            {
                return -1;
            }

            // Any name other than "PingInfo" is treated as a fan id, so "3" becomes
            // "FanTvgData,FanID=3".
            if (fanName != "PingInfo")
            {
                fanName = "FanTvgData,FanID=" + fanName;
            }
            int CookieId = SonarProcessingMgr.OpenSubscription(fanName, this);
            // Only positive cookies are recorded for Terminate. Zero or negative results are
            // returned to the caller without tracking.
            if (CookieId > 0)
            {
                _cookies.Add(CookieId);
            }
            return CookieId;
        }

        internal bool CloseSonarDataSubscription(int cookie)
        {
            if (SonarProcessingMgr == null)
            {
                return false;
            }

            // The manager is asked to close the cookie even when it was never recorded here.
            if (_cookies.Contains(cookie))
            {
                _cookies.Remove(cookie);
            }

            SonarProcessingMgr.CloseDataSubscription(cookie);
            return true;
        }

        public void Terminate()
        {
            if (_cookies.Count > 0 && SonarProcessingMgr != null)
            {
                foreach (int cookieId in _cookies)
                {
                    // Each recorded subscription is closed with the manager before the manager
                    // reference is dropped.
                    SonarProcessingMgr.CloseDataSubscription(cookieId);
                }
            }
            // The status event is detached before _callback is cleared, so the handler is not left
            // attached once the client channel is gone.
            BiteDisplayRepository = null;
            _callback = null;
            SonarProcessingMgr = null;
        }

        private static void LogMessage(string message)
        {
        }
    }
}
