/*
 * Declares loading and saving of the configured sensor set from either a replay parameter store or
 * the configuration, plus converting configured sensors into replay sensors.
 */
namespace Lornevia.ShipAndEnvironmentData.OwnShipManager.DynamicSensorManager
{
    using CommonAndInterfaces.ManagedInterfaces;
    using CommonAndInterfaces.TopsideApiDataTypes;

    public interface IDynamicSensorManagerConfiguration
    {
        ConfiguredSensor[] LoadSensorConfigurationFromReplay(IHierarchicalParameterStg stg);
        ConfiguredSensor[] LoadSensorConfigurationFromConfig();

        void SaveSensorConfigurationToReplay(IHierarchicalParameterStg stg);
        void SaveSensorConfigurationToConfig();

        /// <summary>
        /// The array is passed by ref, so an implementation may replace the caller's whole array,
        /// not only its elements.
        /// </summary>
        void ConvertSensorToReplaySensor(ref ConfiguredSensor[] configuredSensors, AvailableSensor[] availableSensors);
    }
}
