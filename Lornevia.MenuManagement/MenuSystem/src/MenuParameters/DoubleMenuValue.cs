/*
 * Represents a floating-point menu value. Two doubles count as equal when they differ by no more
 * than 1e-7, both when detecting server changes and in the default check. New values are accepted
 * only within Minimum and Maximum.
 */
using System;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using System.Windows.Threading;

namespace Lornevia.MenuManagement.MenuParameters
{
    public class DoubleMenuValue : MenuValue<double>, IDoubleMenuValue
    {
        private const double DeltaValue = 0.0000001;
        
        public DoubleMenuValue(IServiceProvider serviceProvider, Dispatcher dispatcher = null)
            : base(serviceProvider, dispatcher)
        {
            Attributes = new DoubleMenuAttributes();

            // Double.MinValue is the most negative finite double, so the initial range admits any
            // finite value.
            Minimum = Double.MinValue;
            Maximum = Double.MaxValue;
        }

        protected override double ConvertFromServerValue(object value, ref bool isUpdated)
        {
            // The unboxing cast needs a boxed double; a boxed int or float throws
            // InvalidCastException.
            var newValue = (double)value;
            if (Math.Abs(newValue - Value) > DeltaValue)
            {
                isUpdated = true;
            }

            return newValue;
        }

        protected override bool IsDefaultValue(double newValue, double defaultValue, ref bool isUpdated)
        {
            // For example, a default of 0.5 and a new value of 0.50000005 differ by 5e-8, which is
            // under DeltaValue, so the value counts as default.
            var isDefault = Math.Abs(newValue - defaultValue) < DeltaValue;
            if (isDefault != IsDefault)
            {
                isUpdated = true;
            }

            return isDefault;
        }

        protected override bool CheckLimits(double newValue)
        {
            if (newValue >= Minimum && newValue <= Maximum)
            {
                return true;
            }
            return false;
        }

    }
}
