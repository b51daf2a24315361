/*
 * Wraps the duplex operation control service: ConnectToServer creates a fresh callback object and
 * hands it to Initialize, so server notifications arrive there. Every property read and write, and
 * each subscription call, goes through Service via Get or Set. Local subscribers live in the
 * callback's list. The proxy opens the single server subscription when that list goes from empty
 * to one entry and closes it when the list empties again.
 */
using System;
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.TopsideApiContracts.ApplicationManagement;
using Lornevia.TopsideApiDataTypes.OnOff;
using Lornevia.WcfUtilities.Client;
using Lornevia.WcfUtilities.Intranet;

namespace SonarTopsideProxies.ApplicationManagement
{
    /// <summary>
    /// Proxy of the server's operation control: operation mode, play state, ping mode and interval, replay files
    /// and synchronisation. A failed call is logged, marks the proxy faulted and reads as the type's default.
    /// </summary>
    [ServiceProxyBehavior]
    public class OperationControlServiceProxy : IntranetProxyBase<IOperationControlService>, IOperationControl
    {
        /// <summary>
        /// This is created anew by each ConnectToServer, and the subscribe methods use it, so they
        /// need a connect first. A reconnect starts with an empty subscriber list.
        /// </summary>
        private OperationControlServiceCallback _callback;

        public override void Shutdown()
        {
            Terminate();
        }

        public override void ConnectToServer(string baseAddress)
        {
            // The callback must exist before Initialize, which places it in the duplex channel's
            // InstanceContext.
            _callback = new OperationControlServiceCallback();
            Initialize(_callback, baseAddress);
        }

        public TopsideOperationMode OperationMode
        {
            // Nothing is cached: each read goes through Service. A failure gives 0 for
            // PingInterval or SyncDelay, null for the strings and false for ReplayLoopFiles.
            get { return Get(() => Service.OperationMode, "OperationMode"); }
            set { Set(() => Service.OperationMode = value, "OperationMode"); }
        }

        public TopsidePlayState PlayState
        {
            get { return Get(() => Service.PlayState, "PlayState"); }
            set { Set(() => Service.PlayState = value, "PlayState"); }
        }

        public TopsidePingMode PingMode
        {
            get { return Get(() => Service.PingMode, "PingMode"); }
            set { Set(() => Service.PingMode = value, "PingMode"); }
        }

        public int PingInterval
        {
            get { return Get(() => Service.PingInterval, "PingInterval"); }
            set { Set(() => Service.PingInterval = value, "PingInterval"); }
        }

        public string ReplayFileList
        {
            get { return Get(() => Service.ReplayFileList, "ReplayFileList"); }
            set { Set(() => Service.ReplayFileList = value, "ReplayFileList"); }
        }

        public string ReplayFilesRootFolder
        {
            get { return Get(() => Service.ReplayFilesRootFolder, "ReplayFilesRootFolder"); }
            set { Set(() => Service.ReplayFilesRootFolder = value, "ReplayFilesRootFolder"); }
        }

        public bool ReplayLoopFiles
        {
            get { return Get(() => Service.ReplayLoopFiles, "ReplayLoopFiles"); }
            set { Set(() => Service.ReplayLoopFiles = value, "ReplayLoopFiles"); }
        }

        public TopsideSyncMode SyncMode
        {
            get { return Get(() => Service.SyncMode, "SyncMode"); }
            set { Set(() => Service.SyncMode = value, "SyncMode"); }
        }

        public string SyncPort
        {
            get { return Get(() => Service.SyncPort, "SyncPort"); }
            set { Set(() => Service.SyncPort = value, "SyncPort"); }
        }

        public int SyncDelay
        {
            get { return Get(() => Service.SyncDelay, "SyncDelay"); }
            set { Set(() => Service.SyncDelay = value, "SyncDelay"); }
        }

        /// <summary>
        /// The first local subscriber opens the server subscription; the others share it.
        /// </summary>
        public void SubscribeOperationControlInfo(IOperationControlInfoSubscriber subscriber)
        {
            // Count is read before the add, so only a subscriber that finds the list empty opens
            // the server subscription. If A subscribes, the count is 0 and the server is called;
            // if B then subscribes, the count is 1 and there is no call. The list allows
            // duplicates, so a subscriber added twice is notified twice and must leave twice.
            if (_callback.SubscriberCount == 0)
            {
                Set(() => Service.SubscribeOperationControlInfo(), "SubscribeOperationControlInfo");
            }
            _callback.AddSubscriber(subscriber);
        }

