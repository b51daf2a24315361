using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Threading;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.DataOutputManagement.SounderOutputMgr.OutputBaseClasses;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using GlobalStringRepository = Lornevia.CommonAndInterfaces.ManagedInterfaces.GlobalStringRepository;
using Lornevia.DataOutputManagement.SounderOutputMgr.DataOutputMakers;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

namespace Lornevia.DataOutputManagement.SounderOutputMgr.DataCollectors
{
    #region class PingConfigurationSubscriber 
    /// <summary>
    /// This class encapsulates the subscription to ping configuration changes
    /// </summary>
    public class PingConfigurationSubscriber : IPingConfigurationSubscriber
    {
        /// <summary>
        /// This method starts the subscription to receive information on ping configuration changes.
        /// </summary>
        /// <param name="locator">Service locator to get needed resources</param>
        public void Start(ServiceLocator locator)
        {
            // -1 marks the frequency as not yet derived; NotifyNewConfiguration works it out only
            // while it is negative.
            SampleFrequency = -1;

            // get the configuration source
            var configurationProvider = 
                locator.LocateService(typeof(IPingModeManager)) as IPingConfigurationProvider;

            if (configurationProvider != null)
            {
                // make the provider aware that we want to subscribe
                configurationProvider.AddPingConfigurationSubscriber(this);
                // get the latest dataset from the provider
                object cfg;
                // The current dataset is pulled right after registering, so the frequency can be
                // known before the first change is pushed.
                configurationProvider.GetCurrentPingConfiguration(out cfg);
                NotifyNewConfiguration(cfg, GlobalStringRepository.ConfigurationDatasetHint.AnyString);

                // IsActive stays false when no provider is found.
                IsActive = true;
            }
        }

        /// <summary>
        /// This method stops the subscription to receive information on ping configuration changes.
        /// </summary>
        /// <param name="locator">Service locator to get needed resources</param>
        public void Stop(ServiceLocator locator)
        {
            var configurationProvider = 
                locator.LocateService(typeof(IPingModeManager)) as IPingConfigurationProvider;

            if (configurationProvider != null)
            {
                configurationProvider.RemovePingConfigurationSubscriber(this);
                IsActive = false;
            }
        }

        /// <summary>
        /// This property indicates, whether the subscription is active
        /// </summary>
        public bool IsActive
        {
            get;
            private set;
        }

        /// <summary>
        /// This property returns the effective sample frequency (derived from first transceiver data)
        /// </summary>
        public double SampleFrequency
        {
            get;
            private set;
        }

        /// <summary>
        /// This property returns the latest ping configuration dataset as received from provider
        /// </summary>
        public IPingConfigurationDataset PingConfigurationDataset
        {
            get;
            private set;
        }

        /// <summary>
        /// This method is used to notify that a new configuration is available
        /// </summary>
        /// <param name="configuration"></param>
        /// <param name="changeHint"></param>
        public void NotifyNewConfiguration(object configuration, string changeHint)
        {
            // each configuration change is emitted by the provider via a call to this method
            var pingConfigDataSet = configuration as IPingConfigurationDataset;
            if (pingConfigDataSet != null)
            {
                // The dataset and the frequency are replaced under the write lock, so readers
                // never see one updated without the other.
                try
                {
                    // get exlusive write access to shared resources (Lock/Unlock pattern)
                    SyncPingConfig.EnterWriteLock();

                    // take over the received dataset
                    PingConfigurationDataset = pingConfigDataSet;

                    // calculate sample frequency
                    if (SampleFrequency < 0.0)
                    {
                        // Only the first transceiver is used, and only when it has at least one
                        // ping configured.
                        var firstTrans = pingConfigDataSet.GetTransceiverByIndex(0);
                        if (firstTrans != null && firstTrans.Value.TxConfig.NoOfPings > 0)
                        {
                            // get configuration from first transceiver
                            var txConfig = firstTrans.Value.TxConfig;
                            var rxConfig = firstTrans.Value.RxConfig;

                            foreach (var fan in rxConfig.Fans)
                            {
                                var sampleInterval = fan.SampleInterval;
                                var txPingId = fan.TxPingId;

                                // For each fan, the first tx ping with a matching Id sets the
                                // value. A later fan overwrites an earlier one, so the last
                                // matching fan wins. Example: decimation 4 with sample interval
                                // 0.001 gives 4000.
                                foreach (var txPing in txConfig.TxPings.Where(ping => ping.Id == txPingId))
                                {
                                    // A sample interval of zero gives infinity, or NaN when
                                    // decimation is also zero, and no exception is thrown.
                                    SampleFrequency = ((double)(txPing.Decimation)) / sampleInterval;
                                    break;
                                }
                            }
                        }
                    }
                }
                finally
                {
                    // release write access to shared resources (Lock/Unlock pattern)
                    SyncPingConfig.ExitWriteLock();
                }
            }
        }

