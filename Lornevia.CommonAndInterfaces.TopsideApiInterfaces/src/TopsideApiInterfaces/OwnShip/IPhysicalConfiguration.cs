/*
 * Contract for the vessel's physical layout. It covers ship offset and dimension, offset and
 * rotation for each rotateable equipment type (optionally for each id), and plain offsets for each
 * offset equipment type. Each Set method has a matching Get and a change event whose delegate
 * carries the same data.
 */
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.PhysicalConfiguration;

namespace Lornevia.TopsideApiInterfaces.OwnShip
{
    public delegate void NotifyShipDataDelegate(OffsetAndDimension offsetAndDimension);

    /// <summary>
    /// The rotation change includes the id, so listeners can tell apart several items of one
    /// equipment type.
    /// </summary>
    public delegate void NotifyRotationDataDelegate(RotateableEquipmentType type, OffsetAndRotation offsetAndRotation, string id);

    public delegate void NotifyOffsetDataDelegate(OffsetEquipmentType type, Offset offset);

    public delegate void NotifyDefaultTransducerInstallationDataDelegate(OffsetAndRotation data);

    public interface IPhysicalConfiguration
    {
        #region Set Values

        void SetShipData(OffsetAndDimension offsetAndDimension);

        /// <summary>
        /// The id is optional and defaults to null; pass the same id to GetRotationData to read the
        /// entry back, and use GetAllRotationDataIds to list the ids.
        /// </summary>
        void SetRotationData(RotateableEquipmentType rotateableEquipmentType, OffsetAndRotation offsetAndRotation, string id = null);

        void SetOffsetData(OffsetEquipmentType offsetEquipmentType, Offset offset);

        #endregion

        #region Get Values

        OffsetAndDimension GetShipData();

        /// <summary>
        /// Default transducer installation data has only a getter and a change event; no setter is
        /// declared here.
        /// </summary>
        OffsetAndRotation GetDefaultTransducerInstallationData();

        OffsetAndRotation GetRotationData(RotateableEquipmentType rotateableEquipmentType, string id = null);

        string[] GetAllRotationDataIds(RotateableEquipmentType rotateableEquipmentType);

        Offset GetOffsetData(OffsetEquipmentType offsetEquipmentType);

        #endregion

        #region PhysicalConfiguration value changed event

        event NotifyShipDataDelegate NotifyShipDataChanged;

        event NotifyRotationDataDelegate NotifyRotationDataChanged;

        event NotifyOffsetDataDelegate NotifyOffsetDataChanged;

        event NotifyDefaultTransducerInstallationDataDelegate NotifyDefaultTransducerInstallationDataChanged;

        #endregion
    }
}
