/*
 * Passes one client's get and set calls for the own ship's physical configuration straight to the
 * configuration service, which is located on first use. SubscribeToPhysicalConfiguration creates
 * one callback wrapper on the client's channel. For each requested kind it attaches a handler to
 * the matching configuration event and stores the action that detaches it. OnServiceClosing runs
 * every stored detach action and clears the cached service and callback. All of this shared state
 * is guarded by _myLock.
 */
using System;
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.PhysicalConfiguration;
using Lornevia.TopsideApiContracts.OwnShip;
using Lornevia.TopsideApiInterfaces.OwnShip;
using Lornevia.WcfUtilities.Intranet;
using Lornevia.WcfUtilities.Server;

namespace Lornevia.SonarTopsideServices
{
    /// <summary>
    /// The own ship's physical configuration (ship data, offsets and rotations of its equipment)
    /// for one client; the changes of the kinds the client subscribes to go to its callback.
    /// </summary>
    [IntranetServiceBehavior]
    public class PhysicalConfigurationServices : ServiceBase, IPhysicalConfigurationService
    {
        /// <summary>
        /// Guards the cached configuration, the callback handler and _subscriptions.
        /// </summary>
        private readonly object _myLock = new object();

        private IPhysicalConfiguration _physicalConfiguration;
        private PhysicalConfigurationServiceCallback _callbackHandler;

        /// <summary>
        /// The subscribed kinds, each with the action that detaches it again.
        /// </summary>
        private readonly Dictionary<PhysicalConfigurationType, Action> _subscriptions = new Dictionary<PhysicalConfigurationType, Action>();

        public PhysicalConfigurationServices()
        {
            LogMessage("PhysicalConfigurationServices.CTOR", 0);
        }

        private IPhysicalConfiguration PhysicalConfiguration
        {
            get
            {
                lock (_myLock)
                {
                    if (null == _physicalConfiguration)
                    {
                        // Located on first use and cached until OnServiceClosing resets it.
                        _physicalConfiguration = LocateService<IPhysicalConfiguration>();
                    }
                    return _physicalConfiguration;
                }
            }
        }

        protected override void OnServiceClosing()
        {
            LogMessage("PhysicalConfigurationServices.OnServiceClosing", 0);
            lock (_myLock)
            {
                // Detaches every handler this client attached, so the configuration no longer
                // calls into a closed channel.
                foreach (Action unsubscribe in _subscriptions.Values)
                {
                    unsubscribe();
                }
                _subscriptions.Clear();
                // A later subscription would build a new callback on the then current channel.
                _callbackHandler = null;
                _physicalConfiguration = null;
            }
        }

        #region IPhysicalConfigurationService Members

        public void SetShipData(OffsetAndDimension offsetAndDimension)
        {
            // Setters and getters hold _myLock only while the property resolves the service, not
            // during the call itself.
            PhysicalConfiguration.SetShipData(offsetAndDimension);
        }

        public void SetRotationData(RotateableEquipmentType rotateableEquipmentType, OffsetAndRotation offsetAndRotation, string id)
        {
            PhysicalConfiguration.SetRotationData(rotateableEquipmentType, offsetAndRotation, id);
        }

        public void SetOffsetData(OffsetEquipmentType offsetEquipmentType, Offset offset)
        {
            PhysicalConfiguration.SetOffsetData(offsetEquipmentType, offset);
        }

        public OffsetAndDimension GetShipData()
        {
            return PhysicalConfiguration.GetShipData();
        }

        public OffsetAndRotation GetDefaultTransducerInstallationData()
        {
            return PhysicalConfiguration.GetDefaultTransducerInstallationData();
        }

        public OffsetAndRotation GetRotationData(RotateableEquipmentType rotateableEquipmentType, string id)
        {
            return PhysicalConfiguration.GetRotationData(rotateableEquipmentType, id);
        }

        public string[] GetAllRotationDataIds(RotateableEquipmentType rotateableEquipmentType)
        {
            return PhysicalConfiguration.GetAllRotationDataIds(rotateableEquipmentType);
        }

        public Offset GetOffsetData(OffsetEquipmentType offsetEquipmentType)
        {
            return PhysicalConfiguration.GetOffsetData(offsetEquipmentType);
        }

        /// <summary>
        /// All subscribes every kind; a kind already subscribed stays subscribed once.
        /// </summary>
        public void SubscribeToPhysicalConfiguration(PhysicalConfigurationType physicalConfigurationType)
        {
            lock (_myLock)
            {
                if (_callbackHandler == null)
                {
                    // One callback object serves every kind this client subscribes to.
                    _callbackHandler = new PhysicalConfigurationServiceCallback(GetWcfChannel<IPhysicalConfigurationServiceCallback>());
                }
                // Walks every enum value. For example, with ShipData already subscribed, a request
                // for All adds every kind except All and ShipData. A request for OffsetData adds
                // only OffsetData. The ContainsKey check prevents a kind from getting a second
                // handler.
                foreach (PhysicalConfigurationType type in Enum.GetValues(typeof(PhysicalConfigurationType)))
                {
                    if (type != PhysicalConfigurationType.All && (physicalConfigurationType == PhysicalConfigurationType.All || physicalConfigurationType == type)
                        && !_subscriptions.ContainsKey(type))
                    {
                        // The stored action is what OnServiceClosing later runs to detach this
                        // kind.
                        _subscriptions[type] = Subscribe(type, PhysicalConfiguration, _callbackHandler);
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Attaches the callback to the configuration's event of a kind; returns what detaches it.
        /// </summary>
        private static Action Subscribe(PhysicalConfigurationType type, IPhysicalConfiguration configuration, PhysicalConfigurationServiceCallback callback)
        {
            // All never reaches this switch. Any kind other than the three named ones falls into
            // the default branch and gets the default transducer installation event.
            switch (type)
            {
                case PhysicalConfigurationType.ShipData:
                    configuration.NotifyShipDataChanged += callback.OnShipDataChanged;
                    // The lambda captures the configuration and callback instances, so detaching
                    // removes the handler from the same object even after _physicalConfiguration
                    // has been cleared.
                    return () => configuration.NotifyShipDataChanged -= callback.OnShipDataChanged;
                case PhysicalConfigurationType.OffsetAndRotationData:
                    configuration.NotifyRotationDataChanged += callback.OnRotationDataChanged;
                    return () => configuration.NotifyRotationDataChanged -= callback.OnRotationDataChanged;
                case PhysicalConfigurationType.OffsetData:
                    configuration.NotifyOffsetDataChanged += callback.OnOffsetDataChanged;
                    return () => configuration.NotifyOffsetDataChanged -= callback.OnOffsetDataChanged;
                default:
                    configuration.NotifyDefaultTransducerInstallationDataChanged += callback.OnDefaultTransducerInstallationDataChanged;
                    return () => configuration.NotifyDefaultTransducerInstallationDataChanged -= callback.OnDefaultTransducerInstallationDataChanged;
            }
        }
    }
}
