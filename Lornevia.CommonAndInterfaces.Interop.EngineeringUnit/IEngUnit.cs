namespace Lornevia.CommonAndInterfaces.Interop.EngineeringUnit
{
    /// <summary>
    /// One engineering unit of the core (e.g. "Depth"): which unit is selected for it, and the
    /// conversion between internal values and values in that unit.
    /// </summary>
    public interface IEngUnit
    {
        void GetUnitType(out string unitType);

        /// <summary>
        /// Gives an IEnumString over the names of the units that can be selected.
        /// </summary>
        void EnumUnits(out object units);

        void SelectUnit(string unit);

        /// <summary>
        /// The name of the selected unit.
        /// </summary>
        void GetCurrentMenuText(out string text);

        void DisplayValue(double internalValue, out double displayValue);

        void InternalValue(double displayValue, out double internalValue);

        /// <summary>
        /// The observer is told of every change of the selected unit.
        /// </summary>
        void Attach(IEngUnitObserver observer);
    }
}
