/*
 * Exposes own-ship navigation and motion data to one duplex WCF client by forwarding calls to a
 * located INavigationAndMotion service. On first use within an operation, the target and a
 * callback wrapper around the client's callback channel are created together. Subscribe calls
 * register that wrapper's handlers with the target and attach five change events once.
 * UnsubscribeAll, also run when the service closes, detaches everything and clears both
 * references, so a later call rebuilds them.
 */
using System;
using System.ServiceModel;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;
using Lornevia.TopsideApiContracts.OwnShip;
using Lornevia.TopsideApiDataTypes.OnOff;
using Lornevia.TopsideApiInterfaces.OwnShip;
using Lornevia.WcfUtilities.Intranet;
using Lornevia.WcfUtilities.Server;

namespace Lornevia.SonarTopsideServices
{
    [IntranetServiceBehavior]
    public class NavigationAndMotionServices : ServiceBase, INavigationAndMotionService
    {

        /// <summary>
        /// Created together with _target; a null value is the only signal that both still need
        /// creating.
        /// </summary>
        private NavigationAndMotionServiceCallback _callbackHandler;
        private INavigationAndMotion _target;

        /// <summary>
        /// Guards the lazy creation in CheckInitializeCallback, so concurrent first calls build a
        /// single handler and target.
        /// </summary>
        private readonly object _myLock = new object();
        /// <summary>
        /// Makes AddEvents idempotent: calling SubscribeToMotionData and then
        /// SubscribeToNavigationData attaches the five events once, not twice.
        /// </summary>
        private bool _subscribedToEvents;

        public NavigationAndMotionServices()
        {
            LogMessage("OwnshipServices.CTOR");
        }

        public INavigationAndMotion Target
        {
            get
            {
                // Every use of Target passes through here, so the first call from any operation
                // triggers initialization.
                lock (_myLock)
                {
                    CheckInitializeCallback();
                    return _target;
                }
            }
        }

        /// <summary>
        /// Must run inside a service operation, where OperationContext.Current refers to the
        /// calling client and can supply its callback channel; the constructor runs too early for
        /// that.
        /// </summary>
        private void CheckInitializeCallback()
        {
            if (_callbackHandler == null)
            {
                _callbackHandler = new NavigationAndMotionServiceCallback(OperationContext.Current.GetCallbackChannel<INavigationAndMotionServiceCallback>());
                _target = LocateService<INavigationAndMotion>();
            }
        }

        private NavigationAndMotionServiceCallback CallbackHandler
        {
            get
            {
                lock (_myLock)
                {
                    CheckInitializeCallback();
                    return _callbackHandler;
                }
            }
        }

        protected override void OnServiceClosing()
        {
            LogMessage("NavigationAndMotionServices.OnServiceClosing");
            // Detaches handlers from the located service before dropping the reference.
            UnsubscribeAll();
            _target = null;
        }

        #region Events

        private void AddEvents()
        {
            // The flag is set before attaching, so a second call does nothing even if one of the
            // attachments throws.
            if (!_subscribedToEvents)
            {
                _subscribedToEvents = true;

                Target.TrackLineHistory.ElementAdded += CallbackHandler.TrackLineHistory_ElementAdded;
                Target.TrackLineHistory.HistoryListCleared += CallbackHandler.TrackLineHistory_HistoryListCleared;
                Target.NavigationHistoryLineLengthInMinutesChanged += CallbackHandler.NavigationHistoryLineLengthInMinutesChanged;
                Target.NotifyDraftSensorDataChanged += CallbackHandler.OwnshipDraftSensorUpdateEvent;
                Target.NotifyBottomDepthDataChanged += CallbackHandler.OwnshipBottomDepthUpdateEvent;
            }
        }

        private void RemoveEvents()
        {
            // Checking the field rather than Target keeps this from creating a new target and
            // handler just to detach from it.
            if (_subscribedToEvents && _target != null)
            {
                _subscribedToEvents = false;

                _target.TrackLineHistory.ElementAdded -= CallbackHandler.TrackLineHistory_ElementAdded;
                _target.TrackLineHistory.HistoryListCleared -= CallbackHandler.TrackLineHistory_HistoryListCleared;
                _target.NavigationHistoryLineLengthInMinutesChanged -= CallbackHandler.NavigationHistoryLineLengthInMinutesChanged;
                Target.NotifyDraftSensorDataChanged -= CallbackHandler.OwnshipDraftSensorUpdateEvent;
                Target.NotifyBottomDepthDataChanged -= CallbackHandler.OwnshipBottomDepthUpdateEvent;
            }
        }

        #endregion Events

        /// <summary>
        /// The frequency value is passed through unchanged; how zero is treated is up to the
        /// target.
        /// </summary>
        public void SubscribeToMotionData(uint updateFrequencyMs = 0)
        {
            LogMethodCallInfo("OwnshipServices.SubscribeToMotionData");
            // The handler is registered before AddEvents, so the client receives motion updates
            // even if the events were already attached.
            Target.SubscribeToMotionData(CallbackHandler.OwnshipMotionDataEvent, updateFrequencyMs);
            AddEvents();
        }

        public void SubscribeToNavigationData(uint updateFrequencyMs = 0)
        {
            LogMethodCallInfo("OwnshipServices.SubscribeToNavigationData");
            Target.SubscribeToNavigationData(CallbackHandler.OwnshipNavigationPositionUpdateEvent, updateFrequencyMs);
            AddEvents();
        }

        /// <summary>
        /// Uses the fields rather than the lazy properties. Delegates from method groups compare
        /// equal only when the target object and the method match, so removal needs the same
        /// _callbackHandler instance that was registered.
        /// </summary>
        public void UnsubscribeAll()
        {
            if (_target != null)
            {
                _target.UnsubscribeNavigationData(_callbackHandler.OwnshipNavigationPositionUpdateEvent);
                _target.UnsubscribeMotionData(_callbackHandler.OwnshipMotionDataEvent);
            }
            // Runs before the fields are cleared because RemoveEvents still reads _target and the
            // handler.
            RemoveEvents();
            _callbackHandler = null;
            _target = null;
        }

        public HistoryPoint[] GetNavigationDataHistory(uint minimumStepMs = 0, uint maximumHistoryDurationSec = 0)
        {
            // Both limits are forwarded unchanged; the target decides what zero means.
            return Target.GetNavigationDataHistory(minimumStepMs, maximumHistoryDurationSec);
        }

        public void ClearNavigationDataHistory()
        {
            Target.ClearNavigationDataHistory();
        }

        public Int32 VisibleTrackLineHistoryLengthInMinutes
        {
            // Reading or writing this also triggers lazy initialization on first use.
            get { return Target.VisibleTrackLineHistoryLengthInMinutes; }
            set { Target.VisibleTrackLineHistoryLengthInMinutes = value; }
        }
    }
}
