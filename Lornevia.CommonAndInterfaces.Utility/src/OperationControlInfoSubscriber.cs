using System;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;

namespace Lornevia.CommonAndInterfaces.Utility
{
    /// <summary>
    /// Forwards operation-control callbacks from the service to public events, so callers can
    /// subscribe to events instead of implementing the subscriber interface.
    /// </summary>
    public class OperationControlInfoSubscriber : IOperationControlInfoSubscriber
	{
        private IOperationControl _operationControl;

        public bool Initialize(IServiceProvider serviceProvider)
        {
            // Returns false without subscribing when the provider has no IOperationControl.
            // Terminate then also returns false.
            _operationControl = serviceProvider.GetService(typeof(IOperationControl)) as IOperationControl;
            if (_operationControl == null)
                return false;

            _operationControl.SubscribeOperationControlInfo(this);
            return true;
        }

        public bool Terminate()
        {
            if (_operationControl == null)
                return false;

            // Unsubscribes the same instance that was subscribed, then clears the reference so a
            // second Terminate returns false.
            _operationControl.UnsubscribeOperationControlInfo(this);

            _operationControl = null;
            return true;
        }

        public event Action<TopsideOperationMode> OperationModeChanged;
        public event Action<TopsidePlayState> PlayStateChanged;
        public event Action<TopsidePingMode> PingModeChanged;
        public event Action<int> PingIntervalChanged;
        public event Action<string> ReplayFileListChanged;
        public event Action<bool> ReplayLoopFilesChanged;
        public event Action<TopsideSyncMode> SyncModeChanged;
        public event Action<string> SyncPortChanged;
        public event Action<int> SyncDelayChanged;
        public event Action<ReasonToForceInactiveMode, string> OperationModeForcedToInactive;
        
        void IOperationControlInfoSubscriber.OperationModeChanged(TopsideOperationMode mode)
        {
            // The delegate is copied to a local first, so a handler removed on another thread
            // between the check and the call cannot cause a null invocation. Every forwarder below
            // follows the same pattern.
            var tmp = OperationModeChanged;
            if (tmp != null)
                tmp(mode);
        }

        void IOperationControlInfoSubscriber.PlayStateChanged(TopsidePlayState playState)
        {
            var tmp = PlayStateChanged;
            if (tmp != null)
                tmp(playState);
        }

        void IOperationControlInfoSubscriber.PingModeChanged(TopsidePingMode pingMode)
        {
            var tmp = PingModeChanged;
            if (tmp != null)
                tmp(pingMode);
        }

        void IOperationControlInfoSubscriber.PingIntervalChanged(int interval)
        {
            var tmp = PingIntervalChanged;
            if (tmp != null)
                tmp(interval);
        }

        void IOperationControlInfoSubscriber.ReplayFileListChanged(string replayFileList)
        {
            var tmp = ReplayFileListChanged;
            if (tmp != null)
                tmp(replayFileList);
        }

        void IOperationControlInfoSubscriber.ReplayLoopFilesChanged(bool looping)
        {
            var tmp = ReplayLoopFilesChanged;
            if (tmp != null)
                tmp(looping);
        }

        void IOperationControlInfoSubscriber.SyncModeChanged(TopsideSyncMode syncMode)
        {
            var tmp = SyncModeChanged;
            if (tmp != null)
                tmp(syncMode);
        }

        void IOperationControlInfoSubscriber.SyncPortChanged(string syncPort)
        {
            var tmp = SyncPortChanged;
            if (tmp != null)
                tmp(syncPort);
        }

        void IOperationControlInfoSubscriber.SyncDelayChanged(int syncDelay)
        {
            var tmp = SyncDelayChanged;
            if (tmp != null)
                tmp(syncDelay);
        }

        /// <summary>
        /// Unlike the other notifications, this one is public and not part of the subscriber
        /// interface, so it fires only when some caller invokes it directly.
        /// </summary>
        public void NotifyOperationModeForcedToInactive(ReasonToForceInactiveMode reason, string additionalInfo)
        {
            var tmp = OperationModeForcedToInactive;
            if (tmp != null)
                tmp(reason, additionalInfo);
        }
	}
}
