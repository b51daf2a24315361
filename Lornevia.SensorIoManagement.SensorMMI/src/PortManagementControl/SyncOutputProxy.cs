namespace Lornevia.SensorIoManagement.SensorMMI.PortManagementControl
{
    using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
    using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

    /// <summary>
    /// Represents a SyncOutput-type of an 'Output-object'.
    /// </summary>
    public class SyncOutputProxy : OutputProxy, Lornevia.CommonAndInterfaces.TopsideApiInterfaces.IOperationControlInfoSubscriber
    {
        /// <summary>
        /// The class controlling the 'operation control' services from within this object.
        /// </summary>
        private IOperationControl _operationControl;
        
        /// <summary>
        /// Initializes a new instance of the SensorApplications.SensorMMI.OutputSyncProxy class.
        /// </summary>
        /// <param name="sensorControl">A SensorControl proxy for 'operator control'.</param>
        /// <param name="name">The name of the output to control.</param>
        /// <param name="port">The output port to set.</param>
        /// <remarks>
        /// This constructor is called by the 'PortManagementViewModel'.
        /// Note that the SensorControl-proxy is required when responding to 'parameter set requests'.
        /// </remarks>
        public SyncOutputProxy(ISensorControl2 sensorControl, string name, string port) : base(sensorControl, name, port)
        {
        }

        /// <summary>
        /// The class controlling the 'operation control' services from within this object. Wired by 'SyncProcessGroupProxy'.
        /// </summary>
        internal IOperationControl OperationControl
        {
            get
            {
                return _operationControl;
            }
            set
            {
                // Moving from one service to another first unsubscribes from the old one, so this
                // object never receives callbacks from two sources. Setting null therefore fully
                // detaches it.
                if (_operationControl != null)
                {
                    _operationControl.UnsubscribeOperationControlInfo(this);
                }

                _operationControl = value;

                if (_operationControl != null)
                {
                    // Subscribing registers this object for every IOperationControlInfoSubscriber
                    // callback, but only SyncPortChanged acts on one.
                    _operationControl.SubscribeOperationControlInfo(this);
                }
            }
        }

        /// <summary>
        /// The operation control subscription is dropped before the base release clears _portNo. A
        /// SyncPortChanged arriving after that would otherwise hit a null proxy.
        /// </summary>
        internal override void ReleaseServices()
        {
            //Wrap up the OperationControl reference:
            OperationControl = null;
            
            //Wrap up all parameter and service references in the base class:
            base.ReleaseServices();
        }

        /// <summary>
        /// The port used by the output.
        /// </summary>
        internal override string PortNo
        {
            // This override routes the sync port to operation control instead of the sensor
            // controller. The inherited getter is still used for reads.
            set
            {
                // The value is stored without AcceptChanges, unlike the base path used when no
                // controller exists.
                _portNo.SetValue(value);
                if (this.OperationControl != null)
                {
                    // Operation control is given the raw value. The same port is expected back
                    // through SyncPortChanged, which writes it to _portNo again.
                    this.OperationControl.SyncPort = value;
                }

                // The view is notified even when no operation control is wired. In that case the
                // change exists only locally.
                OutputProxyChanged();
            }
        }

        #region Functions handling 'OperationControlInfo' communication.

        /// <summary>
        /// Function to inform that the operation mode has been changed to the specified 'mode'.
        /// </summary>
        /// <param name="mode">The new mode.</param>
        /// <remarks>
        /// Note that the 'mode' is not necessarily changed here!
        /// </remarks>
        public void OperationModeChanged(TopsideOperationMode mode)
        {
            //This object does not care about this:
        }

        /// <summary>
        /// Function to inform that the playing state has been changed to the specified 'playState'.
        /// </summary>
        /// <param name="playState">The new play state.</param>
        /// <remarks>
        /// Note that the 'playState' is not necessarily changed here!
        /// </remarks>
        public void PlayStateChanged(TopsidePlayState playState)
        {
            //This object does not care about this:
        }

        /// <summary>
        /// Function to inform that the ping mode has been changed to the specified 'mode'.
        /// </summary>
        /// <param name="pingMode">The new mode.</param>
        /// <remarks>
        /// Note that the 'mode' is not necessarily changed here!
        /// </remarks>
        public void PingModeChanged(TopsidePingMode pingMode)
        {
            //This object does not care about this:
        }
        
        /// <summary>
        /// Function to inform that the ping interval has been changed to the specified 'interval'.
        /// </summary>
        /// <param name="interval">The new ping interval.</param>
        /// <remarks>
        /// Note that the 'interval' is not necessarily changed here!
        /// </remarks>
        public void PingIntervalChanged(int interval)
        {
            //This object does not care about this:
        }

        /// <summary>
        /// Function to inform that the replay file list has been changed to the specified 'replayFileList'.
        /// </summary>
        /// <param name="replayFileList">The new replayFileList.</param>
        /// <remarks>
        /// Note that the 'replayFileList' is not necessarily changed here!
        /// </remarks>
        public void ReplayFileListChanged(string replayFileList)
        {
            //This object does not care about this:
        }

        /// <summary>
        /// Function to inform that the replay file list has toggled replay looping to the specified 'looping'.
        /// </summary>
        /// <param name="looping">The new replay 'looping' mode.</param>
        /// <remarks>
        /// Note that the 'looping' is not necessarily changed here!
        /// </remarks>
        public void ReplayLoopFilesChanged(bool looping)
        {
            //This object does not care about this:
        }

        /// <summary>
        /// Function to inform that the sync mode has been changed to the specified 'syncMode'.
        /// </summary>
        /// <param name="syncMode">The new sync mode.</param>
        /// <remarks>
        /// Note that the 'syncMode' is not necessarily changed here!
        /// </remarks>
        public void SyncModeChanged(TopsideSyncMode syncMode)
        {
            //This object does not care about this:
        }

        /// <summary>
        /// Function to inform that the sync port has been changed to the specified 'syncPort'.
        /// </summary>
        /// <param name="syncPort">The new sync port.</param>
        /// <remarks>
        /// Note that the 'syncPort' is not necessarily changed here!
        /// </remarks>
        public void SyncPortChanged(string syncPort)
        {
            // This is the only callback that affects this object. It keeps the displayed port in
            // step with operation control, whether the change came from this screen or from
            // elsewhere.
            _portNo.SetValue(syncPort);
            // This call is made on whatever thread operation control uses for callbacks, and
            // ParameterChanged is raised on that same thread.
            OutputProxyChanged();
        }

        /// <summary>
        /// Function to inform that the sync delay has been changed to the specified 'syncDelay'.
        /// </summary>
        /// <param name="syncDelay">The new sync delay.</param>
        /// <remarks>
        /// Note that the 'syncDelay' is not necessarily changed here!
        /// </remarks>
        public void SyncDelayChanged(int syncDelay)
        {
            //This object does not care about this:
        }

        /// <summary>
        /// Notify that the operation mode is forced to be inactive with reason.
        /// </summary>
        /// <param name="reason">The reason why operation mode is forced to be inactive.</param>
        /// <param name="additionalInfo">Additional info.</param>
        public void NotifyOperationModeForcedToInactive(ReasonToForceInactiveMode reason, string additionalInfo)
        {
            //This object does not care about this:
        }
        #endregion
    }
}
