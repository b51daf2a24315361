/*
 * Wraps one transceiver unit's calls to the on/off service and republishes that unit's
 * notifications as events. The commands Start, Restart, Stop, Shutdown and PollState go through
 * RunMethod, which catches any exception and reports it through OnRunMethodError instead of
 * throwing. The owning callback calls the Fire methods when the service pushes data for this unit,
 * and each one raises its event only when it has a subscriber.
 */
using System;
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.TopsideApiContracts.ApplicationManagement;
using Lornevia.TopsideApiDataTypes.OnOff;

namespace SonarTopsideProxies.OnOffManagement
{
    class TransceiverUnitOnOffAdapter : IOnOffAdapter, IOnOffOperation
    {
        /// <summary>
        /// The callback that creates the adapter subscribes here, and it receives the prefixed
        /// failure text from RunMethod.
        /// </summary>
        internal event OnRunMethodErrorHandler OnRunMethodError = null;

        private readonly IOnOffService _service;
        private readonly TransceiverUnitName _transceiverUnitName;

        #region IOnOffAdapter
        
        public event OnOffStateDataEventHandler OnOnOffStateObjectData;
        public event OnBeamformerInfoDataEventHandler OnBeamformerInfoData;
        public event OnIdChangedEventHandler OnIdChanged;
        public event OnDebugMessageEventHandler OnDebugMessage;
        public event OnErrorMessageEventHandler OnErrorMessage;
        public event OnStateLampsDefinition OnLampGroupDefinition;
        
        internal TransceiverUnitOnOffAdapter(TransceiverUnitName transceiverUnitName, IOnOffService service)
        {
            _service = service;
            _transceiverUnitName = transceiverUnitName;
        }

        public void Start()
        {
            // The message carries the unit name: for Beamformer2 it reads "StartTransceiverUnit
            // (Beamformer2) Failed: " followed by the exception text.
            RunMethod(() => _service.StartTransceiverUnit(_transceiverUnitName), "StartTransceiverUnit (" + _transceiverUnitName + ") Failed: ");
        }

        public void Restart()
        {
            RunMethod(() => _service.RestartTransceiverUnit(_transceiverUnitName), "RestartTransceiverUnit (" + _transceiverUnitName + ") Failed: ");
        }

        public void Stop()
        {
            RunMethod(() => _service.StopTransceiverUnit(_transceiverUnitName), "StopTransceiverUnit (" + _transceiverUnitName + ") Failed: ");
        }

        #endregion


        #region IOnOffOperation

        /// <summary>
        /// This is an explicit implementation, so Shutdown can be called only through an
        /// IOnOffOperation reference.
        /// </summary>
        void IOnOffOperation.Shutdown()
        {
            RunMethod(() => _service.ShutdownTransceiverUnit(_transceiverUnitName), "StopTransceiverUnit (" + _transceiverUnitName + ") Failed: ");
        }

        public void PollState()
        {
            RunMethod(() => _service.PollTransceiverUnitState(_transceiverUnitName), "PollTransceiverUnitState (" + _transceiverUnitName + ") Failed: ");
        }

        #endregion

        /// <summary>
        /// Every exception is caught, so callers of the commands never see a failure directly. If
        /// nothing subscribed to OnRunMethodError, the failure leaves no trace.
        /// </summary>
        private void RunMethod(Action action, string errorMessage)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                if (OnRunMethodError != null)
                {
                    OnRunMethodError(errorMessage + ex.Message);
                }
            }
        }

        /// <summary>
        /// The null check only covers the case of no subscribers. An exception thrown by a handler
        /// propagates back to the notifying caller.
        /// </summary>
        public void FireOnOnOffData(TruState onOffStateDataEventArgs)
        {
            if (OnOnOffStateObjectData != null)
            {
                OnOnOffStateObjectData(onOffStateDataEventArgs);
            }
        }

        public void FireOnBeamformerInfoData(IBeamformerInfo beamformerInfo)
        {
            if (OnBeamformerInfoData != null)
            {
                OnBeamformerInfoData(beamformerInfo);
            }
        }

        public void FireOnIdChanged(ITruId truId)
        {
            if (OnIdChanged != null)
            {
                OnIdChanged(truId);
            }
        }

        public void FireOnDebugMessage(string message)
        {
            if (OnDebugMessage != null)
            {
                OnDebugMessage(message);
            }
        }

        public void FireOnErrorMessage(string message)
        {
            if (OnErrorMessage != null)
            {
                OnErrorMessage(message);
            }
        }

        public void FireOnStateLampsDefinition(List<ILampGroupDefinition> stateLampsDefinitions)
        {
            if (OnLampGroupDefinition != null)
            {
                OnLampGroupDefinition(stateLampsDefinitions);
            }
        }
    }
}
