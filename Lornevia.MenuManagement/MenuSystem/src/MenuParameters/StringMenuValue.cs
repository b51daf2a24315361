/*
 * Represents a text menu value that can step through a list of allowed strings. Increment and
 * Decrement move the list's selected index and send the selected string. After a server update,
 * FindIndex sets the index to the position of the received text.
 */
using System;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using System.Windows.Threading;

namespace Lornevia.MenuManagement.MenuParameters
{
    public class StringMenuValue : MenuValue<String>, IStringMenuValue
    {
        public StringMenuValue(IServiceProvider serviceProvider, Dispatcher dispatcher = null)
            : base(serviceProvider, dispatcher)
        {
            Attributes = new StringMenuAttributes();
        }

        /// <summary>
        /// Returns the first position whose text equals Value by ordinal comparison, or null when
        /// there is no list or no match.
        /// </summary>
        protected override int? FindIndex()
        {
            if (ValueList.Values == null)
            {
                return null;
            }

            for (int i = 0; i < ValueList.Values.Count; i++)
            {
                if (ValueList.Values[i] == Value)
                {
                    return i;
                }
            }
            return null;
        }

        public virtual void Increment()
        {
            // For example, values Low;Mid;High with index 1 move to index 2 and send "High". At
            // index 2 the index stays and "High" is sent again. With no selected index, nothing is
            // sent.
            if (Attributes.ValueList.Values.Count > 0)
            {
                Attributes.ValueList.Increment();
            }
            if (ValueList.SelectedIndex.HasValue)
            {
                SetValue(ValueList.Values[ValueList.SelectedIndex.Value]);
            }
        }

        public virtual void Decrement()
        {
            if (Attributes.ValueList.Values.Count > 0)
            {
                Attributes.ValueList.Decrement();
            }
            if (ValueList.SelectedIndex.HasValue)
            {
                SetValue(ValueList.Values[ValueList.SelectedIndex.Value]);
            }
        }

        protected override string ConvertFromServerValue(object value, ref bool isUpdated)
        {
            // Any server type is accepted through ToString, so a boxed 5 becomes "5".
            if (Value != value.ToString())
            {
                isUpdated = true;
            }

            return value.ToString();
        }

        protected override bool IsDefaultValue(string newValue, string defaultValue, ref bool isUpdated)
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
