/*
 * Presents a double menu parameter. It converts between the stored value and the shown value
 * through an optional sign flip, an engineering unit, a multiply factor and a bearing wrap into
 * 0–360. Values either come from a list read from the decoder's list node, which may start with an
 * Auto entry, or are stepped by Step. The constructor hooks OnChangedUnit to the decoder before
 * Initialize runs. Load builds the list items and subscribes OnUnitChange to the engineering unit,
 * which rebuilds the list and the unit text when a "UnitChange" event arrives. List items hold
 * display values as invariant-culture strings, while the list written back to MenuValue holds the
 * same entries converted to internal values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Lornevia.CommonAndInterfaces.Interop;
using ParameterText = Lornevia.CommonAndInterfaces.Interop.ParameterText;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;

namespace Lornevia.MenuManagement.MenuParameters
{
    public class DoubleMenuDisplayValue : MenuDisplayValue<double>, IDoubleMenuDisplayValue
    {
        /// <summary>
        /// This is the tolerance for double comparisons. A factor within 1e-9 of 1 or of 0 counts
        /// as equal to it, and a list entry counts as higher only if it exceeds the value by more
        /// than this.
        /// </summary>
        private const double MinDoubleDifference = 0.000000001;
        public DoubleMenuDisplayValue(IMenuValue<double> menuValue, IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
            XmlNodeDecoder = new DoubleButtonXmlNodeDecoder(serviceProvider);
            var doubleDecoder = XmlNodeDecoder as IDoubleButtonXmlNodeDecoder;
            // The handler is hooked before Initialize, so unit changes raised by the decoder
            // refresh the shown value.
            doubleDecoder.OnChangedUnit += OnChangedUnit;

            MenuValue = menuValue;

            Initialize();
        }

        private void OnChangedUnit()
        {
            RefreshValue();
        }

        protected override double ConvertIfAngle(double value)
        {
            double newVal = value;
            // Only bearings are normalised. The % operator keeps the dividend's sign, so negative
            // results are shifted up by 360. Example: -30 % 360 is -30 and is returned as 330,
            // while 725 gives 5.
            if (AngleType == AngleType.Bearing)
            {
                newVal = value % 360.0;
                if (newVal < 0.0)
                {
                    return 360.0 + newVal;
                }
            }
            return newVal;
        }

        protected override string ConvertToText(double newValue)
        {
            return newValue.ToString(CultureInfo.InvariantCulture);
        }

        protected override IMenuDisplayValueItems MultiplyByFactor(MenuDisplayValueItems valueItems)
        {
            // Nothing is scaled when the factor is effectively 1 or when there are no items.
            if (Math.Abs(MultiplyFactor - 1.0) > MinDoubleDifference && valueItems != null && valueItems.DisplayItems != null && valueItems.DisplayItems.Count > 0)
            {
                // An enabled Auto entry sits at index 0 and is not numeric, so scaling starts at
                // 1. Items are rewritten in place and the same object is returned.
                for (int i = MenuValue.AutoListItem == AutoAttribute.Disabled ? 0 : 1; i < valueItems.DisplayItems.Count; ++i)
                {
                    var item = valueItems.DisplayItems[i];
                    double value = Convert.ToDouble(item.TheValue, CultureInfo.InvariantCulture) * MultiplyFactor;
                    item.TheValue = value.ToString(CultureInfo.InvariantCulture);
                }
            }
            return valueItems;
        }

        protected override double MultiplyByFactor(double value)
        {
            return value * MultiplyFactor;
        }

        protected override double DivideByFactor(double value)
        {
            // When the factor is effectively zero the value is returned unscaled instead of being
            // divided.
            if (Math.Abs(MultiplyFactor) > MinDoubleDifference)
            {
                return value / MultiplyFactor;
            }
            return value;
        }

        protected override double ConvertValueToDisplay(double internalValue)
        {
            if (XmlNodeDecoder.ChangeSign)
            {
                internalValue = -internalValue;
            }

            var doubleDecoder = XmlNodeDecoder as IDoubleButtonXmlNodeDecoder;
            // Without an engineering unit, the display value is the stored value with only the
            // sign flip applied.
            if (doubleDecoder != null && doubleDecoder.EngineeringUnit != null)
            {
                return doubleDecoder.EngineeringUnit.DisplayValue(internalValue);
            }
            return internalValue;
        }

        protected override string ConvertValueToText(double internalValue)
        {
            string value;

            if (XmlNodeDecoder.ChangeSign)
            {
                internalValue = -internalValue;
            }

            // With a Format, the unit-converted number is formatted with it. Without one, the
            // engineering unit renders its own text without the unit suffix, or the raw value is
            // printed in invariant culture.
            if (!String.IsNullOrEmpty(XmlNodeDecoder.Format))
            {
                value = ConvertToDoubleUsingEngineeringUnit(internalValue).ToString(XmlNodeDecoder.Format, CultureInfo.InvariantCulture);
            }
            else
            {
                value = ConvertToStringUsingEngineeringUnit(internalValue);
            }


            if (AngleType == AngleType.Bearing)
            {
                // For bearings the formatted text is parsed back, wrapped into 0–360 and formatted
                // again. Example: a shown value of -90 becomes 270.
                value = ConvertIfAngle(Convert.ToDouble(value, CultureInfo.InvariantCulture)).ToString(XmlNodeDecoder.Format, CultureInfo.InvariantCulture);
            }

            return value;
        }

        private double ConvertToDoubleUsingEngineeringUnit(double internalValue)
        {
            var doubleDecoder = XmlNodeDecoder as IDoubleButtonXmlNodeDecoder;

            if (doubleDecoder != null && doubleDecoder.EngineeringUnit != null)
            {
                return doubleDecoder.EngineeringUnit.DisplayValue(internalValue);
            }

            return internalValue;
        }

        private string ConvertToStringUsingEngineeringUnit(double internalValue)
        {
            var doubleDecoder = XmlNodeDecoder as IDoubleButtonXmlNodeDecoder;

            if (doubleDecoder != null && doubleDecoder.EngineeringUnit != null)
            {
                return doubleDecoder.EngineeringUnit.DisplayValueWithoutUnit(internalValue);
            }

            return internalValue.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Inverse of ConvertValueToDisplay: unit conversion back first, then sign flip to the
        /// stored value.
        /// </summary>
        protected override double ConvertValueToInternal(double displayValue)
        {
            var doubleDecoder = XmlNodeDecoder as IDoubleButtonXmlNodeDecoder;
            if (doubleDecoder != null && doubleDecoder.EngineeringUnit != null)
            {
                displayValue = doubleDecoder.EngineeringUnit.InternalValue(displayValue);
            }

            if (XmlNodeDecoder.ChangeSign)
            {
                displayValue = -displayValue;
            }

            return displayValue;
        }

        protected override string ConvertUnitToDisplay()
        {
            var doubleDecoder = XmlNodeDecoder as IDoubleButtonXmlNodeDecoder;

            // An explicit Unit from the XML takes precedence over the engineering unit's own unit.
            // With neither present, the unit text is empty.
            if (!String.IsNullOrEmpty(XmlNodeDecoder.Unit))
            {
                return XmlNodeDecoder.Unit;
            }

            if (doubleDecoder == null || doubleDecoder.EngineeringUnit == null)
            {
                return string.Empty;
            }

            return doubleDecoder.EngineeringUnit.Unit;
        }

        protected override void CheckForAutoAsFirstListItem(AutoAttribute auto)
        {
            var doubleDecoder = XmlNodeDecoder as IDoubleButtonXmlNodeDecoder;

            if (doubleDecoder != null && doubleDecoder.ListNode != null)
            {
                // The list node applies the Auto setting itself. The items are then rebuilt from
                // its current values, which also rewrites the value list attribute on MenuValue.
                doubleDecoder.ListNode.CheckForAutoAsFirstListItem(auto);
                MakeValueItems(doubleDecoder.ListNode.CurrentValues);
            }
        }

        protected override string GetAutoListText(IMenuValueEvent<double> menuInternalValue)
        {
            // The "Auto" label, translated when possible, is returned only when the flag is On.
            // Every other state gives an empty string.
            if (menuInternalValue != null && menuInternalValue.AutoListItem != AutoAttribute.Disabled && menuInternalValue.AutoListItem == AutoAttribute.On)
            {
                if (LanguageManager == null)
                {
                    return "Auto";
                }
                return LanguageManager.GetString("Auto");
            }
            return string.Empty;
        }

        protected override int FindIndexForValue(double displayValue)
        {
            if (HasList())
            {
                if (MenuValue.AutoListItem != AutoAttribute.Disabled && MenuValue.AutoListItem == AutoAttribute.On)
                {
                    // While Auto is on, the Auto entry at index 0 is selected whatever the value
                    // is.
                    return 0;
                }
                // Matching is exact string equality on the invariant text. A value of 2.5 matches
                // an item "2.5" but not "2.50", and no match or no list gives -1.
                string searchString = displayValue.ToString(CultureInfo.InvariantCulture);
                for (int valueItemsIndex = 0; valueItemsIndex < ValueItems.DisplayItems.Count; valueItemsIndex++)
                {
                    if (searchString == ValueItems.DisplayItems[valueItemsIndex].TheValue)
                    {
                        return valueItemsIndex;
                    }
                }
            }
            return -1;
        }

        protected override double GetValueForIndex(int index)
        {
            // Without a list, or for an index outside the items, the result is 0.0.
            if (HasList() && index >= 0 && index < ValueItems.DisplayItems.Count)
            {
                return Convert.ToDouble(ValueItems.DisplayItems[index].TheValue, CultureInfo.InvariantCulture);
            }
            return 0.0;
        }

        protected override bool SetValueFromString(string newValue)
        {
            // Null or empty text sets zero. Any other text must parse in invariant culture, with a
            // dot as the decimal separator, or Convert throws.
            double value = string.IsNullOrEmpty(newValue) ? 0 : Convert.ToDouble(newValue, CultureInfo.InvariantCulture);

            if (HasList())
            {
                SelectedIndex = FindIndexForValue(value);
            }

            return SetValue(value);
        }

        protected override double Increment(double value)
        {
            double newValue;
            if (HasList())
            {
                // In list mode the first item strictly above the value is selected. At the top of
                // the list the last item is kept and there is no wrap.
                SelectedIndex = FindNearestHigherIndex(value, ValueItems.DisplayItems);
                newValue = Convert.ToDouble(ValueItems.DisplayItems[SelectedIndex].TheValue, CultureInfo.InvariantCulture);
            }
            else
            {
                // Without a list, the step starts from DisplayValue rather than the argument and
                // is snapped down to a multiple of Step. Example: DisplayValue 7 with Step 5 gives
                // 12, then 12 - 2 = 10.
                double incrementValue = DisplayValue + Step;
                newValue = incrementValue - (incrementValue % Step);
                if (XmlNodeDecoder.WrapEnabled && newValue > MenuValue.Maximum)
                {
                    // With wrap enabled, going past Maximum restarts at Minimum.
                    newValue = MenuValue.Minimum;
                }
            }

            // When MenuValue is null, the input is returned unchanged.
            return MenuValue == null ? value : newValue;
        }

        protected override double Decrement(double value)
        {
            double newValue;
            if (HasList())
            {
                SelectedIndex = FindNearestLowerIndex(value, ValueItems.DisplayItems);
                newValue = Convert.ToDouble(ValueItems.DisplayItems[SelectedIndex].TheValue, CultureInfo.InvariantCulture);
            }
            else
            {
                double decrementValue = DisplayValue - Step;
                // Example: DisplayValue 7 with Step 5 gives 2, then 2 - 2 = 0.
                newValue = decrementValue - (decrementValue % Step);
                if (XmlNodeDecoder.WrapEnabled && newValue < MenuValue.Minimum)
                {
                    // With wrap enabled, going below Minimum restarts at Maximum.
                    newValue = MenuValue.Maximum;
                }
            }

            return MenuValue == null ? value : newValue;
        }

        private int FindNearestHigherIndex(double value, List<IParameterShowValues> currentValues)
        {
            if (currentValues != null)
            {
                // The Auto entry at index 0 is skipped when present.
                var firstIndex = MenuValue.AutoListItem == AutoAttribute.Disabled ? 0 : 1;
                for (int i = firstIndex; i < currentValues.Count; ++i)
                {
                    var currentValue = Convert.ToDouble(currentValues[i].TheValue, CultureInfo.InvariantCulture);
                    // Example: for list 1, 2, 3 and value 2, neither 1 nor 2 is above it by more
                    // than 1e-9, so index 2 is chosen. A value of 3 or more gives the last index.
                    if (currentValue - value > MinDoubleDifference)
                    {
                        return i;
                    }
                }

                return currentValues.Count - 1;
            }
            // Without a list, the current selection is kept.
            return SelectedIndex;
        }

        private int FindNearestLowerIndex(double value, List<IParameterShowValues> currentValues)
        {
            if (currentValues != null)
            {
                // The lower bound is 1 whenever there is an Auto entry. If nothing is below the
                // value, the result is that lower bound.
                for (int i = currentValues.Count - 1; i >= (MenuValue.AutoListItem == AutoAttribute.Disabled ? 0 : 1); --i)
                {
                    var currentValue = Convert.ToDouble(currentValues[i].TheValue, CultureInfo.InvariantCulture);
                    // The scan runs from the top, so the first hit is the nearest lower item. The
                    // comparison is strict and has no tolerance: for list 1, 2, 3 and value 2,
                    // index 0 is returned.
                    if (currentValue < value)
                    {
                        return i;
                    }
                }

                return MenuValue.AutoListItem == AutoAttribute.Disabled ? 0 : 1;
            }
            return SelectedIndex;
        }

        public override void Load(XmlNode buttonNode, string parameterName = null)
        {
            base.Load(buttonNode, parameterName);

            var doubleDecoder = XmlNodeDecoder as IDoubleButtonXmlNodeDecoder;

            if (doubleDecoder != null)
            {
                if (doubleDecoder.ListNode != null)
                {
                    // The items are built right after loading, so both the display list and the
                    // MenuValue value list follow the newly read list node.
                    MakeValueItems(doubleDecoder.ListNode.CurrentValues);
                }
                if (doubleDecoder.EngineeringUnit != null)
                {
                    // After this subscription, unit switches raise OnUnitChange for this instance.
                    doubleDecoder.EngineeringUnit.Subscribe(OnUnitChange);
                }
            }

            MakeTranslatedUnit();
        }

        private void MakeValueItems(List<string> valueList)
        {
            // Each list string becomes an item whose value and text are the same string. A null or
            // empty list leaves the existing ValueItems untouched.
            if (valueList != null && valueList.Count > 0)
            {
                var displayItems = new MenuDisplayValueItems();

                foreach (var val in valueList)
                {
                    displayItems.AddItem(new ParameterShowValues(val, string.Empty, val));
                }

                ValueItems = displayItems;

                SetValueListAttributeWithInternalValues(valueList);
            }
        }

        private void SetValueListAttributeWithInternalValues(List<string> valueList)
        {
            if (valueList != null)
            {
                var internalValueList = new List<string>(valueList.Count);
                // The Auto entry is left out. Every other entry goes back through the unit
                // conversion and the sign flip. Example: with ChangeSign and no unit, "-5" becomes
                // "5".
                for (int j = MenuValue.AutoListItem == AutoAttribute.Disabled ? 0 : 1; j < valueList.Count; ++j)
                {
                    string currentListValue = valueList[j];
                    double currentNumber = Convert.ToDouble(currentListValue, CultureInfo.InvariantCulture);
                    double internalListValue = ConvertValueToInternal(currentNumber);
                    internalValueList.Add(internalListValue.ToString(CultureInfo.InvariantCulture));
                }

                var valueString = string.Join(ParameterText.ParamAttributes.ValueListSeparator, internalValueList);
                MenuValue.SetAttribute(ParameterText.ParamAttributes.ValueList, valueString);
            }
        }

        internal void OnUnitChange(object sender, EventSubscriptionArgs eventArgs)
        {
            string eventName = eventArgs.Name;

            // Other event names are ignored. The list node reselects its values for the new unit
            // before the items are rebuilt.
            if (eventName == "UnitChange")
            {
                var xmlDecoder = XmlNodeDecoder as IDoubleButtonXmlNodeDecoder;
                if (xmlDecoder != null && xmlDecoder.ListNode != null)
                {
                    xmlDecoder.ListNode.SelectCurrentValues();
                    MakeValueItems(xmlDecoder.ListNode.CurrentValues);
                }

                MakeTranslatedUnit();
            }
        }
    }
}
