/*
 * Client proxy for the physical configuration service. Setters, getters and the subscribe call go
 * straight to Service, with no catch, so service exceptions reach the caller. Change notifications
 * arrive on PhysicalConfigurationServiceCallback, which logs each one and then raises a matching
 * event. The proxy's public events have no storage of their own: their add and remove forward to
 * the callback's events. The callback is created along with the proxy, so handlers can be attached
 * before connecting, and every ConnectToServer call passes that same instance to Initialize.
 */
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.PhysicalConfiguration;
using Lornevia.TopsideApiContracts.OwnShip;
using Lornevia.WcfUtilities.Base;
using Lornevia.WcfUtilities.Client;
using Lornevia.WcfUtilities.Intranet;
using SonarTopsideProxies.Ownship;
using Lornevia.TopsideApiInterfaces.OwnShip;

namespace SonarTopsideProxies.Ownship
{
    [ServiceProxyBehavior]
    public class PhysicalConfigurationServiceProxy : IntranetProxyBase<IPhysicalConfigurationService>, IPhysicalConfiguration
    {
        /// <summary>
        /// Initialised here rather than in ConnectToServer, so event subscriptions made before
        /// connecting still take effect.
        /// </summary>
        private readonly PhysicalConfigurationServiceCallback _callback = new PhysicalConfigurationServiceCallback();

        #region IPhysicalConfiguration

        /// <summary>
        /// Subscribing here adds the handler to the callback's event, so the handler runs when the
        /// service calls NotifyShipData.
        /// </summary>
        public event NotifyShipDataDelegate NotifyShipDataChanged
        {
            add { _callback.NotifyShipDataChanged += value; }
            remove { _callback.NotifyShipDataChanged -= value; }
        }

        public event NotifyRotationDataDelegate NotifyRotationDataChanged
        {
            add { _callback.NotifyRotationDataChanged += value; }
            remove { _callback.NotifyRotationDataChanged -= value; }
        }

        public event NotifyOffsetDataDelegate NotifyOffsetDataChanged
        {
            add { _callback.NotifyOffsetDataChanged += value; }
            remove { _callback.NotifyOffsetDataChanged -= value; }
        }

        public event NotifyDefaultTransducerInstallationDataDelegate NotifyDefaultTransducerInstallationDataChanged
        {
            add { _callback.NotifyDefaultTransducerInstallationDataChanged += value; }
            remove { _callback.NotifyDefaultTransducerInstallationDataChanged -= value; }
        }

        public override void Shutdown()
        {
            Terminate();
        }

        public override void ConnectToServer(string baseAddress)
        {
            Initialize(_callback, baseAddress);
        }

        public void SetShipData(OffsetAndDimension offsetAndDimension)
        {
            Service.SetShipData(offsetAndDimension);
        }

        /// <summary>
        /// id defaults to null and is passed through unchanged.
        /// </summary>
        public void SetRotationData(RotateableEquipmentType rotateableEquipmentType, OffsetAndRotation offsetAndRotation, string id = null)
        {
            Service.SetRotationData(rotateableEquipmentType, offsetAndRotation, id);
        }

        public void SetOffsetData(OffsetEquipmentType offsetEquipmentType, Offset offset)
        {
            Service.SetOffsetData(offsetEquipmentType, offset);
        }

        public OffsetAndDimension GetShipData()
        {
            return Service.GetShipData();
        }

        public OffsetAndRotation GetDefaultTransducerInstallationData()
        {
            return Service.GetDefaultTransducerInstallationData();
        }

        public OffsetAndRotation GetRotationData(RotateableEquipmentType rotateableEquipmentType, string id = null)
        {
            return Service.GetRotationData(rotateableEquipmentType, id);
        }

        public string[] GetAllRotationDataIds(RotateableEquipmentType rotateableEquipmentType)
        {
            return Service.GetAllRotationDataIds(rotateableEquipmentType);
        }

