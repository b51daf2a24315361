using System;
using System.ServiceModel;
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Environment;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.NavigationAndMotion;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.PhysicalConfiguration;

namespace Lornevia.TopsideApiContracts.OwnShip
{
    /// <summary>
    /// The physical configuration of the vessel: ship data, offsets and rotations of its equipment.
    /// </summary>
    [ServiceContract(Namespace = "http://Lornevia.TopsideApiContracts.OwnShip", CallbackContract = typeof(IPhysicalConfigurationServiceCallback))]
    public interface IPhysicalConfigurationService
    {
        /// <summary>
        /// Sets the ship data.
        /// </summary>
        [OperationContract]
        void SetShipData(OffsetAndDimension offsetAndDimension);

        /// <summary>
        /// Sets the rotation data of an equipment.
        /// </summary>
        [OperationContract]
        void SetRotationData(RotateableEquipmentType rotateableEquipmentType, OffsetAndRotation offsetAndRotation, string id);

        /// <summary>
        /// Sets the offset data of an equipment.
        /// </summary>
        [OperationContract]
        void SetOffsetData(OffsetEquipmentType offsetEquipmentType, Offset offset);

        /// <summary>
        /// The ship data.
        /// </summary>
        [OperationContract]
        OffsetAndDimension GetShipData();

        /// <summary>
        /// The default transducer installation data.
        /// </summary>
        [OperationContract]
        OffsetAndRotation GetDefaultTransducerInstallationData();

        /// <summary>
        /// The rotation data of an equipment.
        /// </summary>
        [OperationContract]
        OffsetAndRotation GetRotationData(RotateableEquipmentType rotateableEquipmentType, string id);

        /// <summary>
        /// The ids of the rotation data of an equipment type.
        /// </summary>
        [OperationContract]
        string[] GetAllRotationDataIds(RotateableEquipmentType rotateableEquipmentType);

        /// <summary>
        /// The offset data of an equipment.
        /// </summary>
        [OperationContract]
        Offset GetOffsetData(OffsetEquipmentType offsetEquipmentType);

        /// <summary>
        /// Subscribes to changes of a kind of physical configuration.
        /// </summary>
        [OperationContract]
        void SubscribeToPhysicalConfiguration(PhysicalConfigurationType physicalConfigurationType);
    }
}
