/*
 * Presents an integer menu parameter. The value is either stepped by Step or chosen from a
 * substitute list whose keys are integer strings and whose values are labels. ChangeSign flips the
 * sign between the stored and shown values, and MultiplyFactor scales by integer multiplication
 * and division. With a substitute list, SelectedIndex is the position of the current key in the
 * dictionary's enumeration order, and FindIndexForValue, Increment and Decrement all rely on that
 * order.
 */
using System;
using System.Globalization;
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;

namespace Lornevia.MenuManagement.MenuParameters
{
    public class IntMenuDisplayValue : MenuDisplayValue<int>, IIntMenuDisplayValue
    {
        public IntMenuDisplayValue(IMenuValue<int> menuValue, IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
            XmlNodeDecoder = new IntButtonXmlNodeDecoder(serviceProvider);

            MenuValue = menuValue;

            Initialize();
        }

        protected override string ConvertToText(int newValue)
        {
            return newValue.ToString(CultureInfo.InvariantCulture);
        }


        protected override int MultiplyByFactor(int value)
        {
            return value * MultiplyFactor;
        }

        protected override int DivideByFactor(int value)
        {
            // A zero factor returns the value unscaled. Otherwise integer division truncates
            // toward zero, so 7 / 2 gives 3.
            if (Math.Abs(MultiplyFactor) > 0)
            {
                return value / MultiplyFactor;
            }
            return value;
        }

        protected override int ConvertValueToInternal(int displayValue)
        {
            if (XmlNodeDecoder.ChangeSign)
            {
                displayValue = -displayValue;
            }

            return displayValue;
        }

        protected override string ConvertValueToText(int internalValue)
        {
            if (XmlNodeDecoder.ChangeSign)
            {
                internalValue = -internalValue;
            }

            // The lookup key is the invariant text of the sign-adjusted value. A matching key's
            // label is translated when a language manager exists.
            string value = internalValue.ToString(CultureInfo.InvariantCulture);

            if (XmlNodeDecoder.ValueSubstituteList != null)
            {
                if (XmlNodeDecoder.ValueSubstituteList.ContainsKey(value))
                {
                    string newValue = XmlNodeDecoder.ValueSubstituteList[value];
                    if (LanguageManager == null)
                    {
                        return newValue;
                    }
                    return LanguageManager.GetString(newValue);
                }
            }
            return value;
        }

        protected override bool SetValueFromString(string newValue)
        {
            // Convert.ToInt32 returns 0 for null and throws on non-numeric text.
            return SetValue(Convert.ToInt32(newValue));
        }

        protected override int FindIndexForValue(int displayValue)
        {
            if (XmlNodeDecoder.ValueSubstituteList != null)
            {
                var counter = 0;
                var searchString = displayValue.ToString(CultureInfo.InvariantCulture);

                foreach (string dictionaryKey in XmlNodeDecoder.ValueSubstituteList.Keys)
                {
                    if (dictionaryKey == searchString)
                    {
                        return counter;
                    }
                    ++counter;
                }
            }
            // When no key matches, or there is no list, the current selection is kept.
            return SelectedIndex;
        }

        protected override int Increment(int value)
        {
            if (XmlNodeDecoder.ValueSubstituteList != null)
            {
                // The selection moves to the next key. At the last key the shown value is returned
                // and there is no wrap.
                if (SelectedIndex < XmlNodeDecoder.ValueSubstituteList.Count - 1)
                {
                    SelectedIndex++;

                    var index = 0;
                    foreach (string dictionaryKey in XmlNodeDecoder.ValueSubstituteList.Keys)
                    {
                        // The key at the new SelectedIndex is parsed back to an int.
                        if (index++ == SelectedIndex)
                        {
                            return Convert.ToInt32(dictionaryKey);
                        }
                    }
                }
                return DisplayValue;
            }

            // Example: DisplayValue 7 with Step 5 gives 12, then 12 - 2 = 10. A Step of zero
            // throws DivideByZeroException at the remainder.
            int incrementValue = DisplayValue + Step;
            return incrementValue - (incrementValue % Step);
        }

        protected override int Decrement(int value)
        {
            if (XmlNodeDecoder.ValueSubstituteList != null)
            {
                // At the first key the shown value is returned unchanged.
                if (SelectedIndex > 0)
                {
                    SelectedIndex--;

                    var index = 0;
                    foreach (string dictionaryKey in XmlNodeDecoder.ValueSubstituteList.Keys)
                    {
                        if (index++ == SelectedIndex)
                        {
                            return Convert.ToInt32(dictionaryKey);
                        }
                    }
                }
                return DisplayValue;
            }

            int decrementValue = DisplayValue - Step;
            // Example: 7 - 5 = 2, which snaps to 0. The C# remainder keeps the dividend's sign, so
            // -3 gives -3 - (-3) = 0.
            return decrementValue - (decrementValue % Step);
        }

        public override void Load(XmlNode buttonNode, string parameterName = null)
        {
            base.Load(buttonNode, parameterName);

            MakeTranslatedUnit();
        }
    }
}
