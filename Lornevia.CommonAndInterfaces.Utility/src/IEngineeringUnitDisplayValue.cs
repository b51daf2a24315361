namespace Lornevia.CommonAndInterfaces.Utility
{
    /// <summary>
    /// Converts internal values to the values and texts shown in the selected unit.
    /// </summary>
    public interface IEngineeringUnitDisplayValue
    {
        double DisplayValue(double internalValue);
        string DisplayValueWithUnit(double internalValue);
        string DisplayValueWithoutUnit(object internalValue);
        string DisplayUnit(string unit);
    }
}
