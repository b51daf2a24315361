/*
 * Lets WCF clients read and change the topside operation settings (mode, play state, ping, replay
 * files, sync) held by an IOperationControl that is located lazily. Reads go straight to that
 * instance, while writes are wrapped in actions and passed to BackgroundWorkQueue, so a setter
 * returns once its action is queued. When no IOperationControl can be located, getters return
 * fixed defaults and setters do nothing. A subscribing client gets an
 * OperationControlServiceCallbackHandler that lives until it unsubscribes or the service closes;
 * on close, OnServiceClosing terminates the handler and drops the cached references.
 */
using System;

using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.TopsideApiContracts.ApplicationManagement;
using Lornevia.WcfUtilities;
using Lornevia.WcfUtilities.Intranet;
using Lornevia.WcfUtilities.Server;

namespace Lornevia.SonarTopsideServices
{
    /// <summary>
    /// Entry point for OperationControl information.
    /// Note: The service is by default created on the first client request and
    /// goes on until all clients has unbound themselves. The WCF host is responsible
    /// for holding the service alive.
    /// </summary>
    [IntranetServiceBehaviorAttribute(Discoverable = true)]
    public class OperationControlServices : ServiceBase, IOperationControlService
    {
        #region Construction

        public OperationControlServices()
        {
            LogMessage("OperationControlServices.CTOR", 0);
        }

        /// <summary>
        /// The dispose is invoked when the service manager releases the service.
        /// </summary>
        protected override void OnServiceClosing()
        {
            LogMessage("OperationControlServices.OnServiceClosing", 0);

            // Terminates the callback handler before the reference is dropped, which covers
            // clients that never called UnsubscribeOperationControlInfo.
            CheckTerminateCallback();

            // Release references so that the garbage collector can do its job.
            _operationControl = null;
        }
        #endregion

        #region Public properties


        /// <summary>
        /// Like every settable property here, the getter reads synchronously but the setter only
        /// queues SetOperationMode. A read right after a write can return the old value if the
        /// queue has not yet run the action.
        /// </summary>
        public TopsideOperationMode OperationMode
        {
            get { return GetOperationMode(); }
            set
            {
                QueueWorkItem(() => SetOperationMode(value));
            }
        }

        public TopsidePlayState PlayState
        {
            get { return GetPlayState(); }
            set
            {
                QueueWorkItem(() => SetPlayState(value));
            }
        }

        public TopsidePingMode PingMode
        {
            get { return GetPingMode(); }
            set
            {
                QueueWorkItem(() => SetPingMode(value));
            }
        }


        public int PingInterval
        {
            get { return GetPingInterval(); }
            set
            {
                QueueWorkItem(() => SetPingInterval(value)); 
            }
        }

        public string ReplayFileList
        {
            get { return GetReplayFileList(); }
            set
            {
                QueueWorkItem(() => SetReplayFileList(value));
            }
        }
          
        public string ReplayFilesRootFolder
        {
            get { return GetReplayFilesRootFolder(); }
            set
            {
                QueueWorkItem(() => SetReplayFilesRootFolder(value));
            }
        }

        public bool ReplayLoopFiles
        {
            get { return GetLoopFiles(); }
            set
            {
                QueueWorkItem(() => SetLoopFiles(value));
            }
        }

        public TopsideSyncMode SyncMode
        {
            get { return GetSyncMode(); }
            set
            {
                QueueWorkItem(() => SetSyncMode(value));
            }
        }

        public string SyncPort
        {
            get { return GetSyncPort(); }
            set
            {
                QueueWorkItem(() => SetSyncPort(value));
            }
        }

        public int SyncDelay
        {
            get { return GetSyncDelay(); }
            set
            {
                QueueWorkItem(() => SetSyncDelay(value));
            }
        }


        #endregion

        #region Public SubscribeOperationControlInfo()/UnsubscribeOperationControlInfo()

        /// <summary>
        /// The callback handler is created on the first subscription. A second subscription reuses
        /// the same handler and calls its SubscribeOperationControlInfo again.
        /// </summary>
        public void SubscribeOperationControlInfo()
        {
            LogMethodCallInfo("OperationControlService.SubscribeOperationControlInfo");
            // Initialize the call back receiver for OperationControl stuff...
            CheckInitializeCallback();
            if (null == _callback)
            {
                return;
            }
            // Let the call back handler subscribe to service events...
            _callback.SubscribeOperationControlInfo();
        }

        /// <summary>
        /// Unsubscribing without a prior subscription does nothing. After unsubscribing, the
        /// handler is discarded without Terminate, and a later SubscribeOperationControlInfo builds
        /// a fresh one.
        /// </summary>
        public void UnsubscribeOperationControlInfo()
        {
            LogMethodCallInfo("OperationControlService.UnsubscribeOperationControlInfo");
            if (null == _callback)
            {
                return;
            }
            // Release OperationControl events subscriptions...
            _callback.UnsubscribeOperationControlInfo();
            _callback = null;
        }
        #endregion

        #region Private Set/Get helpers

        /// <summary>
        /// All private setters follow the same rule: if no IOperationControl can be located, the
        /// value is silently dropped, so the queued set has no effect.
        /// </summary>
        private void SetPingInterval(int interval)
        {
            if (null == OperationControl)
            {
                return;
            }
            OperationControl.PingInterval = interval;
        }

        /// <summary>
        /// Returns 1000 when the operation control is unavailable. The other getters fall back in
        /// the same case to UNDEFINED, PAUSED, NORMAL, null, false, NONE, "None" and 0.
        /// </summary>
        private int GetPingInterval()
        {
            if (null == OperationControl)
            {
                return 1000;
            }
            return OperationControl.PingInterval;
        }

