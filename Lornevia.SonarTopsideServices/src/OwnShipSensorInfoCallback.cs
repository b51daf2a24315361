using System;
using Lornevia.TopsideApiContracts.OwnShip;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.NavigationAndMotion;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;
using Lornevia.WcfUtilities.Server;


namespace Lornevia.SonarTopsideServices
{
    internal class OwnShipSensorInfoCallback
    {
        private readonly IOwnShipSensorInfoServiceCallback _callback;

        internal OwnShipSensorInfoCallback(IOwnShipSensorInfoServiceCallback cb)
        {
            _callback = cb;
        }

        private static void LogMessage(string message)
        {
#if DEBUG
            Console.WriteLine(message);
#endif
        }

        internal void ManualSpeedSettingChanged(ManualSetting manualSpeedSetting)
        {
            ServiceBase.RunMethod(() => {
                _callback.ManualSpeedSettingChanged(manualSpeedSetting);
            }, "ManualSpeedSettingChanged failed: ");
        }

        internal void ManualVesselDepthSettingChanged(ManualSetting manualVesselDepthSetting)
        {
            ServiceBase.RunMethod(() => {
                _callback.ManualVesselDepthSettingChanged(manualVesselDepthSetting);
            }, "ManualVesselDepthSettingChanged failed: ");
        }

        internal void ManualHeadingSettingChanged(ManualSetting manualHeadingSetting)
        {
            ServiceBase.RunMethod(() => {
                _callback.ManualHeadingSettingChanged(manualHeadingSetting);
            }, "ManualHeadingSettingChanged failed: ");
        }

        internal void ManualCourseSettingChanged(ManualSetting manualCourseSetting)
        {
            ServiceBase.RunMethod(() => {
                _callback.ManualCourseSettingChanged(manualCourseSetting);
            }, "ManualCourseSettingChanged failed: ");
        }

        internal void ManualSurfacePositionSettingChanged(bool isManual, SurfacePosition value)
        {
            ServiceBase.RunMethod(() => {
                _callback.ManualSurfacePositionSettingChanged(isManual, value);
            }, "ManualSurfacePositionSettingChanged failed: ");
        }

        internal void ManualCableLengthSettingChanged(ManualSetting manualCableLengthSetting)
        {
            ServiceBase.RunMethod(() => {
                _callback.ManualCableLengthSettingChanged(manualCableLengthSetting);
            }, "ManualCableLengthSettingChanged failed: ");
        }

        internal void ManualWaterLevelSettingChanged(ManualSetting manualWaterLevelSetting)
        {
            ServiceBase.RunMethod(() => {
                _callback.ManualWaterLevelSettingChanged(manualWaterLevelSetting);
            }, "ManualWaterLevelSettingChanged failed: ");
        }

        internal void ManualDropKeelSettingChanged(ManualSetting manualDropKeelSetting)
        {
            ServiceBase.RunMethod(() => {
                _callback.ManualDropKeelSettingChanged(manualDropKeelSetting);
            }, "ManualDropKeelSettingChanged failed: ");
        }

        internal void ManualRemoteControlSettingChanged(ManualStringSetting manualRemoteControlSetting)
        {
            ServiceBase.RunMethod(() =>
            {
                _callback.ManualRemoteControlSettingChanged(manualRemoteControlSetting);
            }, "ManualRemoteControlSettingChanged failed: ");
        }

        internal void ManualSoundVelocitySettingChanged(ManualSetting manualSoundVelocitySetting)
        {
            ServiceBase.RunMethod(() => {
                _callback.ManualSoundVelocitySettingChanged(manualSoundVelocitySetting);
            }, "ManualSoundVelocitySettingChanged failed: ");
        }
    }
}
