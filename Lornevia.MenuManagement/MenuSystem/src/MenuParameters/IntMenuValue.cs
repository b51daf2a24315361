/*
 * Represents an integer menu value. Server values are unboxed and compared exactly with the
 * current value, the default check is exact equality, and new values must lie within Minimum and
 * Maximum inclusive.
 */
using System;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using System.Windows.Threading;

namespace Lornevia.MenuManagement.MenuParameters
{
    public class IntMenuValue : MenuValue<int>, IIntMenuValue
    {
        public IntMenuValue(IServiceProvider serviceProvider, Dispatcher dispatcher = null)
            : base(serviceProvider, dispatcher)
        {
            Attributes = new IntMenuAttributes();

            // The initial range is all of Int32, so CheckLimits accepts every int until Minimum or
            // Maximum is narrowed.
            Minimum = Int32.MinValue;
            Maximum = Int32.MaxValue;
        }

        protected override int ConvertFromServerValue(object value, ref bool isUpdated)
        {
            // Only a boxed int unboxes here; a boxed long or short throws InvalidCastException.
            var newValue = (int)value;
            if (newValue != Value)
            {
                isUpdated = true;
            }

            return newValue;
        }

        protected override bool IsDefaultValue(int newValue, int defaultValue, ref bool isUpdated)
        {
            var isDefault = (newValue == defaultValue);
            if (isDefault != IsDefault)
            {
                isUpdated = true;
            }

            return isDefault;
        }
        
        protected override bool CheckLimits(int newValue)
        {
            if (newValue >= Minimum && newValue <= Maximum)
            {
                return true;
            }
            return false;
        }

    }
}