        public Offset GetOffsetData(OffsetEquipmentType offsetEquipmentType)
        {
            return Service.GetOffsetData(offsetEquipmentType);
        }

        public void SubscribeToPhysicalConfiguration(PhysicalConfigurationType physicalConfigurationType)
        {
            Service.SubscribeToPhysicalConfiguration(physicalConfigurationType);
        }

        #endregion
    }

    internal class PhysicalConfigurationServiceCallback : ServiceCallbackBase, IPhysicalConfigurationServiceCallback
    {
        internal event NotifyShipDataDelegate NotifyShipDataChanged;
        internal event NotifyRotationDataDelegate NotifyRotationDataChanged;
        internal event NotifyOffsetDataDelegate NotifyOffsetDataChanged;
        internal event NotifyDefaultTransducerInstallationDataDelegate NotifyDefaultTransducerInstallationDataChanged;

        #region IPhysicalConfigurationServiceCallback

        public void NotifyShipData(OffsetAndDimension offsetAndDimension)
        {
            // The log line is written before any handler runs, so it appears even when no handler
            // is attached.
            LogMessage(string.Format("NotifyShipData: {0}", PrintOffsetAndDimension(offsetAndDimension)));
            if (NotifyShipDataChanged != null)
            {
                NotifyShipDataChanged(offsetAndDimension);
            }
        }

        public void NotifyRotationData(OffsetAndRotation offsetAndRotation, RotateableEquipmentType type, string id)
        {
            LogMessage(string.Format("NotifyRotationData {0}({1}): {2}", type, id, PrintOffsetAndRotation(offsetAndRotation)));
            if (NotifyRotationDataChanged != null)
            {
                // The arguments are reordered for the event: the service passes
                // (offsetAndRotation, type, id) and handlers receive (type, offsetAndRotation,
                // id). NotifyOffsetData turns (offset, type) into (type, offset) in the same way.
                NotifyRotationDataChanged(type, offsetAndRotation, id);
            }
        }

        public void NotifyOffsetData(Offset offset, OffsetEquipmentType type)
        {
            LogMessage(string.Format("NotifyOffsetData {0}: {1}", type, PrintOffset(offset)));
            if (NotifyOffsetDataChanged != null)
            {
                NotifyOffsetDataChanged(type, offset);
            }
        }

        public void NotifyDefaultTransducerInstallationData(OffsetAndRotation data)
        {
            LogMessage(string.Format("NotifyDefaultTransducerInstallationData: {0}", PrintOffsetAndRotation(data)));
            if (NotifyDefaultTransducerInstallationDataChanged != null)
            {
                NotifyDefaultTransducerInstallationDataChanged(data);
            }
        }

        #endregion IPhysicalConfigurationServiceCallback

        #region PrintMethods

        /// <summary>
        /// The print helpers build the log text by concatenation. Offset (1, 2, 3) with rotation
        /// (0, 90, 0) gives "offset = (1, 2, 3), Rotation = (0, 90, 0)", and the numbers use the
        /// current culture's format.
        /// </summary>
        private string PrintOffsetAndRotation(OffsetAndRotation oar)
        {
            return PrintOffset(oar.Offset) + ", " + PrintRotation(oar.Rotation);
        }

        private string PrintOffsetAndDimension(OffsetAndDimension oad)
        {
            return PrintOffset(oad.Offset) + ", " + PrintDimension(oad.Dimension);
        }

        private string PrintOffset(Offset offset)
        {
            return "offset = (" + offset.X + ", " + offset.Y + ", " + offset.Z + ")";
        }

        private string PrintRotation(Rotation r)
        {
            return "Rotation = (" + r.AroundX + ", " + r.AroundY + ", " + r.AroundZ + ")";
        }

        private string PrintDimension(Dimension d)
        {
            // A dimension prints only Length and Width.
            return "Dimension = (" + d.Length + ", " + d.Width + ")";
        }

        #endregion PrintMethods
    }
}
