/*
 * Declares the contract for managing sensors at run time: the available and configured sensor
 * arrays, adding and removing a configured sensor, reordering the telegram list of a source type,
 * and looking up a configured sensor by telegram name. The telegram usage map is a parameter of
 * each call that touches telegrams, so the caller chooses which map each operation works on.
 */
namespace Lornevia.ShipAndEnvironmentData.OwnShipManager.DynamicSensorManager
{
    using System.Collections.Generic;

    using CommonAndInterfaces.TopsideApiDataTypes;

    /// <summary>
    /// Pairs a telegram name with an integer priority; being internal, it is usable only inside
    /// this assembly.
    /// </summary>
    internal class PrioritizedTelegram
    {
        public string Name { get; set; }

        public int Priority { get; set; }
    }

    public interface IDynamicSensorManager
    {
        AvailableSensor[] AvailableSensorList { get; }
        ConfiguredSensor[] ConfiguredSensorList { get; }

        ConfiguredSensor AddConfiguredSensor(
            ConfiguredSensor configuredSensor, 
            ITelegramUsageMap2 telegramUsageMap, 
            Dictionary<string, Point> viaPoints, 
            List<string> telegramConfiguration, 
            bool save);

        void RemoveConfiguredSensor(
            ConfiguredSensor configuredSensor, 
            ITelegramUsageMap2 telegramUsageMap, 
            Dictionary<string, Point> viaPoints,
            bool save);

        List<string> GetSourceTelegrams(string sourceType, ITelegramUsageMap2 telegramUsageMap);
        /// <summary>
        /// Up and down share one signature: source type, usage map, the list being reordered and
        /// the name of the telegram to move.
        /// </summary>
        void MoveSourceTelegramsUp(
            string sourceType,
            ITelegramUsageMap2 telegramUsageMap,
            List<string> telegramList,
            string telegramToMove);
        void MoveSourceTelegramsDown(
            string sourceType, 
            ITelegramUsageMap2 telegramUsageMap,
            List<string> telegramList,
            string telegramToMove);

        ConfiguredSensor GetConfiguredSensor(string telegramName);

        bool IsDynamicSensorUsed();
    }
}
