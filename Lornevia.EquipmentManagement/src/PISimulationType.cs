/*
 * Simulation modes; NumberOfSimulationTypes is 5 because it also counts NoSimulation.
 */
namespace Lornevia.EquipmentManagement
    {
    public enum PISimulationType : int
        {
        NoSimulation = 0,
        TwinSpread_HeightDepth,
        Geometry,
        Vertical_Geometry1,
        Vertical_Geometry2,
        NumberOfSimulationTypes
        }
    }
