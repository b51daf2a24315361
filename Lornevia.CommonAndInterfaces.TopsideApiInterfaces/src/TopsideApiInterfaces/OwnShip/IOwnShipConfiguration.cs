using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using System.Collections.Generic;

namespace Lornevia.TopsideApiInterfaces.OwnShip
{
    /// <summary>
    /// The argument is the name of the new motion data source.
    /// </summary>
    public delegate void MotionDataSourceChangedDelegate(string motionDataSource);

    public interface IOwnShipConfiguration
    {
        /// <summary>
        /// Gets the available sensor list.
        /// </summary>
        /// <returns>a list of sensor definitions for the sensors
        /// this version of the software supports.</returns>
        AvailableSensor[] GetAvailableSensorList();

        /// <summary>
        /// Gets the configured sensor list.
        /// </summary>
        /// <returns>an array of sensor definitions</returns>
        ConfiguredSensor[] GetConfiguredSensorList();

        /// <summary>
        /// Adds the configured sensor.
        /// </summary>
        /// <param name="configuredSensor">The configured sensor.</param>
        /// <param name="telegramConfiguration">The telegram configuration.</param>
        /// <param name="save">if set to <c>true</c> [save].</param>
        /// <returns></returns>
        ConfiguredSensor AddConfiguredSensor(ConfiguredSensor configuredSensor, List<string> telegramConfiguration, bool save);

        /// <summary>
        /// Removes the configured sensor.
        /// </summary>
        /// <param name="configuredSensor">The configured sensor.</param>
        /// <param name="save">if set to <c>true</c> [save].</param>
        void RemoveConfiguredSensor(ConfiguredSensor configuredSensor, bool save);

        /// <summary>
        /// Gets the source telegrams.
        /// </summary>
        /// <param name="sourceType">Type of the source.</param>
        /// <returns></returns>
        List<string> GetSourceTelegrams(string sourceType);

        /// <summary>
        /// Moves the source telegrams up.
        /// </summary>
        /// <param name="sourceType">Type of the source.</param>
        /// <param name="telegramList">The telegram list.</param>
        /// <param name="telegramToMove">The telegram to move.</param>
        void MoveSourceTelegramsUp(string sourceType, List<string> telegramList, string telegramToMove);
        /// <summary>
        /// Moves the source telegrams down.
        /// </summary>
        /// <param name="sourceType">Type of the source.</param>
        /// <param name="telegramList">The telegram list.</param>
        /// <param name="telegramToMove">The telegram to move.</param>
        void MoveSourceTelegramsDown(string sourceType, List<string> telegramList, string telegramToMove);

        /// <summary>
        /// Raised when configured sensors are added, removed or reloaded.
        /// </summary>
        event System.EventHandler SensorListChanged;

        /// <summary>
        /// Loads the sensors configuration.
        /// </summary>
        void LoadSensorsConfiguration();
        /// <summary>
        /// Clears the sensors configuration.
        /// </summary>
        void ClearSensorsConfiguration();

        /// <summary>
        /// Saves the sensors configuration.
        /// </summary>
        void SaveSensorsConfiguration();

        /// <summary>
        /// Gets the position for transducer.
        /// </summary>
        /// <param name="channelIdLong">The channel id long.</param>
        /// <param name="pingTime">The ping time.</param>
        /// <param name="latDeg">The lat deg.</param>
        /// <param name="lonDeg">The lon deg.</param>
        void GetPositionForTransducer(string channelIdLong, ulong pingTime, out double latDeg, out double lonDeg);

        /// <summary>
        /// Resolves the subscription path for a given telegram name.
        /// </summary>
        string GetTelegramSubscriptionPath(string telegram);

        /// <summary>
        /// Names the sensor now used for position.
        /// </summary>
        string CurrentPositionSensor { get; }
        string CurrentMotionSensor { get; }

        /// <summary>
        /// Tells whether a dynamic sensor takes part in the current configuration.
        /// </summary>
        bool IsDynamicSensorUsed();
        bool IsTelegramSourceUsed(string telegram);

        /// <summary>
        /// Looks up the configured sensor that provides the named telegram.
        /// </summary>
        ConfiguredSensor GetConfiguredSensor(string telegramName);
        /// <summary>
        /// When true, the implementer corrects motion for induced heave.
        /// </summary>
        bool ApplyInducedHeave { get; }
    }
}