        /// <summary>
        /// The last local subscriber to leave closes the server subscription.
        /// </summary>
        public void UnsubscribeOperationControlInfo(IOperationControlInfoSubscriber subscriber)
        {
            // Removing first lets the last leave see zero. With A and B subscribed, removing A
            // leaves 1 and makes no call; removing B leaves 0 and closes the server subscription.
            _callback.RemoveSubscriber(subscriber);
            if (_callback.SubscriberCount == 0)
            {
                Set(() => Service.UnsubscribeOperationControlInfo(), "UnsubscribeOperationControlInfo");
            }
        }

        private T Get<T>(Func<T> call, string name)
        {
            try
            {
                return call();
            }
            catch (Exception e)
            {
                // Any exception marks the proxy faulted. Since default(T) looks like a real value,
                // only the faulted state shows that the call failed.
                SetServiceFaulted();
                LogMessage("Getting " + name + " failed: " + e.Message);
                return default(T);
            }
        }

        private void Set(Action call, string name)
        {
            try
            {
                call();
            }
            catch (Exception e)
            {
                // The subscription calls go through here too, so a failed subscribe still leaves
                // the local subscriber added.
                SetServiceFaulted();
                LogMessage(name + " failed: " + e.Message);
            }
        }
    }

    /// <summary>
    /// Passes the server's operation control changes to the local subscribers.
    /// </summary>
    internal class OperationControlServiceCallback : ServiceCallbackBase, IOperationControlServiceCallback
    {
        /// <summary>
        /// This has its own lock because subscribers change while server notifications may arrive
        /// concurrently.
        /// </summary>
        private readonly List<IOperationControlInfoSubscriber> _subscribers = new List<IOperationControlInfoSubscriber>();

        public int SubscriberCount
        {
            get { lock (_subscribers) return _subscribers.Count; }
        }

        public void AddSubscriber(IOperationControlInfoSubscriber subscriber)
        {
            lock (_subscribers) _subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(IOperationControlInfoSubscriber subscriber)
        {
            lock (_subscribers) _subscribers.Remove(subscriber);
        }

        private void Notify(Action<IOperationControlInfoSubscriber> change)
        {
            IOperationControlInfoSubscriber[] subscribers;
            // The list is copied under the lock and the subscribers are called outside it, so a
            // subscriber may unsubscribe inside its handler without changing the list being
            // walked.
            lock (_subscribers) subscribers = _subscribers.ToArray();
            foreach (IOperationControlInfoSubscriber subscriber in subscribers)
            {
                change(subscriber);
            }
        }

        public void OperationModeChanged(TopsideOperationMode mode) { Notify(s => s.OperationModeChanged(mode)); }

        public void PlayStateChanged(TopsidePlayState playState) { Notify(s => s.PlayStateChanged(playState)); }

        public void PingModeChanged(TopsidePingMode pingMode) { Notify(s => s.PingModeChanged(pingMode)); }

        public void PingIntervalChanged(int interval) { Notify(s => s.PingIntervalChanged(interval)); }

        public void ReplayFileListChanged(string replayFileList) { Notify(s => s.ReplayFileListChanged(replayFileList)); }

        public void ReplayLoopFilesChanged(bool looping) { Notify(s => s.ReplayLoopFilesChanged(looping)); }

        public void SyncModeChanged(TopsideSyncMode syncMode) { Notify(s => s.SyncModeChanged(syncMode)); }

        public void SyncPortChanged(string syncPort) { Notify(s => s.SyncPortChanged(syncPort)); }

        public void SyncDelayChanged(int syncDelay) { Notify(s => s.SyncDelayChanged(syncDelay)); }

        /// <summary>
        /// The subscriber interface has no such notification, so it is only logged.
        /// </summary>
        public void NotifyOperationModeForcedToInactive(ReasonToForceInactiveMode reason, string additionalInfo)
        {
            LogMessage("Operation mode forced to inactive: " + reason + " " + additionalInfo);
        }
    }
}
