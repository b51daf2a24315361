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
    /// Callback of the physical configuration service.
    /// </summary>
    public interface IPhysicalConfigurationServiceCallback
    {
        /// <summary>
        /// The ship data has changed.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void NotifyShipData(OffsetAndDimension offsetAndDimension);

        /// <summary>
        /// The offset data of an equipment has changed.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void NotifyOffsetData(Offset offset, OffsetEquipmentType type);

        /// <summary>
        /// The rotation data of an equipment has changed.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void NotifyRotationData(OffsetAndRotation offsetAndRotation, RotateableEquipmentType type, string id);

        /// <summary>
        /// The default transducer installation data has changed.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void NotifyDefaultTransducerInstallationData(OffsetAndRotation offsetAndRotation);
    }
}
