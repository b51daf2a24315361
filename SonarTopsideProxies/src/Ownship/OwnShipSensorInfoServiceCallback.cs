/*
 * Receives the own-ship sensor service's notifications about manual settings and forwards each one
 * to the proxy it was built with. The class holds no state beyond that proxy reference and does no
 * conversion or filtering. Each of the ten callbacks maps to exactly one Fire call on the proxy,
 * with the same arguments in the same order.
 */
using Lornevia.WcfUtilities.Client;
using System.ServiceModel;

namespace SonarTopsideProxies.Ownship
{
    internal class OwnShipSensorInfoServiceCallback : ServiceCallbackBase, Lornevia.TopsideApiContracts.OwnShip.IOwnShipSensorInfoServiceCallback
    {
        /// <summary>
        /// Set once in the constructor. If it is null, each callback throws when it runs.
        /// </summary>
        private readonly OwnShipSensorInfoServiceProxy _ownShipSensorInfo;

        public OwnShipSensorInfoServiceCallback(OwnShipSensorInfoServiceProxy ownShipSensorInfo)
        {
            _ownShipSensorInfo = ownShipSensorInfo;
        }

        public void ManualSpeedSettingChanged(Lornevia.CommonAndInterfaces.TopsideApiDataTypes.NavigationAndMotion.ManualSetting setting)
        {
            _ownShipSensorInfo.FireManualSpeedSettingChanged(setting);
        }

        public void ManualVesselDepthSettingChanged(Lornevia.CommonAndInterfaces.TopsideApiDataTypes.NavigationAndMotion.ManualSetting setting)
        {
            _ownShipSensorInfo.FireManualVesselDepthSettingChanged(setting);
        }

        public void ManualHeadingSettingChanged(Lornevia.CommonAndInterfaces.TopsideApiDataTypes.NavigationAndMotion.ManualSetting setting)
        {
            _ownShipSensorInfo.FireManualHeadingSettingChanged(setting);
        }

        public void ManualCourseSettingChanged(Lornevia.CommonAndInterfaces.TopsideApiDataTypes.NavigationAndMotion.ManualSetting setting)
        {
            _ownShipSensorInfo.FireManualCourseSettingChanged(setting);
        }

        /// <summary>
        /// This is the only callback that takes two values: the manual flag travels separately from
        /// the SurfacePosition instead of inside a ManualSetting.
        /// </summary>
        public void ManualSurfacePositionSettingChanged(bool isManual, Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common.SurfacePosition value)
        {
            _ownShipSensorInfo.FireManualSurfacePositionSettingChanged(isManual, value);
        }

        public void ManualCableLengthSettingChanged(Lornevia.CommonAndInterfaces.TopsideApiDataTypes.NavigationAndMotion.ManualSetting setting)
        {
            _ownShipSensorInfo.FireManualCableLengthSettingChanged(setting);
        }

        public void ManualWaterLevelSettingChanged(Lornevia.CommonAndInterfaces.TopsideApiDataTypes.NavigationAndMotion.ManualSetting setting)
        {
            _ownShipSensorInfo.FireManualWaterLevelSettingChanged(setting);
        }

        public void ManualDropKeelSettingChanged(Lornevia.CommonAndInterfaces.TopsideApiDataTypes.NavigationAndMotion.ManualSetting setting)
        {
            _ownShipSensorInfo.FireManualDropKeelSettingChanged(setting);
        }

        /// <summary>
        /// This callback takes a ManualStringSetting, while every other one here takes
        /// ManualSetting or a SurfacePosition.
        /// </summary>
        public void ManualRemoteControlSettingChanged(Lornevia.CommonAndInterfaces.TopsideApiDataTypes.NavigationAndMotion.ManualStringSetting setting)
        {
            _ownShipSensorInfo.FireManualRemoteControlSettingChanged(setting);
        }

        public void ManualSoundVelocitySettingChanged(Lornevia.CommonAndInterfaces.TopsideApiDataTypes.NavigationAndMotion.ManualSetting setting)
        {
            _ownShipSensorInfo.FireManualSoundVelocitySettingChanged(setting);
        }
    }
}
