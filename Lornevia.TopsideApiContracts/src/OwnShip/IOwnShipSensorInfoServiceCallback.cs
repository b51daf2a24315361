using System;
using System.ServiceModel;
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Environment;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.NavigationAndMotion;

namespace Lornevia.TopsideApiContracts.OwnShip
{
    /// <summary>
    /// Callback with the manual sensor settings of the own ship.
    /// </summary>
    public interface IOwnShipSensorInfoServiceCallback
    {
        /// <summary>
        /// The manual speed setting has changed.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void ManualSpeedSettingChanged(ManualSetting setting);

        /// <summary>
        /// The manual vessel depth setting has changed.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void ManualVesselDepthSettingChanged(ManualSetting setting);

        /// <summary>
        /// The manual heading setting has changed.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void ManualHeadingSettingChanged(ManualSetting setting);

        /// <summary>
        /// The manual course setting has changed.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void ManualCourseSettingChanged(ManualSetting setting);

        /// <summary>
        /// The manual surface position setting has changed.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void ManualSurfacePositionSettingChanged(bool isManual, SurfacePosition value);

        /// <summary>
        /// The manual cable length setting has changed.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void ManualCableLengthSettingChanged(ManualSetting setting);

        /// <summary>
        /// The manual water level setting has changed.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void ManualWaterLevelSettingChanged(ManualSetting setting);

        /// <summary>
        /// The manual drop keel setting has changed.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void ManualDropKeelSettingChanged(ManualSetting setting);

        /// <summary>
        /// The manual remote control setting has changed.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void ManualRemoteControlSettingChanged(ManualStringSetting setting);

        /// <summary>
        /// The manual sound velocity setting has changed.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void ManualSoundVelocitySettingChanged(ManualSetting setting);
    }
}
