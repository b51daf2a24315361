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
    /// Configuration of the own ship sensors and their telegrams.
    /// </summary>
    [ServiceContract(Namespace = "http://Lornevia.TopsideApiContracts.OwnShip", CallbackContract = typeof(IOwnShipConfigurationServiceCallback))]
    public interface IOwnShipConfigurationService
    {
        /// <summary>
        /// The sensors that can be configured.
        /// </summary>
        [OperationContract]
        AvailableSensor[] GetAvailableSensorList();

        /// <summary>
        /// The configured sensors.
        /// </summary>
        [OperationContract]
        ConfiguredSensor[] GetConfiguredSensorList();

        /// <summary>
        /// Adds a configured sensor.
        /// </summary>
        [OperationContract]
        ConfiguredSensor AddConfiguredSensor(ConfiguredSensor configuredSensor, List<string> telegramConfiguration, bool save);

        /// <summary>
        /// Removes a configured sensor.
        /// </summary>
        [OperationContract]
        void RemoveConfiguredSensor(ConfiguredSensor configuredSensor, bool save);

        /// <summary>
        /// The telegrams of a source type.
        /// </summary>
        [OperationContract]
        List<string> GetSourceTelegrams(string sourceType);

        /// <summary>
        /// Moves a telegram up in the source list.
        /// </summary>
        [OperationContract]
        void MoveSourceTelegramsUp(string sourceType, List<string> telegramList, string telegramToMove);

        /// <summary>
        /// Moves a telegram down in the source list.
        /// </summary>
        [OperationContract]
        void MoveSourceTelegramsDown(string sourceType, List<string> telegramList, string telegramToMove);

        /// <summary>
        /// Loads the sensors configuration.
        /// </summary>
        [OperationContract]
        void LoadSensorsConfiguration();

        /// <summary>
        /// Clears the sensors configuration.
        /// </summary>
        [OperationContract]
        void ClearSensorsConfiguration();

        /// <summary>
        /// Saves the sensors configuration.
        /// </summary>
        [OperationContract]
        void SaveSensorsConfiguration();

        /// <summary>
        /// The position of a transducer at a ping time.
        /// </summary>
        [OperationContract]
        void GetPositionForTransducer(string channelIdLong, ulong pingTime, out double latDeg, out double lonDeg);

        /// <summary>
        /// The subscription path of a telegram.
        /// </summary>
        [OperationContract]
        string GetTelegramSubscriptionPath(string telegram);

        /// <summary>
        /// The current position sensor.
        /// </summary>
        string CurrentPositionSensor { [OperationContract] get; }

        /// <summary>
        /// The current motion sensor.
        /// </summary>
        string CurrentMotionSensor { [OperationContract] get; }

        /// <summary>
        /// Whether a dynamic sensor is used.
        /// </summary>
        [OperationContract]
        bool IsDynamicSensorUsed();

        /// <summary>
        /// Whether a telegram source is used.
        /// </summary>
        [OperationContract]
        bool IsTelegramSourceUsed(string telegramName);

        /// <summary>
        /// The configured sensor of a telegram.
        /// </summary>
        [OperationContract]
        ConfiguredSensor GetConfiguredSensor(string telegramName);

        /// <summary>
        /// Whether induced heave is applied.
        /// </summary>
        bool ApplyInducedHeave { [OperationContract] get; }
    }
}
