/*
 * Relays operation-control change notifications from an IOperationControl to one client callback.
 * OperationControl is set after construction, and SubscribeOperationControlInfo then registers
 * this handler as a subscriber. Each notification method passes its arguments unchanged to the
 * callback method of the same name through ServiceBase.RunMethod. Terminate unsubscribes the
 * handler, and while OperationControl is null, subscribing and unsubscribing do nothing.
 */
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.WcfUtilities.Server;

namespace Lornevia.SonarTopsideServices
{
    /// <summary>
    /// Interface that does subscription and updates OperationControl-callback on operation changes.
    /// </summary>
    class OperationControlServiceCallbackHandler : IOperationControlInfoSubscriber
    {
        /// <summary>
        /// Client callback that receives every forwarded notification; it is fixed at construction.
        /// </summary>
        readonly TopsideApiContracts.ApplicationManagement.IOperationControlServiceCallback _callback;

        /// <summary>
        /// The callback is stored as given, with no null check.
        /// </summary>
        internal OperationControlServiceCallbackHandler(TopsideApiContracts.ApplicationManagement.IOperationControlServiceCallback cb)
        {
            _callback = cb;
        }

        /// <summary>
        /// Subscribe and unsubscribe act on whatever value this holds when they are called, so
        /// replacing it while subscribed sends the unsubscribe to the new instance.
        /// </summary>
        internal IOperationControl OperationControl { get; set; }

        internal void SubscribeOperationControlInfo()
        {
            // A null OperationControl makes subscribing a silent no-op, so the handler then gets
            // no notifications.
            if (OperationControl != null)
            {
                OperationControl.SubscribeOperationControlInfo(this);
            }

        }

        internal void UnsubscribeOperationControlInfo()
        {
            if (OperationControl != null)
            {
                OperationControl.UnsubscribeOperationControlInfo(this);
            }
        }

        /// <summary>
        /// Ending the handler only unsubscribes it; the callback reference is kept.
        /// </summary>
        internal void Terminate()
        {
            UnsubscribeOperationControlInfo();
        }

        /// <summary>
        /// Message to ourselves
        /// </summary>
        static void LogMessage(string message)
        {
           
        }
        #region interface implementation IOperationControlInfoSubscriber

        /// <inheritdoc />
        public void OperationModeChanged(TopsideOperationMode mode)
        {
            // The lambda lets ServiceBase.RunMethod make the callback call, and the string names
            // that call for its failure message.
            ServiceBase.RunMethod(() => _callback.OperationModeChanged(mode), "OperationModeChanged failed: ");

        }

        /// <inheritdoc />
        public void PlayStateChanged(TopsidePlayState playState)
        {
            ServiceBase.RunMethod(() => _callback.PlayStateChanged(playState), "PlayStateChanged failed: ");

        }

        /// <inheritdoc />
        public void PingModeChanged(TopsidePingMode pingMode)
        {
            ServiceBase.RunMethod(() => _callback.PingModeChanged(pingMode), "PingModeChanged failed: ");

        }

        /// <inheritdoc />
        public void PingIntervalChanged(int interval)
        {
            ServiceBase.RunMethod(() => _callback.PingIntervalChanged(interval), "PingIntervalChanged failed: ");
        }

        /// <inheritdoc />
        public void ReplayFileListChanged(string replayFileList)
        {
            ServiceBase.RunMethod(() => _callback.ReplayFileListChanged(replayFileList), "ReplayFileListChanged failed: ");

        }

        /// <inheritdoc />
        public void ReplayLoopFilesChanged(bool looping)
        {
            ServiceBase.RunMethod(() => _callback.ReplayLoopFilesChanged(looping), "ReplayLoopFilesChanged failed: ");

        }
        /// <inheritdoc />
        public void SyncModeChanged(TopsideSyncMode syncMode)
        {
            ServiceBase.RunMethod(() => _callback.SyncModeChanged(syncMode), "SyncModeChanged failed: ");

        }

        /// <inheritdoc />
        public void SyncPortChanged(string syncPort)
        {
            ServiceBase.RunMethod(() => _callback.SyncPortChanged(syncPort), "SyncPortChanged failed: ");

        }
        /// <inheritdoc />
        public void SyncDelayChanged(int syncDelay)
        {
            ServiceBase.RunMethod(() => _callback.SyncDelayChanged(syncDelay), "SyncDelayChanged failed: ");

        }
        /// <inheritdoc />
        public void NotifyOperationModeForcedToInactive(ReasonToForceInactiveMode reason, string additionalInfo)
        {
            // Both the reason and the extra text go to the client in one call.
            ServiceBase.RunMethod(() => _callback.NotifyOperationModeForcedToInactive(reason, additionalInfo), "NotifyOperationModeForcedToInactive failed: ");
        }

        #endregion interface implementation IOperationControlInfoSubscriber
    }
}
