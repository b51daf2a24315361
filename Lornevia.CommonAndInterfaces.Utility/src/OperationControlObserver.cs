/*
 * Tracks the main operation mode reported by an IOperationControlPublisher and republishes it as
 * events. Init finds the publisher through the service provider and subscribes with the start and
 * stop orders given to the constructor. Term finds the publisher again through the same stored
 * provider and closes the subscription, so Init must run first. Start callbacks from either
 * observer interface record the new mode and raise OperationModeChanged. Terminate callbacks raise
 * TerminateOperation and then a change to ENoOperations, while ReadOperationMode polls the mode
 * directly.
 */
using System;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;

namespace Lornevia.CommonAndInterfaces.Utility
{
    /// <summary>
    /// Implements both IOperationControlObserver and IOperationControlObserver2 for observing opertion control
    /// </summary>
    public class OperationControlObserver : IOperationControlObserver, IOperationControlObserver2
    {
        private IServiceProvider _serviceProvider;
        /// <summary>
        /// The start and stop orders are stored unchanged and are only passed to SubscribeMode in
        /// Init.
        /// </summary>
        private int _startOrder;
        private int _stopOrder;
        private OperationMode _currentOperationMode;

        public OperationControlObserver(int startOrder, int stopOrder)
        {
            _startOrder = startOrder;
            _stopOrder = stopOrder; 
        }

        /// <summary>
        /// Call this from ISystemInit.init or PluginBase.Initialize, to subscribe 
        /// </summary>
        public bool Init(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;

            // If no publisher is found, nothing is subscribed and Init returns false.
            var operationPublisher = ServiceLocator.LocateService<IOperationControlPublisher>(
                _serviceProvider);
            if (operationPublisher != null)
            {
                operationPublisher.SubscribeMode(this, _startOrder, _stopOrder);
            }
            else
             return false;

            return true;
        }

        /// <summary>
        /// Call this from ISystemInit.Term or PluginBase.Terminate, to unsubscribe
        /// </summary>
        public bool Term()
        { 
            var operationPublisher = ServiceLocator.LocateService<IOperationControlPublisher>(
                _serviceProvider);
            if (operationPublisher != null)
            {
                operationPublisher.CloseModeSubscription(this);
            }
            else
                return false;

            return true;
        }

        /// <summary>
        /// This method must be implemented if an indirect subscription is done, since the 
        /// serviceprovider does not send the same object to all plugins
        /// </summary>
        public void ReadOperationMode()
        {
            // The mode is queried only if the publisher also implements IParameterProviderDN;
            // otherwise the stored mode is left as it was.
            IParameterProviderDN provider = ServiceLocator.LocateService<IOperationControlPublisher>(
                _serviceProvider) as IParameterProviderDN;
            if (provider != null)
            {
                int status;
                object ret;
                provider.GetParameter_r(EKText.MainOperationString, out ret, out status);
                // A negative status counts as failure and leaves the current mode unchanged.
                if (status >= 0)
                {
                    if (ret.ToString() == "Normal")
                        _currentOperationMode = OperationMode.ENormal;
                    else if (ret.ToString() == "Replay")
                        _currentOperationMode = OperationMode.EReplay;
                    else if (ret.ToString() == "Simulation")
                        _currentOperationMode = OperationMode.ESimulation;
                    else
                    {
                        // Any text other than the three known names maps to ENoOperations.
                        _currentOperationMode = OperationMode.ENoOperations;
                    }
                }
            }
        }

        public event OperationModeChangedHandler OperationModeChanged;
        public event TerminateOperationHandler TerminateOperation;

        public OperationMode CurrentOperationMode
        {
            get { return _currentOperationMode; }
        }

        #region IOperationControlObserver Members

        void IOperationControlObserver.StartOperation(bool bReplay, string bstrFiles)
        {
            // The older interface only distinguishes replay from normal, so true gives EReplay and
            // false gives ENormal.
            RaiseOperationModeChanged(bReplay ? OperationMode.EReplay : OperationMode.ENormal);
        }

        void IOperationControlObserver.TerminateOperation()
        {
            RaiseTerminateOperation();
        }

        #endregion

        #region IOperationControlObserver2 Members

        void IOperationControlObserver2.StartNormalOperation()
        {
            RaiseOperationModeChanged(OperationMode.ENormal);
        }

        void IOperationControlObserver2.StartReplayOperation(string bstrFiles)
        {
            RaiseOperationModeChanged(OperationMode.EReplay);
        }

        void IOperationControlObserver2.StartSimulationOperation()
        {
            RaiseOperationModeChanged(OperationMode.ESimulation);
        }

        void IOperationControlObserver2.TerminateOperation()
        {
            RaiseTerminateOperation();
        }

        #endregion

        private void RaiseOperationModeChanged(OperationMode mode)
        {
            // The field is updated before the handlers run, so a handler that reads
            // CurrentOperationMode already sees the new mode.
            _currentOperationMode = mode;
            var handler = OperationModeChanged;
            if (handler != null)
                handler(mode);
        }

        private void RaiseTerminateOperation()
        {
            var handler = TerminateOperation;
            if (handler != null)
                handler();

            // Terminate handlers run first. Subscribers then get a mode change to ENoOperations,
            // which also resets CurrentOperationMode.
            RaiseOperationModeChanged(OperationMode.ENoOperations);
        }
    }
}
