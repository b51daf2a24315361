/*
 * Tracks the current topside operation mode and raises an event whenever a mode change
 * notification arrives. Every other notification in the subscriber interface is accepted and
 * ignored. Poll seeds the mode from an operation control without raising the event.
 */
using System;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

namespace Lornevia.ScreenManagement.WindowManager
{
    public class OperationControlSubscriber : IOperationControlInfoSubscriber
    {
        public TopsideOperationMode OperationMode
        {
            get;
            private set;
        } 

        #region IOperationControlInfoSubscriber Members

        public void OperationModeChanged(TopsideOperationMode mode)
        {
            // The property is updated before the event fires, so handlers reading OperationMode
            // see the new value.
            this.OperationMode = mode;
            if (OperationModeChangedEvent!= null)
                OperationModeChangedEvent(this, new EventArgs());
        }

        /// <summary>
        /// Raised with empty EventArgs; listeners read OperationMode from the sender.
        /// </summary>
        public event EventHandler OperationModeChangedEvent;

        public void PlayStateChanged(TopsidePlayState playState)
        {
        }

        public void PingModeChanged(TopsidePingMode pingMode)
        {
        }

        public void PingIntervalChanged(int interval)
        {
        }

        public void ReplayFileListChanged(string replayFileList)
        {
        }

        public void ReplayLoopFilesChanged(bool looping)
        {
        }

        public void SyncModeChanged(TopsideSyncMode syncMode)
        {
        }

        public void SyncPortChanged(string syncPort)
        {
        }

        public void SyncDelayChanged(int syncDelay)
        {
        }

        public void NotifyOperationModeForcedToInactive(ReasonToForceInactiveMode reason, string additionalInfo)
        {
        }

        #endregion

        //Poll initial state
        internal void Poll(IOperationControl operationCtrl)
        {
            // With a null control the mode keeps its previous or default value.
            if (operationCtrl == null)
                return;
            OperationMode = operationCtrl.OperationMode;
        }
    }
}
