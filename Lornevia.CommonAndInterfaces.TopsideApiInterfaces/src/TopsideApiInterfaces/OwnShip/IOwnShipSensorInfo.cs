/*
 * Contract for own-ship sensor inputs, where each quantity can come from a selected source or from
 * a manually entered value. Examples are speed, heading, course, vessel and echo depth, cable
 * length, water level, drop keel and sound velocity. An IsManual flag selects manual mode and a
 * Manual property holds the number, while Minimum and Maximum properties give its range. String
 * properties name the current and available sources, and per-quantity events report changes to
 * manual settings.
 */
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.NavigationAndMotion;

namespace Lornevia.TopsideApiInterfaces.OwnShip
{
    /// <summary>
    /// Each numeric manual-setting delegate passes a ManualSetting, so depth, speed, heading,
    /// course, cable length, water level, drop keel and sound velocity handlers share one shape.
    /// </summary>
    public delegate void ManualDepthSettingChangedDelegate(ManualSetting manualVesselDepthSetting);

    public delegate void ManualSpeedSettingChangedDelegate(ManualSetting manualSpeedSetting);

    public delegate void ManualHeadingSettingChangedDelegate(ManualSetting manualHeadingSetting);

    public delegate void ManualCourseSettingChangedDelegate(ManualSetting manualCourseSetting);

    /// <summary>
    /// Surface position differs from the others: its handler gets the manual flag and the
    /// SurfacePosition as two arguments instead of one ManualSetting.
    /// </summary>
    public delegate void ManualSurfacePositionSettingChangedDelegate(bool isManual,
        SurfacePosition value);

    public delegate void ManualCableLengthSettingChangedDelegate(ManualSetting manualCableLengthSetting);

    public delegate void ManualWaterLevelSettingChangedDelegate(ManualSetting manualWaterLevelSetting);

    public delegate void ManualDropKeelSettingChangedDelegate(ManualSetting manualDropKeelSetting);

    /// <summary>
    /// Remote control is text-valued, so its change carries a ManualStringSetting, and it has no
    /// Minimum or Maximum property.
    /// </summary>
    public delegate void ManualRemoteControlSettingChangedDelegate(ManualStringSetting manualRemoteControlSetting);
    public delegate void ManualSoundVelocitySettingChangedDelegate(ManualSetting manualSoundVelocitySetting);
    public delegate void ManualSoundVelocityProfileSettingChangedDelegate(ManualSetting manualSoundVelocityProfileSetting);

    public interface IOwnShipSensorInfo
    {
        #region Manual infos

        /// <summary>
        /// Pairs with ManualSpeed; the same flag-plus-value pattern repeats for each IsManual
        /// property below.
        /// </summary>
        bool IsManualSpeed { get; set; }

        double ManualSpeed { get; set; }

        bool IsManualVesselDepth { get; set; }

        double ManualVesselDepth { get; set; }

        /// <summary>
        /// Echo depth has a flag, a value, a range and sources, but no change event is declared for
        /// it in this interface.
        /// </summary>
        bool IsManualEchoDepth { get; set; }

        double ManualEchoDepth { get; set; }

        bool IsManualHeading { get; set; }

        double ManualHeading { get; set; }

        bool IsManualCourse { get; set; }

        double ManualCourse { get; set; }

        /// <summary>
        /// The matching value is ManualSurfacePosition further down, typed as SurfacePosition
        /// rather than double.
        /// </summary>
        bool IsManualSurfacePosition { get; set; }

        #endregion

        #region Sensor infos

        /// <summary>
        /// Current-source properties are settable strings, while the matching Available properties
        /// list candidates as one string each.
        /// </summary>
        string CurrentPositionSource { get; set; }

        string CurrentHeadingSource { get; set; }

        string CurrentSpeedSource { get; set; }

        string CurrentVesselDepthSource { get; set; }

        string CurrentEchoDepthSource { get; set; }
        
        /// <summary>
        /// Motion data has sources only, with no manual flag or manual value.
        /// </summary>
        string CurrentMotionDataSource { get; set; }

        string AvailablePositionSources { get; }

