/*
 * Presents a boolean menu parameter as the text "1" or "0", or as substitute labels, and steps it
 * between false and true. The constructor sets a bool-specific XML decoder and the menu value,
 * then calls Initialize. Index 0 stands for false and index 1 for true, and Increment, Decrement
 * and FindIndexForValue all keep SelectedIndex on that mapping. ConvertValueToText also sets
 * PlusMinusState, so the on/off indicator follows whatever value is being rendered.
 */
using System;
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;

namespace Lornevia.MenuManagement.MenuParameters
{
    public class BoolMenuDisplayValue : MenuDisplayValue<bool>, IBoolMenuDisplayValue
    {
        public BoolMenuDisplayValue(IMenuValue<bool> menuValue, IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
            XmlNodeDecoder = new BoolButtonXmlNodeDecoder(serviceProvider);

            MenuValue = menuValue;

            // Initialize runs last, after both the decoder and MenuValue are assigned.
            Initialize();
        }

        protected override string ConvertToText(bool newValue)
        {
            return (newValue == false) ? "0" : "1";
        }


        protected override bool GetValueForIndex(int index)
        {
            // Any positive index gives true, but only when a list exists. Index 0, a negative
            // index or the absence of a list all give false.
            if (HasList() && index > 0)
            {
                return true;
            }
            return false;
        }

        protected override bool SetValueFromString(string newValue)
        {
            // Accepts "1" or "0", or "True" or "False" text in any case.
            return SetValue(newValue == "1" || (newValue != "0" && Convert.ToBoolean(newValue)));
        }

        protected override bool Increment(bool value)
        {
            // With wrap enabled every step toggles the value, so true becomes false. Without wrap,
            // incrementing always lands on true.
            bool newValue = XmlNodeDecoder.WrapEnabled ? !value : true;
            SelectedIndex = FindIndexForValue(newValue);
            return newValue;
        }

        protected override bool Decrement(bool value)
        {
            // Without wrap, decrementing always lands on false. With wrap it toggles like
            // Increment.
            bool newValue = XmlNodeDecoder.WrapEnabled ? !value : false;
            SelectedIndex = FindIndexForValue(newValue);
            return newValue;
        }

        protected override int FindIndexForValue(bool displayValue)
        {
            if (displayValue == false)
            {
                return 0;
            }
            return 1;
        }

        protected override string ConvertValueToText(bool internalValue)
        {
            var stringValue = internalValue ? "1" : "0";
            PlusMinusState = internalValue ? PlusMinusState.ON : PlusMinusState.OFF;

            if (XmlNodeDecoder.ValueSubstituteList != null)
            {
                // The key check only confirms that "1" or "0" is present. The label itself is
                // picked by its position among the dictionary's values: false takes the first
                // value and true the second.
                if (XmlNodeDecoder.ValueSubstituteList.ContainsKey(stringValue))
                {
                    var newValue = string.Empty;
                    var index = 0;
                    var trueFalseIndex = internalValue ? 1 : 0;

                    // Example: with entries for "0" and "1", a true value gives trueFalseIndex 1,
                    // so the loop stops at the second value. That label is then translated if a
                    // language manager exists.
                    foreach (string dictionaryValue in XmlNodeDecoder.ValueSubstituteList.Values)
                    {
                        if (index == trueFalseIndex)
                        {
                            newValue = dictionaryValue;
                            break;
                        }
                        ++index;
                    }

                    if (LanguageManager == null)
                    {
                        return newValue;
                    }
                    return LanguageManager.GetString(newValue);
                }
            }
            return stringValue;
        }

        public override void Load(XmlNode buttonNode, string parameterName = null)
        {
            base.Load(buttonNode, parameterName);

            // This runs after the base loader has read the button node.
            MakeTranslatedUnit();
        }
    }
}
