/*
 * Forwards physical configuration changes (ship dimensions, equipment offsets and rotations, and
 * the default transducer installation) to one client callback, each call wrapped in
 * ServiceBase.RunMethod with a message naming the method.
 */
using Lornevia.TopsideApiContracts.OwnShip;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.PhysicalConfiguration;
using Lornevia.WcfUtilities.Server;


namespace Lornevia.SonarTopsideServices
{
    public class PhysicalConfigurationServiceCallback
    {
        /// <summary>
        /// Set once by the constructor and not checked for null here.
        /// </summary>
        private readonly IPhysicalConfigurationServiceCallback _callback;

        internal PhysicalConfigurationServiceCallback(IPhysicalConfigurationServiceCallback callback)
        {
            _callback = callback;
        }

        internal void OnShipDataChanged(OffsetAndDimension offsetAndDimension)
        {
            ServiceBase.RunMethod(() => {
                _callback.NotifyShipData(offsetAndDimension);
            }, "OnShipDataChanged failed: ");
        }

        internal void OnOffsetDataChanged(OffsetEquipmentType type, Offset offset)
        {
            ServiceBase.RunMethod(() => {
                // The contract takes the offset before the equipment type, the reverse of this
                // method's parameter order.
                _callback.NotifyOffsetData(offset, type);
            }, "OnOffsetDataChanged failed: ");
        }

        internal void OnRotationDataChanged(RotateableEquipmentType type, OffsetAndRotation offsetAndRotation, string id)
        {
            ServiceBase.RunMethod(() => {
                // Arguments are reordered to match the contract: rotation data first, then
                // equipment type, then identifier.
                _callback.NotifyRotationData(offsetAndRotation, type, id);
            }, "OnRotationDataChanged failed: ");
        }

        internal void OnDefaultTransducerInstallationDataChanged(OffsetAndRotation offsetAndRotation)
        {
            ServiceBase.RunMethod(() => {
                _callback.NotifyDefaultTransducerInstallationData(offsetAndRotation);
            }, "OnDefaultTransducerInstallationDataChanged failed: ");
        }
    }
}