        // synchronize use ping configuration from this class
        // NOTE: Lock/Unlock pattern must take place in single method
        // Reason: .NET 4 supports multiple locks by a single calling thread
        // This means that "hidden" multiple read locks could occur if we call EnterReadLock
        // and don't protect all consecutive read access within the same method
        // Instead use TryEnterReadLock which does not allow multiple locks but returns false in this case
        //          WriteLocks are allowed multiple System-wide.
        internal ReaderWriterLockSlim SyncPingConfig
        {
            get;
        } = new ReaderWriterLockSlim();
    }
    #endregion
    #region class PreInformationCollector

    /// <summary>
    /// This class contains the functiāonality of collecting 
    /// transducer surface depth and speed of sound tagged telegrams.
    /// </summary>
    internal class PreInformationCollector : BaseCollector
    {
        #region Private variables

        /// <summary>
        /// Timer.
        /// </summary>
        private Timer _telegramTimer;

        /// <summary>
        /// The subscriber is shared with the telegram builder, which reads its dataset and
        /// frequency.
        /// </summary>
        private PingConfigurationSubscriber _configurationSubscriber = new PingConfigurationSubscriber();

        /// <summary>
        /// StxtPreInformation object.
        /// </summary>
        private PreInformationTelegram _preInformationTelegram = new PreInformationTelegram();

        /// <summary>
        /// Time, in milliseconds determining how long until first, and thereafter repeated.
        /// Output both needs to be refreshed according to the given time interval, and to support
        /// new subscribers.
        /// </summary>
        private int _telegramIntervalMilliseconds = 1000;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public PreInformationCollector()
        {
            DataTypeName = "PreInformation";
            Name = "PreInformation";
            EnumType = typeof (EnumPreInformation);
        }
        #endregion

        #region overrides of BaseCollector

        /// <summary>
        /// Create a new instance of PreInformationOutput
        /// </summary>
        /// <param name="outputTypeString"></param>
        /// <returns></returns>
        public override IBaseOutput CreateNewOutputDestination(string outputTypeString)
        {
            IBaseOutput returnInstance = new PreInformationOutput();
            SetOutputTypeName(returnInstance, outputTypeString);
            return returnInstance;
        }

        /// <summary>
        /// Get access to server resources.
        /// </summary>
        /// <param name="pUnkRunContext"></param>
        public override void AcquireServices(object pUnkRunContext)
        {
            base.AcquireServices(pUnkRunContext);
            // start configuration subscription
            _configurationSubscriber.Start(ServiceLocator);
            int dueTime = _telegramIntervalMilliseconds;
            // With a period of -1 the timer fires once; the callback re-arms it, so ticks never
            // overlap.
            int period = -1;
            _telegramTimer = new Timer(TelegramTimerCallback, null, dueTime, period);
        }

        /// <summary>
        /// This method disposes resources.
        /// </summary>
        public override void ReleaseServices()
        {
            // The timer is disposed before the subscriber is stopped, so that no tick is queued
            // against a subscriber that has been stopped.
            if (_telegramTimer != null)
            {
                _telegramTimer.Dispose();
                _telegramTimer = null;
            }

            // The subscriber and the telegram are set to null, so this collector cannot start
            // again after release.
            _configurationSubscriber.Stop(ServiceLocator);
            _configurationSubscriber = null;

            _preInformationTelegram = null;

            ServiceLocator = null;

            base.ReleaseServices();
        }

        /// <summary>
        /// This method is called when the timer needs update.
        /// </summary>
        /// <param name="state"></param>
        public void TelegramTimerCallback(object state)
        {
            // Thread-pool threads carry their culture over, so the invariant culture is set to
            // keep the decimal points in the telegram fixed.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

            try
            {
                // With no subscribed outputs, no telegram is built at all.
                if (ListOfOutputDestinations.Count > 0)
                {
                    // get readable description of values 
                    byte[] buffer = _preInformationTelegram.GenerateTelegram(_configurationSubscriber);

                    // write buffer to all destinations
                    foreach (var output in ListOfOutputDestinations)
                    {
                        var iOutput = output?.Output;
                        // The time argument is 0 for status telegrams, because they are not tied
                        // to a ping.
                        iOutput?.WriteBufferToOutput(buffer, 0, true);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged, so that the finally block still re-arms the timer and
                // the status output keeps running.
                MsgLog.LogDebugMessage(ex.Message);
            }
            finally
            {
                // After ReleaseServices the timer is null, so a callback already running does not
                // re-arm it.
                var timer = _telegramTimer;
                if (timer != null)
                {
                    int dueTime = _telegramIntervalMilliseconds;
                    int period = -1;
                    try
                    {
                        timer.Change(dueTime, period);
                    }
                    catch (ObjectDisposedException)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// This method sets the sounder state to opened.
        /// </summary>
        /// <param name="bReplay"></param>
        /// <param name="bstrFiles"></param>
        public override void StartOperation(bool bReplay, string bstrFiles)
        {
            // The state is set to 1 whenever an operation starts, live or replay.
            if (_preInformationTelegram != null)
            {
                _preInformationTelegram.SonarState = 1;
            }
        }

        /// <summary>
        /// This method sets the sounder state to closed.
        /// </summary>
        public override void TerminateOperation()
        {
            if (_preInformationTelegram != null)
            {
                _preInformationTelegram.SonarState = 0;
            }
        }
        #endregion
    }

    #endregion class PreInformationCollector
}
