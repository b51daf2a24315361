/*
 * Holds an ordered list of allowed strings parsed from ';'-separated text, plus an optional
 * selected index that steps within the list bounds.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lornevia.MenuManagement.MenuParameters
{
    public class ValueList : IValueList
    {
        public ValueList()
        {
            SelectedIndex = null;
        }

        public void SetValues(string values, ref bool isUpdated)
        {
            // Null or empty text keeps the previous list and leaves isUpdated unchanged.
            if (string.IsNullOrEmpty(values))
            {
                return;
            }

            var newValues = new List<string>(values.Split(';'));
            if (newValues.Count == 0)
            {
                return;
            }

            // Replacing the list does not touch SelectedIndex. For example, "A;B" compared with a
            // stored A, B is equal, so nothing changes; "A;C" replaces the list and sets
            // isUpdated.
            if (!IsValuesEqual(newValues, Values))
            {
                isUpdated = true;
                Values = newValues;
            }
        }

        private bool IsValuesEqual(List<string> newValues, List<string> oldValues)
        {
            if (oldValues == null)
            {
                // With no stored list yet, the first non-empty text always counts as a change.
                return false;
            }

            if (newValues.Count != oldValues.Count)
            {
                return false;
            }
            
            return !newValues.Where((t, i) => t != oldValues[i]).Any();
        }

        public void SetIndex(int? index)
        {
            SelectedIndex = index;
        }

        public void Increment()
        {
            // The index is clamped: Increment stops at the last entry and Decrement stops at 0. A
            // null index stays null.
            if (SelectedIndex != null && (SelectedIndex.Value < (Values.Count - 1)))
            {
                SelectedIndex = SelectedIndex + 1;
            }
        }

        public void Decrement()
        {
            if (SelectedIndex != null && SelectedIndex.Value > 0)
            {
                SelectedIndex = SelectedIndex - 1;
            }
        }

        public List<string> Values { get; private set; }
        public int? SelectedIndex { get; set; }
    }
}
