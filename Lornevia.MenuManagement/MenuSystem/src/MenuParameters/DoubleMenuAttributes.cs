/*
 * Turns a stored attribute into a double, allowing the whole double range and raising the caller's
 * isUpdated flag only on a real change from the default.
 */
using System;

namespace Lornevia.MenuManagement.MenuParameters
{
    public class DoubleMenuAttributes : MenuAttributes<double>
    {
        public DoubleMenuAttributes()
        {
            Minimum = double.MinValue;
            Maximum = double.MaxValue;
        }

        public override double ConvertAttributeToValue(object value, object defaultValue, ref bool isUpdated)
        {
            var newValue = Convert.ToDouble(value);
            // Differences within 0.0001 count as unchanged, e.g. 1.00005 against a default of 1.0
            // leaves the flag as it was.
            if (Math.Abs(newValue - Convert.ToDouble(defaultValue)) > 0.0001)
            {
                isUpdated = true;
            }
            return newValue;
        }
    }
}