        string AvailableHeadingSources { get; }

        string AvailableSpeedSources { get; }

        string AvailableVesselDepthSources { get; }

        string AvailableEchoDepthSources { get; }

        string AvailableMotionDataSources { get; }

        #endregion

        bool IsManualCableLength { get; set; }

        double ManualCableLength { get; set; }

        bool IsManualWaterLevel { get; set; }

        double ManualWaterLevel { get; set; }

        bool IsManualDropKeel { get; set; }

        double ManualDropKeel { get; set; }

        bool IsManualRemoteControl { get; set; }

        string ManualRemoteControl { get; set; }

        string CurrentCableLengthSource { get; set; }

        string CurrentWaterLevelSource { get; set; }

        string CurrentDropKeelSource { get; set; }

        string CurrentRemoteControlSource { get; set; }

        /// <summary>
        /// Both sound velocity and sound velocity profile have a settable current source, but an
        /// available-sources list is given here only for the profile.
        /// </summary>
        string CurrentSoundVelocitySource { get; set; }
        string CurrentSoundVelocityProfileSource { get; set; }

        string AvailableCableLengthSources { get; }

        string AvailableWaterLevelSources { get; }

        string AvailableDropKeelSources { get; }

        string AvailableRemoteControlSources { get; }

        string AvailableSoundVelocityProfileSources { get; }

        SurfacePosition ManualSurfacePosition { get; set; }

        /// <summary>
        /// The vessel depth event uses ManualDepthSettingChangedDelegate, not a name containing
        /// VesselDepth.
        /// </summary>
        event ManualDepthSettingChangedDelegate ManualVesselDepthSettingChanged;

        event ManualSpeedSettingChangedDelegate ManualSpeedSettingChanged;

        event ManualHeadingSettingChangedDelegate ManualHeadingSettingChanged;

        event ManualCourseSettingChangedDelegate ManualCourseSettingChanged;

        event ManualSurfacePositionSettingChangedDelegate ManualSurfacePositionSettingChanged;

        event ManualCableLengthSettingChangedDelegate ManualCableLengthSettingChanged;

        event ManualWaterLevelSettingChangedDelegate ManualWaterLevelSettingChanged;

        event ManualDropKeelSettingChangedDelegate ManualDropKeelSettingChanged;

        event ManualRemoteControlSettingChangedDelegate ManualRemoteControlSettingChanged;

        event ManualSoundVelocitySettingChangedDelegate ManualSoundVelocitySettingChanged;

        /// <summary>
        /// IEnvironmentControl also has a ManualSoundVelocity, typed ManualSetting there but double
        /// here. Its range properties share names with IEnvironmentControlMinimumMaximum.
        /// </summary>
        bool IsManualSoundVelocity { get; set; }
        double ManualSoundVelocity { get; set; }


        //*********** Min max values for displayed variables *************//       
        double ManualHeadingMinimum { get; }
        /// <summary>
        /// Each Minimum and Maximum pair gives the range for the matching manual value; for
        /// example, ManualHeadingMinimum to ManualHeadingMaximum applies to ManualHeading.
        /// </summary>
        double ManualHeadingMaximum { get; }

        double ManualSpeedMinimum { get; }
        double ManualSpeedMaximum { get; }

        double ManualVesselDepthMinimum { get; }
        double ManualVesselDepthMaximum { get; }

        double ManualEchoDepthMinimum { get; }
        double ManualEchoDepthMaximum { get; }

        double ManualDropKeelMinimum { get; }
        double ManualDropKeelMaximum { get; }

        double ManualWaterLevelMinimum { get; }
        double ManualWaterLevelMaximum { get; }

        double ManualCableLengthMinimum { get; }
        double ManualCableLengthMaximum { get; }

        double ManualSoundVelocityMinimum { get; }
        double ManualSoundVelocityMaximum { get; }

        /// <summary>
        /// Discards the sound velocity profile; IEnvironmentControl declares a similarly named
        /// DiscardSoundVelocityProfile.
        /// </summary>
        void SoundVelocityProfileDiscard();
    }
}
