/*
 * Lets a duplex WCF client start, stop, restart, shut down and poll transceiver units and receive
 * their events. OnOffServices creates one OnOffServicesCallback in its constructor, pairing the
 * client's callback channel with a lazily located IOnOffManager. That callback keeps one
 * TransceiverUnitProxy per unit name, built from the manager's start-up data. Any command on a
 * unit first creates and subscribes that unit's proxy if it is missing. Closing the service
 * unsubscribes every proxy and drops both the callback and the manager.
 */
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;
using Lornevia.TopsideApiContracts.ApplicationManagement;
using Lornevia.TopsideApiDataTypes.OnOff;
using Lornevia.WcfUtilities.Intranet;
using Lornevia.WcfUtilities.Server;

namespace Lornevia.SonarTopsideServices
{
    [IntranetServiceBehavior]
    public class OnOffServices : ServiceBase, IOnOffService
    {
        /// <summary>
        /// Filled on first read of OnOffManager and cleared on close.
        /// </summary>
        private IOnOffManager _onOffManager;
        /// <summary>
        /// Holds per-unit proxies for this client and is null only after close.
        /// </summary>
        private OnOffServicesCallback _callback;

        /// <summary>
        /// Builds the callback at construction, so the unit commands can use _callback without a
        /// null check.
        /// </summary>
        public OnOffServices()
        {
            LogMessage("OnOffServices.CTOR");
            CheckInitializeCallback();
        }

        public void SetSystemReadyState(SystemReadyState systemReadyState)
        {
            // If the lookup returns null, the command is skipped, and the next read of
            // OnOffManager tries the lookup again.
            if (OnOffManager != null)
            {
                OnOffManager.SetSystemReadyState(systemReadyState);
            }
        }

        public void StartTransceiverUnit(TransceiverUnitName transceiverUnitName)
        {
            // Asking for the adapter also creates the unit's proxy and subscribes its events when
            // none exists yet, so a first Start call also begins event delivery.
            var onOffAdapter = _callback.GetOnOffAdapter(transceiverUnitName);
            // Skips the command when the proxy holds no adapter.
            if (onOffAdapter != null)
            {
                onOffAdapter.Start();
            }
        }

        public void RestartTransceiverUnit(TransceiverUnitName transceiverUnitName)
        {
            var onOffAdapter = _callback.GetOnOffAdapter(transceiverUnitName);
            if (onOffAdapter != null)
            {
                onOffAdapter.Restart();
            }
        }

        public void StopTransceiverUnit(TransceiverUnitName transceiverUnitName)
        {
            var onOffAdapter = _callback.GetOnOffAdapter(transceiverUnitName);
            if (onOffAdapter != null)
            {
                onOffAdapter.Stop();
            }
        }

        public void ShutdownTransceiverUnit(TransceiverUnitName transceiverUnitName)
        {
            var onOffAdapter = _callback.GetOnOffAdapter(transceiverUnitName);
            if (onOffAdapter != null)
            {
                onOffAdapter.Shutdown();
            }
        }

        /// <summary>
        /// Only asks the unit for its state; any result reaches the client through the proxy's
        /// state event, not a return value.
        /// </summary>
        public void PollTransceiverUnitState(TransceiverUnitName transceiverUnitName)
        {
            var onOffAdapter = _callback.GetOnOffAdapter(transceiverUnitName);
            if (onOffAdapter != null)
            {
                onOffAdapter.PollState();
            }
        }

        public void SubscribeTransceiverUnitEvents(TransceiverUnitName transceiverUnitName)
        {
            LogMethodCallInfo("OnOffServices.SubscribeTransceiverUnitEvents");
            // Creates the proxy if needed; a repeated call for the same unit leaves its handlers
            // attached once.
            _callback.SubscribeTransceiverUnitEvents(transceiverUnitName);
            CheckInitializeCallback();
        }

