/*
 * Serves sounder output configuration to WCF clients by forwarding each call to an IOutputManager
 * found through LocateService on first use. The constructor creates a callback handler bound to
 * the client's duplex callback channel. When the output manager is first located, that handler is
 * subscribed to OutputConfigurationChanged, so configuration changes reach the client. Both lazy
 * initializations run under _myLock, and OnServiceClosing detaches the event before dropping the
 * references.
 */
using System.ServiceModel;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.TopsideApiContracts.SounderOutputManagement;
using Lornevia.WcfUtilities.Intranet;
using Lornevia.WcfUtilities.Server;

namespace Lornevia.SonarTopsideServices
{
    [IntranetServiceBehavior]
    public class SounderOutputManagerServices : ServiceBase, IOutputManagerService
    {
        public SounderOutputManagerServices()
        {
            LogMessage("SounderOutputManagerServices.CTOR", 0);
            // Initialize the call back receiver...
            CheckInitializeCallback();
        }

        protected override void OnServiceClosing()
        {
            LogMessage("SounderOutputManagerServices.OnServiceClosing", 0);
            // The event is detached before the fields are cleared because RemoveEvents goes
            // through the properties, which would otherwise locate a new manager or build a new
            // handler.
            RemoveEvents();
            // Release references so that the garbage collector can do its job.
            _callbackHandler = null;

            _sounderOutputManager = null;
        }
        void CheckInitializeCallback()
        {
            if (null == _callbackHandler)
            {
                // GetCallbackChannel needs OperationContext.Current, which is set only while a WCF
                // call is in progress, so this must first run inside a client request such as the
                // constructor call.
                _callbackHandler = new SounderOutputManagerCallback(OperationContext.Current.GetCallbackChannel<ISounderOutputManagerServiceCallback>());
            }
        }

        SounderOutputManagerCallback CallbackHandler
        {
            get
            {
                lock (_myLock)
                {
                    CheckInitializeCallback();
                    return _callbackHandler;
                }
            }
        }

        private object _myLock = new object();

        #region Private Properties

        SounderOutputManagerCallback _callbackHandler;

        /// <summary>
        /// Locating and subscribing share one critical section. The nested CallbackHandler access
        /// takes _myLock again on the same thread, which C# locks permit.
        /// </summary>
        public IOutputManager SounderOutputManager
            {
                get
                {
                    lock (_myLock)
                    {
                        if (null == _sounderOutputManager)
                        {
                            _sounderOutputManager = LocateService<IOutputManager>();
                            AddEvents();
                        }
                        return _sounderOutputManager;
                    }
                }
            }
        IOutputManager _sounderOutputManager;

        bool _subscribedToEvents;
        private void AddEvents()
        {
            if (_subscribedToEvents == false)
            {
                // The flag goes true before the handler is attached, so any later AddEvents call
                // skips the subscription and the handler is attached at most once until
                // RemoveEvents clears the flag.
                _subscribedToEvents = true;
                SounderOutputManager.OutputConfigurationChanged += CallbackHandler.OutputConfigurationChanged;
            }
        }

        private void RemoveEvents()
        {
            // The flag is tested first, so closing a service that never used the manager does not
            // call LocateService just to unsubscribe.
            if ((_subscribedToEvents) && (null != SounderOutputManager))
            {
                _subscribedToEvents = false;
                SounderOutputManager.OutputConfigurationChanged -= CallbackHandler.OutputConfigurationChanged;
            }
        }

        #endregion
        #region Public Methods
        #region IOutputManagerService Members

        /// <summary>
        /// Returns whatever the manager returns for the id; no lookup or validation happens in this
        /// layer.
        /// </summary>
        public CollectorConfiguration GetCollectorConfiguration(string outputNameId)
        {
            return SounderOutputManager.GetCollectorConfiguration(outputNameId);
        }

        public CollectorConfiguration GetCollectorConfigurationByDataType(string dataType)
        {
            return SounderOutputManager.GetCollectorConfigurationByDataType(dataType);
        }

        public BaseOutputConfiguration GetBaseOutputConfiguration(string outputNameId)
        {
            return SounderOutputManager.GetBaseOutputConfiguration(outputNameId);
        }

        public void RemoveOutput(string outputNameId)
        {
            SounderOutputManager.RemoveOutput(outputNameId);
        }

        public CollectorConfiguration[] CollectorConfigurationList { get { return SounderOutputManager.CollectorConfigurationList; } }

        public BaseOutputConfiguration AddNewOutputDestination(BaseOutputConfiguration outputConfiguration)
        {
            return SounderOutputManager.AddNewOutputDestination(outputConfiguration);
        }

        public BaseOutputConfiguration CreateDefaultBaseOutputConfiguration(string outputTypeString)
        {
            return SounderOutputManager.CreateDefaultBaseOutputConfiguration(outputTypeString);
        }

        public bool CheckSettings(BaseOutputConfiguration outputConfiguration)
        {
            return SounderOutputManager.CheckSettings(outputConfiguration);
        }

        #endregion
        #endregion
    }
}
