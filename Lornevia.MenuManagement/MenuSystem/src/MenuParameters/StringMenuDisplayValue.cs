/*
 * Presents a string menu parameter whose shown text is the stored string, translated by the
 * language manager when one exists. With a list present, the display item at each index pairs with
 * the MenuValue value list entry at the same index, and this is how a chosen display text maps
 * back to the stored string. The decoder's lists also control whether the menu may close on a
 * value and which plus/minus state a value shows. Increment and Decrement move SelectedIndex
 * through the items and wrap only when wrap is enabled.
 */
using System;
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;

namespace Lornevia.MenuManagement.MenuParameters
{
    public class StringMenuDisplayValue : MenuDisplayValue<string>, IStringMenuDisplayValue
    {
        public StringMenuDisplayValue(IMenuValue<string> menuValue, IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
            XmlNodeDecoder = new StringButtonXmlNodeDecoder(serviceProvider);

            MenuValue = menuValue;

            Initialize();
        }

        protected override string ConvertToText(string newValue)
        {
            return newValue;
        }

        protected override bool GetCanCloseState(string value)
        {
            // A value in the no-close list keeps the menu open. With no such list, every value
            // allows closing.
            if (XmlNodeDecoder.NoCloseList != null && XmlNodeDecoder.NoCloseList.Contains(value))
            {
                return false;
            }
            return true;
        }

        protected override PlusMinusState GetPlusMinusState(string displayValue, PlusMinusState plusMinusState)
        {
            // The state is looked up by display value, and the passed-in state is the fallback.
            if (XmlNodeDecoder.PlusMinusStates != null && XmlNodeDecoder.PlusMinusStates.ContainsKey(displayValue))
            {
                return XmlNodeDecoder.PlusMinusStates[displayValue];
            }
            return plusMinusState;
        }

        protected override string ConvertValueToDisplay(string internalValue)
        {
            if (LanguageManager == null)
            {
                return internalValue;
            }
            return LanguageManager.GetString(internalValue);
        }

        protected override string ConvertValueToInternal(string displayValue)
        {
            if (HasList() && MenuValue != null && MenuValue.ValueList != null)
            {
                // Mapping is by position: item i maps to ValueList.Values[i], so both lists must
                // be in the same order and the value list at least as long. Text that matches no
                // item is stored unchanged.
                for (int i = 0; i < ValueItems.DisplayItems.Count; ++i)
                {
                    if (ValueItems.DisplayItems[i].TheValue == displayValue)
                    {
                        return MenuValue.ValueList.Values[i];
                    }
                }
            }
            return displayValue;
        }

        protected override string ConvertValueToText(string internalValue)
        {
            if (LanguageManager == null)
            {
                return internalValue;
            }

            return LanguageManager.GetString(internalValue);
        }

        protected override bool SetValueFromString(string newValue)
        {
            return SetValue(newValue);
        }

        protected override string GetValueForIndex(int index)
        {
            // A negative index, no list or an index past the items all give an empty string.
            if (index < 0)
            {
                return string.Empty;
            }

            if (HasList() && index < ValueItems.DisplayItems.Count)
            {
                return ValueItems.DisplayItems[index].TheValue;
            }

            return string.Empty;
        }

        protected override string Increment(string value)
        {
            if (HasList())
            {
                // At the last item, wrap moves to index 0. Without wrap, the last item stays
                // selected and is returned again. With no selection (-1), the first item is
                // chosen.
                if (SelectedIndex < ValueItems.DisplayItems.Count - 1)
                {
                    SelectedIndex++;
                }
                else if (XmlNodeDecoder.WrapEnabled)
                {
                    SelectedIndex = 0;
                }
                return ValueItems.DisplayItems[SelectedIndex].TheValue;
            }
            return value;
        }

        protected override string Decrement(string value)
        {
            if (HasList())
            {
                // With no selection (-1) and wrap enabled, the last item is chosen.
                if (SelectedIndex > 0)
                {
                    SelectedIndex--;
                }
                else if (XmlNodeDecoder.WrapEnabled)
                {
                    SelectedIndex = ValueItems.DisplayItems.Count - 1;
                }
                // If nothing is selected and wrap is off, SelectedIndex is still -1 and the input
                // value is returned unchanged.
                return SelectedIndex >= 0 ? ValueItems.DisplayItems[SelectedIndex].TheValue : value;
            }
            return value;
        }

        public override void Load(XmlNode buttonNode, string parameterName = null)
        {
            base.Load(buttonNode, parameterName);

            MakeTranslatedUnit();
        }
    }
}
