using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.CommonAndInterfaces.Utility
{
  /// <summary>
  /// Keep track of one engineering unit.
  /// Based on ntocom.idl and ntocom.cpp.
  /// </summary>
  public interface IEngineeringUnit : IEngineeringUnitDisplayValue, ISubscriptionServer
  {
    /// <summary>
    /// A unit of measure with its name, type and display formatting.
    /// </summary>
    string Unit { get; }
    string UnitType { get; }
    bool IsRange { get; set; }
    string BaseFormat { get; set; }
    void SetUnit(short unitId);
    /// <summary>
    /// Converts a value shown in this unit back to the internal value.
    /// </summary>
    double InternalValue(double displayValue);
    /// <summary>
    /// Computes values between the two limits for about nDesiredSplit divisions, returned in
    /// psaValues.
    /// </summary>
    short NiceValues(double dLowLimit, double dHighLimit, short nDesiredSplit, out double[] psaValues);
  }
}
