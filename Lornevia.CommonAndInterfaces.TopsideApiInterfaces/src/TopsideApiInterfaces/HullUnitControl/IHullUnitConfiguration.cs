/*
 * Reads the whole hull unit configuration and applies changes through a separate update type.
 */
namespace Lornevia.TopsideApiInterfaces.HullUnitControl
{
    public interface IHullUnitConfiguration
    {
        HullUnitConfiguration GetHullUnitConfiguration();
        void UpdateHullUnitConfiguration(HullUnitConfigurationUpdate hullUnitConfigurationUpdate);
    }
}
