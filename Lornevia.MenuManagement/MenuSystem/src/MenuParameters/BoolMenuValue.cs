/*
 * Represents an on/off menu value. User actions flip the value and send it to the data provider as
 * 1 or 0. Server updates that arrive as a bool or an int are turned back into a bool and compared
 * with the current state to decide whether listeners are notified.
 */
using System;
using System.Linq;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using System.Windows.Threading;

namespace Lornevia.MenuManagement.MenuParameters
{
    public class BoolMenuValue : MenuValue<bool>, IBoolMenuValue
    {
        public BoolMenuValue(IServiceProvider serviceProvider, Dispatcher dispatcher = null)
            : base(serviceProvider, dispatcher)
        {
            Attributes = new BoolMenuAttributes();
        }

        /// <summary>
        /// Increment and Decrement both invert the value, so either direction toggles it. SetValue
        /// still applies the base limit check and starts the reply timer.
        /// </summary>
        public virtual void Increment()
        {
            SetValue(!Value);
        }

        public virtual void Decrement()
        {
            SetValue(!Value);
        }

        protected override void ConvertValueToServerSetType(bool newValue)
        {
            Set(newValue);
        }

        protected override void Set(bool value)
        {
            // The provider receives an integer rather than the bool itself: true becomes 1 and
            // false becomes 0.
            MenuElementDataProvider.Set(value ? 1 : 0);
        }

        protected override bool ConvertFromServerValue(object value, ref bool isUpdated)
        {
            var newValue = ToBool(value);
            if (newValue != Value)
            {
                isUpdated = true;
            }

            return newValue;
        }

        private bool ToBool(object value)
        {
            if (value is bool)
            {
                return (bool) value;
            }

            // If it's an integer different from 0 it should be interpreted as true, otherwise false
            if (value is int)
            {
                return (((int) value) != 0);
            }

            // Any other type, such as a string or a double, returns the current value, so no
            // update is flagged.
            return Value;
        }

        protected override bool IsDefaultValue(bool newValue, bool defaultValue, ref bool isUpdated)
        {
            var isDefault = (newValue == defaultValue);
            if (isDefault != IsDefault)
            {
                isUpdated = true;
            }

            return isDefault;
        }
    }
}
