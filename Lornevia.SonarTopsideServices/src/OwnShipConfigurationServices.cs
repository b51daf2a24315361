/*
 * Serves own-ship sensor configuration to WCF clients by forwarding each call to an
 * IOwnShipConfiguration instance found through LocateService on first use. The constructor binds a
 * callback handler to the calling client's duplex callback channel. Locating the configuration
 * also subscribes that handler to SensorListChanged, so sensor list changes reach the client.
 * _myLock guards both lazy initializations, and OnServiceClosing unsubscribes before dropping both
 * references.
 */
using System.Collections.Generic;
using System.ServiceModel;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.TopsideApiContracts.OwnShip;
using Lornevia.TopsideApiInterfaces.OwnShip;
using Lornevia.WcfUtilities.Intranet;
using Lornevia.WcfUtilities.Server;

namespace Lornevia.SonarTopsideServices
{
    [IntranetServiceBehavior]
    public class OwnShipConfigurationServices : ServiceBase, IOwnShipConfigurationService
    {
        private object _myLock = new object();

        #region Private Properties

        OwnShipConfigurationCallback _callbackHandler;
        /// <summary>
        /// Lookup and event subscription happen together under _myLock. AddEvents reads this
        /// property again, which works because the field is already set and C# locks are reentrant
        /// on the same thread.
        /// </summary>
        public IOwnShipConfiguration OwnShipConfiguration
        {
            get
            {
                lock (_myLock)
                {
                    if (null == _ownShipConfiguration)
                    {
                        _ownShipConfiguration = LocateService<IOwnShipConfiguration>();
                        AddEvents();
                    }
                    return _ownShipConfiguration;
                }
            }
        }
        #endregion
        public OwnShipConfigurationServices()
        {
            LogMessage("OwnShipConfigurationServices.CTOR", 0);
            // Initialize the call back receiver...
            CheckInitializeCallback();
        }

        void CheckInitializeCallback()
        {
            if (_callbackHandler == null)
            {
                // OperationContext.Current exists only while a WCF operation is being served, so
                // the handler must be created during a client call. The constructor does this, so
                // the channel belongs to the client whose request created this instance.
                _callbackHandler = new OwnShipConfigurationCallback(OperationContext.Current.GetCallbackChannel<IOwnShipConfigurationServiceCallback>());
            }
        }

        /// <summary>
        /// Takes _myLock and recreates the handler if the field is null. Normally the constructor
        /// has already set it.
        /// </summary>
        OwnShipConfigurationCallback CallbackHandler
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

        IOwnShipConfiguration _ownShipConfiguration;

        bool _subscribedToEvents;
        private void AddEvents()
        {
            // The flag is set before attaching, so a reentrant call through the
            // OwnShipConfiguration getter cannot attach the handler twice.
            if (_subscribedToEvents == false)
            {
                _subscribedToEvents = true;
                OwnShipConfiguration.SensorListChanged += CallbackHandler.SensorListChanged;
            }
        }

        private void RemoveEvents()
        {
            // Checking the flag first short-circuits the property read, so closing a service that
            // never touched the configuration does not trigger a LocateService call.
            if ((_subscribedToEvents) && (null != OwnShipConfiguration))
            {
                _subscribedToEvents = false;
                OwnShipConfiguration.SensorListChanged -= CallbackHandler.SensorListChanged;
            }
        }

        /// <summary>
        /// Order matters: the event is detached while both references are still set, because
        /// RemoveEvents reads them through the properties. Clearing them first would make the
        /// properties locate or create fresh instances.
        /// </summary>
        protected override void OnServiceClosing()
        {
            LogMessage("OwnShipConfigurationServices.OnServiceClosing", 0);
            RemoveEvents();
            _callbackHandler = null;
            _ownShipConfiguration = null;
        }

        #region IOwnShipConfigurationService Members

        public AvailableSensor[] GetAvailableSensorList()
        {
            return OwnShipConfiguration.GetAvailableSensorList();
        }

        public ConfiguredSensor[] GetConfiguredSensorList()
        {
            return OwnShipConfiguration.GetConfiguredSensorList();
        }

        public ConfiguredSensor AddConfiguredSensor(ConfiguredSensor configuredSensor, List<string> telegramConfiguration, bool save)
        {
            return OwnShipConfiguration.AddConfiguredSensor(configuredSensor, telegramConfiguration, save);
        }

        public void RemoveConfiguredSensor(ConfiguredSensor configuredSensor, bool save)
        {
            OwnShipConfiguration.RemoveConfiguredSensor(configuredSensor, save);
        }

        public List<string> GetSourceTelegrams(string sourceType)
        {
            return OwnShipConfiguration.GetSourceTelegrams(sourceType);
        }

        public void MoveSourceTelegramsUp(string sourceType, List<string> telegramList, string telegramToMove)
        {
            OwnShipConfiguration.MoveSourceTelegramsUp(sourceType, telegramList, telegramToMove);
        }

        public void MoveSourceTelegramsDown(string sourceType, List<string> telegramList, string telegramToMove)
        {
            OwnShipConfiguration.MoveSourceTelegramsDown(sourceType, telegramList, telegramToMove);
        }

        public void LoadSensorsConfiguration()
        {
            OwnShipConfiguration.LoadSensorsConfiguration();
        }

        public void ClearSensorsConfiguration()
        {
            OwnShipConfiguration.ClearSensorsConfiguration();
        }

        public void SaveSensorsConfiguration()
        {
            OwnShipConfiguration.SaveSensorsConfiguration();
        }

        public void GetPositionForTransducer(string channelIdLong, ulong pingTime, out double latDeg, out double lonDeg)
        {
            OwnShipConfiguration.GetPositionForTransducer(channelIdLong, pingTime, out latDeg, out lonDeg);
        }

        public string GetTelegramSubscriptionPath(string telegram)
        {
            return OwnShipConfiguration.GetTelegramSubscriptionPath(telegram);
        }

        public string CurrentPositionSensor { get { return OwnShipConfiguration.CurrentPositionSensor; } }

        public string CurrentMotionSensor { get { return OwnShipConfiguration.CurrentMotionSensor; } }

        public bool IsDynamicSensorUsed()
        {
            return OwnShipConfiguration.IsDynamicSensorUsed();
        }

        public bool IsTelegramSourceUsed(string telegramName)
        {
            return OwnShipConfiguration.IsTelegramSourceUsed(telegramName);
        }

        public ConfiguredSensor GetConfiguredSensor(string telegramName)
        {
            return OwnShipConfiguration.GetConfiguredSensor(telegramName);
        }

        public bool ApplyInducedHeave { get { return OwnShipConfiguration.ApplyInducedHeave; } }

        #endregion
    }
}
