/*
 * Turns callbacks from an IOperationControl service into ordinary .NET events. Initialize looks up
 * the service, registers this object as its subscriber and keeps the reference. Terminate
 * unregisters the object and drops the reference, so the two must be called in that order. In
 * between, each explicit IOperationControlInfoSubscriber callback raises the public event of the
 * same name, passing the value on unchanged. NotifyOperationModeForcedToInactive raises
 * OperationModeForcedToInactive with both of its arguments.
 */
using System;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;

namespace Lornevia.CommonAndInterfaces.Utility
{
    public class OperationControlInfoSubscriber : IOperationControlInfoSubscriber
	{
        /// <summary>
        /// Set only by a successful Initialize and cleared by Terminate; null means this object is
        /// not subscribed.
        /// </summary>
        private IOperationControl _operationControl;

        public bool Initialize(IServiceProvider serviceProvider)
        {
            _operationControl = serviceProvider.GetService(typeof(IOperationControl)) as IOperationControl;
            // The as-cast yields null when the provider has no IOperationControl or returns
            // another type, so the method returns false without subscribing.
            if (_operationControl == null)
                return false;

            _operationControl.SubscribeOperationControlInfo(this);
            return true;
        }

        public bool Terminate()
        {
            // A second Terminate, or one without a successful Initialize, finds null here and
            // returns false.
            if (_operationControl == null)
                return false;

            _operationControl.UnsubscribeOperationControlInfo(this);

            // Clearing the reference turns a repeated Terminate into a no-op instead of a second
            // unsubscribe.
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
            // The delegate is copied first so that a handler removed on another thread between the
            // null check and the call cannot cause a null invocation. Every forwarder below uses
            // the same pattern.
            var handler = OperationModeChanged;
            if (handler != null)
                handler(mode);
        }

        void IOperationControlInfoSubscriber.PlayStateChanged(TopsidePlayState playState)
        {
            var handler = PlayStateChanged;
            if (handler != null)
                handler(playState);
        }

        void IOperationControlInfoSubscriber.PingModeChanged(TopsidePingMode pingMode)
        {
            var handler = PingModeChanged;
            if (handler != null)
                handler(pingMode);
        }

        void IOperationControlInfoSubscriber.PingIntervalChanged(int interval)
        {
            var handler = PingIntervalChanged;
            if (handler != null)
                handler(interval);
        }

        void IOperationControlInfoSubscriber.ReplayFileListChanged(string replayFileList)
        {
            var handler = ReplayFileListChanged;
            if (handler != null)
                handler(replayFileList);
        }

        void IOperationControlInfoSubscriber.ReplayLoopFilesChanged(bool looping)
        {
            var handler = ReplayLoopFilesChanged;
            if (handler != null)
                handler(looping);
        }

        void IOperationControlInfoSubscriber.SyncModeChanged(TopsideSyncMode syncMode)
        {
            var handler = SyncModeChanged;
            if (handler != null)
                handler(syncMode);
        }

        void IOperationControlInfoSubscriber.SyncPortChanged(string syncPort)
        {
            var handler = SyncPortChanged;
            if (handler != null)
                handler(syncPort);
        }

        void IOperationControlInfoSubscriber.SyncDelayChanged(int syncDelay)
        {
            var handler = SyncDelayChanged;
            if (handler != null)
                handler(syncDelay);
        }

        public void NotifyOperationModeForcedToInactive(ReasonToForceInactiveMode reason, string additionalInfo)
        {
            var handler = OperationModeForcedToInactive;
            if (handler != null)
                handler(reason, additionalInfo);
        }
	}
}
