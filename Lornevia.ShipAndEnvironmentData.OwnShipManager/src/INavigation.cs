namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
    using System;

    using CommonAndInterfaces.ManagedInterfaces;
    using CommonAndInterfaces.TopsideApiDataTypes.NavigationAndMotion;

    /// <summary>
    /// Navigation Data handler
    /// </summary>
    /// <remarks>
    /// This interface provides all the includes all the updated Navigation data formatted 
    /// to the needed values in the correct reference frames
    /// </remarks>
    public interface INavigation
    {
        /// <summary>
        /// Gets access to the SPingInfo.
        /// </summary>
        /// <param name="pingInfo">SPingInfo object</param>
        void GetPingInfo(ref SPingInfo pingInfo);

        /// <summary>
        /// Gets the current speed
        /// </summary>
        /// <returns>current speed in meter/second.</returns>
        double CurrentSpeed { get; }

        /// <summary>
        /// Current vessel speed.
        /// </summary>
        SpeedValueWithTimeStamp CurrentSpeedWithTimeStamp { get; }

        /// <summary>
        /// Speed changed callback.
        /// </summary>
        event Action<SpeedValueWithTimeStamp> SpeedChanged;

        /// <summary>
        /// Is set/reset when speed has been set/reset manually.
        /// </summary>
        bool IsManualSpeed { get; }

        /// <summary>
        /// Raised with the new flag value whenever IsManualSpeed changes.
        /// </summary>
        event OnParameterAttributeChanged<bool> IsManualSpeedChanged;

        /// <summary>
        /// Gets the vessel distance, i.e. "Log".
        /// </summary>
        /// <returns>current vessel distance, in nm.</returns>
        double CurrentVesselDistance { get; }

        /// <summary>
        /// Gets the current distance log
        /// </summary>
        IDistanceLog DistanceLog { get; }

        /// <summary>
        /// Current robust position.
        /// </summary>
        PositionInfo CurrentPosition { get; }

        /// <summary>
        /// Current vessel position.
        /// </summary>
        PositionWithTimeStamp CurrentPositionWithTimeStamp { get; }

        /// <summary>
        /// Position changed callback.
        /// </summary>
        event Action<PositionWithTimeStamp> PositionChanged;

        /// <summary>
        /// Position update callback
        /// </summary>
        event EventHandler<PositionUpdateEventArgs> PositionUpdateEvent;

        /// <summary>
        /// Notifies this object with a new dataset.
        /// </summary>
        /// <paramref name="pingInfoDataset">
        /// The dataset.
        /// </paramref>
        void NewDatasetCallback(IPingInfoDataset pingInfoDataset);

        /// <summary>
        /// Gets the ship speed along (as used by the mixing )
        /// </summary>
        /// <returns>Current ship speed along in meter/second</returns>
        double SpeedAlong { get; }

        /// <summary>
        /// Gets the ship speed athwart (as used by the mixing )
        /// </summary>
        /// <returns>Current ship speed athwart in meter/second</returns>
        double SpeedAthwart { get; }

        /// <summary>
        /// Gets the ship speed vertical(as used by the mixing )
        /// </summary>
        /// <returns>Current ship speed vertical in meter/second</returns>
        double SpeedVertical { get; }

        /// <summary>
        /// Handles a new ping info sent by ping interface.
        /// </summary>
        /// <param name="pingInfo"> The ping info. </param>
        void HandleNewPingInfo(SPingInfo pingInfo);

        /// <summary>
        /// Sets the debug level.
        /// </summary>
        int Debug { set; }

        /// <summary>
        /// Current vessel course.
        /// </summary>
        double CurrentCourse { get; }
        
        /// <summary>
        /// Current vessel course.
        /// </summary>
        CourseValueWithTimeStamp CurrentCourseWithTimeStamp { get; }

        /// <summary>
        /// Course changed callback.
        /// </summary>
        event Action<CourseValueWithTimeStamp> CourseChanged;

        /// <summary>
        /// Current vessel heading.
        /// </summary>
        double CurrentHeading { get; }

        /// <summary>
        /// Current vessel heading.
        /// </summary>
        HeadingValueWithTimeStamp CurrentHeadingWithTimeStamp { get; }

        /// <summary>
        /// Heading changed callback.
        /// </summary>
        event Action<HeadingValueWithTimeStamp> HeadingChanged;

        /// <summary>
        /// Current navigation data.
        /// </summary>
        NavigationDataWithTimeStamp CurrentNavigationDataWithTimeStamp { get; }
        
        /// <summary>
        /// Navigation data changed callback.
        /// </summary>
        event Action<NavigationDataWithTimeStamp> NavigationDataChanged;

        /// <summary>
        /// Current draft sensor data.
        /// </summary>
        DraftSensorDataWithTimeStamp CurrentDraftSensorDataWithTimeStamp { get; }

        /// <summary>
        /// Draft sensor data changed callback.
        /// </summary>
        event Action<DraftSensorDataWithTimeStamp> DraftSensorDataChanged;

        /// <summary>
        /// Current bottom depth data.
        /// </summary>
        BottomDepthDataWithTimeStamp CurrentBottomDepthDataWithTimeStamp { get; }

        /// <summary>
        /// Bottom depth data changed callback.
        /// </summary>
        event Action<BottomDepthDataWithTimeStamp> BottomDepthDataChanged;
    }
}
