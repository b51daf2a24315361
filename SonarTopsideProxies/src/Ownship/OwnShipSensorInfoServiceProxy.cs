/*
 * Turns internal calls into public events: each Fire method hands its arguments, unchanged, to the
 * subscribers of the one event it matches, on the caller's thread. Only the subscriber lists are
 * kept. Calls may therefore come in any order, and a change fired before anyone subscribes reaches
 * no one.
 */
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.NavigationAndMotion;
using Lornevia.TopsideApiInterfaces.OwnShip;

namespace SonarTopsideProxies.Ownship
{
    /// <summary>
    /// The client side of the own-ship sensor info: raises the manual-setting notifications that
    /// OwnShipSensorInfoServiceCallback receives as the events of IOwnShipSensorInfo.
    /// </summary>
    internal class OwnShipSensorInfoServiceProxy
    {
        public event ManualSpeedSettingChangedDelegate ManualSpeedSettingChanged;
        public event ManualDepthSettingChangedDelegate ManualVesselDepthSettingChanged;
        public event ManualHeadingSettingChangedDelegate ManualHeadingSettingChanged;
        public event ManualCourseSettingChangedDelegate ManualCourseSettingChanged;
        public event ManualSurfacePositionSettingChangedDelegate ManualSurfacePositionSettingChanged;
        public event ManualCableLengthSettingChangedDelegate ManualCableLengthSettingChanged;
        public event ManualWaterLevelSettingChangedDelegate ManualWaterLevelSettingChanged;
        public event ManualDropKeelSettingChangedDelegate ManualDropKeelSettingChanged;
        public event ManualRemoteControlSettingChangedDelegate ManualRemoteControlSettingChanged;
        public event ManualSoundVelocitySettingChangedDelegate ManualSoundVelocitySettingChanged;

        internal void FireManualSpeedSettingChanged(ManualSetting setting)
        {
            // The null-conditional invoke reads the delegate once, so with no subscribers the call
            // does nothing. A subscriber leaving between the check and the call still does not
            // cause a NullReferenceException. If a subscriber throws, the later subscribers are
            // skipped and the exception reaches whoever called the Fire method.
            ManualSpeedSettingChanged?.Invoke(setting);
        }

        internal void FireManualVesselDepthSettingChanged(ManualSetting setting)
        {
            ManualVesselDepthSettingChanged?.Invoke(setting);
        }

        internal void FireManualHeadingSettingChanged(ManualSetting setting)
        {
            ManualHeadingSettingChanged?.Invoke(setting);
        }

        internal void FireManualCourseSettingChanged(ManualSetting setting)
        {
            ManualCourseSettingChanged?.Invoke(setting);
        }

        /// <summary>
        /// Surface position is the one setting passed as two arguments, the manual flag and then
        /// the SurfacePosition, instead of one ManualSetting. Subscribers get them in that order.
        /// </summary>
        internal void FireManualSurfacePositionSettingChanged(bool isManual, SurfacePosition value)
        {
            ManualSurfacePositionSettingChanged?.Invoke(isManual, value);
        }

        internal void FireManualCableLengthSettingChanged(ManualSetting setting)
        {
            ManualCableLengthSettingChanged?.Invoke(setting);
        }

        internal void FireManualWaterLevelSettingChanged(ManualSetting setting)
        {
            ManualWaterLevelSettingChanged?.Invoke(setting);
        }

        internal void FireManualDropKeelSettingChanged(ManualSetting setting)
        {
            ManualDropKeelSettingChanged?.Invoke(setting);
        }

        /// <summary>
        /// Remote control carries a ManualStringSetting rather than a ManualSetting, so its
        /// subscribers receive a different argument type from the other events.
        /// </summary>
        internal void FireManualRemoteControlSettingChanged(ManualStringSetting setting)
        {
            ManualRemoteControlSettingChanged?.Invoke(setting);
        }

        internal void FireManualSoundVelocitySettingChanged(ManualSetting setting)
        {
            ManualSoundVelocitySettingChanged?.Invoke(setting);
        }
    }
}
