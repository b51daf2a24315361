/*
 * Base for clients of the navigation and motion service. Subscription and history requests go
 * through Service, and the server's pushed data comes back through one
 * NavigationAndMotionServiceCallback, whose events this class re-exposes. Because that callback is
 * created with the object, handlers can be attached before ConnectToServer, and the same callback
 * is handed to Initialize on each connect. The subscribe and history-fetch methods log failures
 * and mark the service faulted; the other members let exceptions reach the caller.
 */
using System;
using Lornevia.CommonAndInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Environment;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.NavigationAndMotion;
using Lornevia.TopsideApiContracts.OwnShip;
using Lornevia.WcfUtilities.Base;
using Lornevia.WcfUtilities.Intranet;

namespace SonarTopsideProxies.Ownship
{
    [ServiceProxyBehavior]
    public abstract class NavigationAndMotionServiceProxy : IntranetProxyBase<INavigationAndMotionService>
    {
        /// <summary>
        /// The callback is created once with the proxy and never replaced, so handlers attached
        /// through the event accessors below stay attached across reconnects.
        /// </summary>
        private NavigationAndMotionServiceCallback _callback = new NavigationAndMotionServiceCallback();

        public override void Shutdown()
        {
            // Server-side subscriptions are ended through Service before Terminate is called.
            UnsubscribeAll();
            Terminate();
        }

        public override void ConnectToServer(string baseAddress)
        {
            Initialize(_callback, baseAddress);
        }

        /// <summary>
        /// updateFrequencyMs is passed to the service unchanged, including the default of 0.
        /// </summary>
        public void SubscribeToMotionData(uint updateFrequencyMs=0)
        {
            try
            {
                Service.SubscribeToMotionData(updateFrequencyMs);
            }
            catch (Exception e)
            {
                SetServiceFaulted();
                LogMessage(String.Concat("SubscribeToMotionData failed: ", e.Message));
            }
        }

        public void SubscribeToNavigationData(uint updateFrequencyMs=0)
        {
            try
            {
                Service.SubscribeToNavigationData(updateFrequencyMs);
            }
            catch (Exception e)
            {
                SetServiceFaulted();
                LogMessage(String.Concat("SubscribeToNavigationData failed: ", e.Message));
            }
        }

        public HistoryPoint[] GetNavigationDataHistory(uint minimumStepMs = 0, uint maximumHistoryDurationSec = 0)
        {
            try
            {
                return Service.GetNavigationDataHistory(minimumStepMs, maximumHistoryDurationSec);
            }
            catch (Exception e)
            {
                SetServiceFaulted();
                LogMessage(String.Concat("GetNavigationDataHistory failed: ", e.Message));
            }

            // After a failure an empty array comes back, so callers can iterate the result without
            // a null check.
            return new HistoryPoint[0];
        }

        public void ClearNavigationDataHistory()
        {
            Service.ClearNavigationDataHistory();
        }

        public int VisibleTrackLineHistoryLengthInMinutes
        {
            get { return Service.VisibleTrackLineHistoryLengthInMinutes; }
            set { Service.VisibleTrackLineHistoryLengthInMinutes = value;}
        }

        /// <summary>
        /// Shutdown also calls this, so an exception thrown here propagates out of Shutdown as
        /// well.
        /// </summary>
        public void UnsubscribeAll()
        {
            Service.UnsubscribeAll();
        }

        /// <summary>
        /// Adding or removing a handler goes straight to the callback's event, so this proxy keeps
        /// no handler list of its own. The four internal events are visible only inside this
        /// assembly.
        /// </summary>
        internal event Action<MotionDataWithTimeStamp> NotifyMotionDataChanged
        {
            add { _callback.NotifyMotionDataChanged += value; }
            remove { _callback.NotifyMotionDataChanged -= value; }
        }

        internal event Action<NavigationDataWithTimeStamp> NotifyNavigationDataChanged
        {
            add { _callback.NotifyNavigationDataChanged += value; }
            remove { _callback.NotifyNavigationDataChanged -= value; }
        }

        internal event Action<DraftSensorDataWithTimeStamp> NotifyDraftSensorData
        {
            add { _callback.NotifyDraftSensorData += value; }
            remove { _callback.NotifyDraftSensorData -= value; }
        }

        internal event Action<BottomDepthDataWithTimeStamp> NotifyBottomDepthData
        {
            add { _callback.NotifyBottomDepthData += value; }
            remove { _callback.NotifyBottomDepthData -= value; }
        }

        /// <summary>
        /// Unlike the data events above, the history and track line events are public, so code
        /// outside this assembly can attach to them.
        /// </summary>
        public event Action<HistoryPoint> NotifyNavigationDataHistoryElementAdded {
            add { _callback.NotifyNavigationDataHistoryElementAdded += value; }
            remove { _callback.NotifyNavigationDataHistoryElementAdded -= value; }
        }

        public event Action NotifyNavigationDataHistoryCleared
        {
            add { _callback.NotifyNavigationDataHistoryCleared += value; }
            remove { _callback.NotifyNavigationDataHistoryCleared -= value; }
        }

        public event Action<int> NotifyVisibleTrackLineHistoryLengthInMinutesChanged
        {
            add { _callback.NotifyVisibleTrackLineHistoryLengthInMinutesChanged += value; }
            remove { _callback.NotifyVisibleTrackLineHistoryLengthInMinutesChanged -= value; }
        }
    }
}
