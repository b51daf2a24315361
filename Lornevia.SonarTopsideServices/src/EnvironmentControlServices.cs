/*
 * Serves sound-velocity environment control to a duplex WCF client. Every operation is passed to
 * an IEnvironmentControl that is located lazily through the own-ship manager.
 * SoundVelocityProfileChanged events go to the client through a handler built from the caller's
 * callback channel. The constructor reads OperationContext.Current, so instances must be created
 * inside a WCF operation. The first read of EnvironmentControl locates the control and subscribes
 * to the event once; OnServiceClosing unsubscribes and drops both references, so a later read
 * would locate them again.
 */
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Environment;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.NavigationAndMotion;
using Lornevia.TopsideApiContracts.OwnShip;
using Lornevia.TopsideApiInterfaces.OwnShip;
using Lornevia.WcfUtilities.Intranet;
using Lornevia.WcfUtilities.Server;

namespace Lornevia.SonarTopsideServices
{
    [IntranetServiceBehavior]
    public class EnvironmentControlServices : ServiceBase, IEnvironmentControlService
    {
        /// <summary>
        /// Guards the lazy creation of the environment control and the callback handler.
        /// </summary>
        private object _myLock = new object();
        private EnvironmentControlCallback _callbackHandler;
        private IEnvironmentControl _environmentControl;
        /// <summary>
        /// Keeps the event handler from being added more than once per located control;
        /// RemoveEvents resets it.
        /// </summary>
        private bool _subscribedToEvents;

        public EnvironmentControlServices()
        {
            LogMessage("EnvironmentControlServices.CTOR");
            // Throws when no operation is in progress, because OperationContext.Current is then
            // null.
            CheckInitializeCallback();
        }

        #region Properties

        public IEnvironmentControl EnvironmentControl
        {
            get
            {
                lock (_myLock)
                {
                    if (_environmentControl == null)
                    {
                        IOwnShipManagerM environmentManager = LocateService<IOwnShipManagerM>();
                        // If no manager is found, the field stays null and the lookup is tried
                        // again on the next access.
                        if (environmentManager != null)
                        {
                            _environmentControl = environmentManager.DefaultEnvironmentCalculation as IEnvironmentControl;
                            // AddEvents reads EnvironmentControl again; the lock is re-entrant on
                            // the same thread, and the field is already set, so no second lookup
                            // happens.
                            AddEvents();
                        }
                    }
                    return _environmentControl;
                }
            }
        }

        #endregion

        #region Event Handling

        private void CheckInitializeCallback()
        {
            if (_callbackHandler == null)
            {
                _callbackHandler =
                    new EnvironmentControlCallback(System.ServiceModel.OperationContext.Current
                        .GetCallbackChannel<IEnvironmentControlServiceCallback>());
            }
        }

        private EnvironmentControlCallback CallbackHandler
        {
            get
            {
                // This is taken while the EnvironmentControl lock may already be held, which works
                // because Monitor locks are re-entrant.
                lock (_myLock)
                {
                    CheckInitializeCallback();
                    return _callbackHandler;
                }
            }
        }

        private void AddEvents()
        {
            if (!_subscribedToEvents)
            {
                _subscribedToEvents = true;
                EnvironmentControl.SoundVelocityProfileChanged += CallbackHandler.SoundVelocityProfileChanged;
            }
        }

        private void RemoveEvents()
        {
            // Reads the field rather than the property, so an unsubscribe never starts a service
            // lookup.
            if (_subscribedToEvents && _environmentControl != null)
            {
                _subscribedToEvents = false;
                EnvironmentControl.SoundVelocityProfileChanged -= CallbackHandler.SoundVelocityProfileChanged;
            }
        }

        #endregion

        #region IEnvironmentControl class members

        public void UpdateActiveProfileFromDecoder(SoundVelocityProfile decoder)
        {
            // The contract struct is wrapped in a converter so it matches the control's own
            // profile type.
            EnvironmentControl.UpdateActiveProfileFromDecoder(new SoundVelocityProfileConverter(decoder));
        }

        public SoundVelocityProfile ActiveProfile
        {
            get
            {
                // Converts the control's profile back into the contract struct sent to the client.
                return new SoundVelocityProfileConverter(EnvironmentControl.ActiveProfile).svpStruct();
            }
        }

        public string SoundVelocityDataSource
        {
            get
            {
                return EnvironmentControl.SoundVelocityDataSource;
            }
            set { EnvironmentControl.SoundVelocityDataSource = value; }
        }

        public string AvailableSoundVelocityDataSources
        {
            get
            {
                return EnvironmentControl.AvailableSoundVelocityDataSources;
            }
        }

        // ReSharper disable once InconsistentNaming
        public ManualSetting ManualSoundVelocity
        {
            get
            {
                return EnvironmentControl.ManualSoundVelocity;
            }
            set { EnvironmentControl.ManualSoundVelocity = value; }
        }

        public void DiscardSoundVelocityProfile()
        {
            EnvironmentControl.DiscardSoundVelocityProfile();
        }

        #endregion

        #region WcfUtilities.Server.ServiceBase class members

        protected override void OnServiceClosing()
        {
            LogMessage("EnvironmentControlServices.OnServiceClosing");
            RemoveEvents();
            // If the callback handler is rebuilt after this point, it again needs a current
            // operation context.
            _callbackHandler = null;
            _environmentControl = null;
        }

        #endregion
    }
}