        public void UnsubscribeTransceiverUnitEvents(TransceiverUnitName transceiverUnitName)
        {
            LogMethodCallInfo("OnOffServices.UnsubscribeTransceiverUnitEvents");
            // Detaches events but keeps the proxy, so later commands reuse the same adapter.
            _callback.UnsubscribeTransceiverUnitEvents(transceiverUnitName);
        }

        /// <summary>
        /// Detaches all proxies and drops the manager, so a later lookup starts fresh.
        /// </summary>
        protected override void OnServiceClosing()
        {
            LogMessage("OnOffServices.OnServiceClosing");
            CheckTerminateCallback();
            _onOffManager = null;
        }

        private void CheckTerminateCallback()
        {
            if (_callback == null) return;

            // Unsubscribes every proxy before the reference is dropped, so adapters stop raising
            // events into this client's channel.
            _callback.Terminate();
            _callback = null;
        }

        private void CheckInitializeCallback()
        {
            if (_callback != null) return;

            _callback = new OnOffServicesCallback(GetWcfChannel<IOnOffServiceCallback>(), OnOffManager);
        }

        private IOnOffManager OnOffManager
        {
            // The ?? assignment locates the manager once and caches it; a null result is not
            // cached and is looked up again on the next read.
            get { return _onOffManager ?? (_onOffManager = LocateService<IOnOffManager>()); }
        }

    }

    /// <summary>
    /// Owns the proxies of one client session, keyed by unit name, with at most one proxy per name.
    /// </summary>
    class OnOffServicesCallback
    {
        private readonly IOnOffServiceCallback _callback;
        private readonly IOnOffManager _onOffManager;
        private readonly Dictionary<TransceiverUnitName, TransceiverUnitProxy> _transceiverUnitProxies = new Dictionary<TransceiverUnitName, TransceiverUnitProxy>();

        internal OnOffServicesCallback(IOnOffServiceCallback callback, IOnOffManager onOffManager)
        {
            _callback = callback;
            _onOffManager = onOffManager;
        }

        internal IOnOffAdapter GetOnOffAdapter(TransceiverUnitName transceiverUnitName)
        {
            // A first request for an unknown unit builds its proxy and attaches its events before
            // the adapter is returned, so the indexer below finds the key.
            if (!_transceiverUnitProxies.ContainsKey(transceiverUnitName))
                SubscribeTransceiverUnitEvents(transceiverUnitName);

            return _transceiverUnitProxies[transceiverUnitName].OnOffAdapter;
        }

        internal void SubscribeTransceiverUnitEvents(TransceiverUnitName transceiverUnitName)
        {
            TransceiverUnitProxy transceiverUnitProxy;

            if (!_transceiverUnitProxies.ContainsKey(transceiverUnitName))
            {
                // The manager is asked for the unit's adapter by the enum's name string.
                transceiverUnitProxy = new TransceiverUnitProxy(
                    transceiverUnitName,
                    _callback,
                    _onOffManager.GetStartUpData(transceiverUnitName.ToString()));
                _transceiverUnitProxies.Add(transceiverUnitName, transceiverUnitProxy);
            }
            else
            {
                transceiverUnitProxy = _transceiverUnitProxies[transceiverUnitName];
            }
            // Runs for both new and existing proxies; the proxy's own flag keeps the handlers from
            // being attached twice.
            transceiverUnitProxy.SubscribeTransceiverUnitEvents();
        }

        internal void UnsubscribeTransceiverUnitEvents(TransceiverUnitName transceiverUnitName)
        {
            // Unknown units are ignored rather than throwing.
            if (_transceiverUnitProxies.ContainsKey(transceiverUnitName))
            {
                _transceiverUnitProxies[transceiverUnitName].UnsubscribeTransceiverUnitEvents();
            }
        }

        internal void Terminate()
        {
            // Entries stay in the dictionary; only their event handlers are removed.
            foreach (var transceiverUnitProxy in _transceiverUnitProxies)
            {
                transceiverUnitProxy.Value.UnsubscribeTransceiverUnitEvents();
            }
        }

    }

}