        /// <summary>
        /// The requested value is logged before the null check, as it is in the play state, ping
        /// mode and replay path setters, so the log shows the request even when it is then dropped.
        /// </summary>
        private void SetOperationMode(TopsideOperationMode value)
        {
            LogMethodCallInfo("OperationControlService.SetOperationMode - " + value);

            if (null == OperationControl)
            {
                return;
            }

            OperationControl.OperationMode = value;
        }

        private TopsideOperationMode GetOperationMode()
        {
            return null == OperationControl ? TopsideOperationMode.UNDEFINED : OperationControl.OperationMode;
        }

        private void SetPlayState(TopsidePlayState value)
        {
            LogMethodCallInfo("OperationControlService.SetPlayState - " + value);

            if (null == OperationControl)
            {
                return;
            }

            OperationControl.PlayState = value;
        }

        private TopsidePlayState GetPlayState()
        {
            return null == OperationControl ? TopsidePlayState.PAUSED : OperationControl.PlayState;
        }

        private void SetPingMode(TopsidePingMode value)
        {
            LogMethodCallInfo("OperationControlService.SetPingMode - " + value);

            if (null == OperationControl)
            {
                return;
            }

            OperationControl.PingMode = value;
        }

        private TopsidePingMode GetPingMode()
        {
            return null == OperationControl ? TopsidePingMode.NORMAL : OperationControl.PingMode;
        }

        private void SetReplayFileList(string value)
        {
            LogMethodCallInfo("OperationControlService.SetReplayFileList - " + value);

            if (null == OperationControl)
            {
                return;
            }

            OperationControl.ReplayFileList = value;
        }

        private string GetReplayFileList()
        {
            return null == OperationControl ? null : OperationControl.ReplayFileList;
        }

        private void SetReplayFilesRootFolder(string value)
        {
            LogMethodCallInfo("OperationControlService.SetReplayFilesRootFolder - " + value);

            if (null == OperationControl)
            {
                return;
            }

            OperationControl.ReplayFilesRootFolder = value;
        }

        private string GetReplayFilesRootFolder()
        {
            return null == OperationControl ? null : OperationControl.ReplayFilesRootFolder;
        }

        private void SetLoopFiles(Boolean value)
        {
            if (null == OperationControl)
            {
                return;
            }

            OperationControl.ReplayLoopFiles = value;
        }

        /// <summary>
        /// The short-circuit &amp;&amp; yields false without touching ReplayLoopFiles when the
        /// operation control is missing.
        /// </summary>
        private bool GetLoopFiles()
        {
            return null != OperationControl && OperationControl.ReplayLoopFiles;
        }

        private void SetSyncMode(TopsideSyncMode value)
        {
            if (null == OperationControl)
            {
                return;
            }

            OperationControl.SyncMode = value;
        }

        private TopsideSyncMode GetSyncMode()
        {
            return null == OperationControl ? TopsideSyncMode.NONE : OperationControl.SyncMode;
        }

        private void SetSyncPort(string port)
        {
            if (null == OperationControl)
            {
                return;
            }
            OperationControl.SyncPort = port;
        }

        /// <summary>
        /// A missing operation control is reported as the text "None" rather than null, unlike the
        /// replay path getters.
        /// </summary>
        private string GetSyncPort()
        {
            return null == OperationControl ? "None" : OperationControl.SyncPort;
        }

        private void SetSyncDelay(Int32 value)
        {
            if (null == OperationControl)
            {
                return;
            }

            OperationControl.SyncDelay = value;
        }

        private int GetSyncDelay()
        {
            return null == OperationControl ? 0 : OperationControl.SyncDelay;
        }

        #endregion

        #region Private call back handling

        /// <summary>
        /// Check if the call back instance exist and initialize it if not...
        /// </summary>
        private void CheckInitializeCallback()
        {
            if (_callback != null)
            {
                return;
            }
            // The handler wraps the channel returned by GetWcfChannel for
            // IOperationControlServiceCallback. It is given the IOperationControl found at this
            // moment, which is null if the lookup fails.
            _callback = new OperationControlServiceCallbackHandler(GetWcfChannel<IOperationControlServiceCallback>())
            {
                OperationControl = OperationControl
            };
        }

        /// <summary>
        /// Terminate the callback instance...
        /// </summary>
        private void CheckTerminateCallback()
        {
            if (_callback == null)
            {
                return;
            }
            // Clearing the field after Terminate makes a repeated call a no-op, so each handler is
            // terminated once.
            _callback.Terminate();
            _callback = null;
        }

        #endregion

        #region Private properties

        /// <summary>
        /// Null until a client subscribes, and null again after unsubscribing or closing.
        /// </summary>
        private OperationControlServiceCallbackHandler _callback;

        #region OperationControl

        private IOperationControl _operationControl;

        private IOperationControl OperationControl
        {
            // Caches the located instance. A null result is not stored, so every access retries
            // LocateService until one succeeds.
            get { return _operationControl ?? (_operationControl = LocateService<IOperationControl>()); }
        }

        #endregion

        #endregion

        #region Private methods
        /// <summary>
        /// All setters pass through here. The action captures the new value, which is applied when
        /// the queue runs the action, not during the property set.
        /// </summary>
        private static void QueueWorkItem(Action workItemAction)
        {
            BackgroundWorkQueue.Instance.QueueItem(workItemAction);
        }
        #endregion
    }
}
