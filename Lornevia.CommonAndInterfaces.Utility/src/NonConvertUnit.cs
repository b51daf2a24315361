using System;
using System.Globalization;

namespace Lornevia.CommonAndInterfaces.Utility
{
    /// <summary>
    /// A fixed unit with no conversion (e.g. "kHz" on a plot axis): values are shown as they are,
    /// formatted with the given format.
    /// </summary>
    public class NonConvertUnit : IEngineeringUnitDisplayValue
    {
        private readonly string _unit;
        private readonly string _format;

        public NonConvertUnit(string unit, string format)
        {
            _unit = unit;
            _format = format;
        }

        public double DisplayValue(double internalValue)
        {
            return internalValue;
        }

        public string DisplayValueWithUnit(double internalValue)
        {
            return DisplayValueWithoutUnit(internalValue) + " " + _unit;
        }

        public string DisplayValueWithoutUnit(object internalValue)
        {
            return Convert.ToDouble(internalValue, CultureInfo.InvariantCulture).ToString(_format);
        }

        public string DisplayUnit(string unit)
        {
            return unit;
        }
    }
}
