/*
 * Keeps the attribute state of one menu parameter of type T and merges incoming values into it,
 * either from a whole collection through UpdateAttributes or one name at a time through
 * UpdateAttribute. Both paths send each attribute through a private converter matched to its
 * target type. Booleans come from integers, the input status from an integer index into
 * _inputStatusFromInt, angle type and auto state from text, and limits, default and command
 * through ConvertAttributeToValue. Every converter receives the current value and a ref flag that
 * it may set, so one call gathers every change into a single result. Limit changes go to a
 * separate flag that becomes HasValidationChanges.
 */
using System;
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Logging;

namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// Holds the attribute state of one menu parameter. Each conversion returns the new value and
    /// sets a caller's flag only when that value differs from the current one.
    /// </summary>
    public class MenuAttributes<T> : IMenuAttributes<T>
    {
        /// <summary>
        /// Lower limit. Updating it or Maximum through either update method raises
        /// HasValidationChanges.
        /// </summary>
        public T Minimum { get; set; }
        public T Maximum { get; set; }
        public T DefaultValue { get; private set; }
        /// <summary>
        /// Filled from the lowercase key "command". Every other key starts with a capital letter.
        /// </summary>
        public T Command { get; private set; }
        public bool IsManual { get; private set; }
        
        public bool IsEnabled { get; set; }
        
        public bool IsLocked { get; set; }
        public bool IsVisible { get; private set; }
        public bool IsBlinking { get; private set; }
        public bool ApplyToAll { get; private set; }
        /// <summary>
        /// True only when the most recent update call flagged Minimum or Maximum. Both
        /// UpdateAttributes and UpdateAttribute clear it first.
        /// </summary>
        public bool HasValidationChanges { get; private set; }
        public string TitleTail { get; private set; }
        public string ToolTip { get; private set; }
        public InputStatus InputStatus { get; private set; }
        public AngleType AngleType { get; private set; }
        public bool IsDisabledByValue { get; private set; }

        /// <summary>
        /// The ValueList property returns this same instance, so changes made through SetValues are
        /// visible there.
        /// </summary>
        private readonly ValueList _valueList = new ValueList();
        /// <summary>
        /// Starts empty and is replaced in the constructor, which is allowed for a readonly field.
        /// </summary>
        private readonly List<InputStatus> _inputStatusFromInt = new List<InputStatus>();

        public IValueList ValueList { get; private set; }
        public AutoAttribute AutoListItem { get; private set; }


        /// <summary>
        /// Limits, Command, ApplyToAll, IsBlinking and AngleType are not set here and keep their
        /// type defaults.
        /// </summary>
        public MenuAttributes()
        {
            IsEnabled = true;
            IsManual = false;
            IsLocked = false;
            IsVisible = true;
            TitleTail = string.Empty;
            ToolTip = string.Empty;
            DefaultValue = default(T);
            AutoListItem = AutoAttribute.Disabled;
            ValueList = _valueList;
            HasValidationChanges = false;
            InputStatus = InputStatus.Active;
            // Index order matters. The incoming integer is used directly as an index, so 0 is
            // Measured, 1 is Active and 2 is Passive. Any other integer throws
            // ArgumentOutOfRangeException.
            _inputStatusFromInt = new List<InputStatus>{InputStatus.Measured, InputStatus.Active, InputStatus.Passive};

        }

        /// <summary>
        /// Applies every known attribute from the collection. For most fields a missing key keeps
        /// the current value. Missing InputStatus, AngleType and Auto keys reset those fields to
        /// Active, UnknownAngle and Disabled instead.
        /// </summary>
        public void UpdateAttributes(IAttributeCollection attributeCollection, ref bool isUpdated)
        {
            // Each converter gets the current value as its fallback, so an absent key leaves the
            // property unchanged. isUpdated collects changes across all attributes in one pass.
            IsManual = ConvertAttributeToBool(attributeCollection, "IsManual", IsManual, ref isUpdated);
            IsEnabled = ConvertAttributeToBool(attributeCollection, "Enabled", IsEnabled, ref isUpdated);
            IsLocked = ConvertAttributeToBool(attributeCollection, "Locked", IsLocked, ref isUpdated);
            IsVisible = ConvertAttributeToBool(attributeCollection, "Visible", IsVisible, ref isUpdated);
            ApplyToAll = ConvertAttributeToBool(attributeCollection, "ApplyToAll", ApplyToAll, ref isUpdated);
            IsBlinking = ConvertAttributeToBool(attributeCollection, "Blink", IsBlinking, ref isUpdated);
            // Example: InputStatus is Passive and the key is absent. The converter returns Active
            // without touching isUpdated, so the reset is not reported as a change.
            InputStatus = ConvertAttributeToInputStatus(attributeCollection, "InputStatus", InputStatus, ref isUpdated);
            // A missing key yields UnknownAngle the same way, also without setting isUpdated.
            AngleType = ConvertAttributeToAngleType(attributeCollection, "AngleType", AngleType, ref isUpdated);

            // Minimum and Maximum changes go to a separate flag, so HasValidationChanges is true
            // only when a limit changed. A change there also sets isUpdated.
            bool validationChanges = HasValidationChanges = false;
            // Example: T is int, Minimum is 0 and the collection holds Minimum 0. The boxed values
            // are separate objects, so validationChanges is set anyway and HasValidationChanges
            // becomes true.
            Minimum = ConvertAttributeToValue(attributeCollection, "Minimum", Minimum, ref validationChanges);
            Maximum = ConvertAttributeToValue(attributeCollection, "Maximum", Maximum, ref validationChanges);
            if (validationChanges)
            {
                isUpdated = HasValidationChanges = true;
            }

            DefaultValue = ConvertAttributeToValue(attributeCollection, "Default", DefaultValue, ref isUpdated);
            // A missing ValueList key passes null to SetValues.
            _valueList.SetValues(ConvertAttributeToString(attributeCollection, "ValueList"), ref isUpdated);
            TitleTail = ConvertAttributeToString(attributeCollection, "TitleTail", TitleTail, ref isUpdated);
            ToolTip = ConvertAttributeToString(attributeCollection, "ToolTip", ToolTip, ref isUpdated);
            AutoListItem = ConvertAutoToEnum(attributeCollection, "Auto", AutoListItem, ref isUpdated);
            // Unlike the other attributes, this key is lowercase.
            Command = ConvertAttributeToValue(attributeCollection, "command", Command, ref isUpdated);
        }

        /// <summary>
        /// Updates a single named attribute and reports whether anything changed. Unknown names
        /// change nothing and return false. HasValidationChanges is cleared on every call, even
        /// when a different attribute is updated.
        /// </summary>
        public bool UpdateAttribute(string name, object value)
        {
            // Starts false, so the return value reflects only this call and not earlier updates.
            bool isUpdated = false;
            bool validationChanges = HasValidationChanges = false;
            
            // Names are case-sensitive and match the keys that UpdateAttributes reads.
            switch (name)
            {
                case "IsManual":
                    IsManual = ConvertAttributeToBool(value, IsManual, ref isUpdated);
                    break;
                case "Enabled":
                    IsEnabled = ConvertAttributeToBool(value, IsEnabled, ref isUpdated);
                    break;
                case "Locked":
                    IsLocked = ConvertAttributeToBool(value, IsLocked, ref isUpdated);
                    break;
                case "Visible":
                    IsVisible = ConvertAttributeToBool(value, IsVisible, ref isUpdated);
                    break;
                case "ApplyToAll":
                    ApplyToAll = ConvertAttributeToBool(value, ApplyToAll, ref isUpdated);
                    break;
                case "Blink":
                    IsBlinking = ConvertAttributeToBool(value, IsBlinking, ref isUpdated);
                    break;
                case "Minimum":
                    // Limits write to validationChanges instead of isUpdated. The block after the
                    // switch folds that flag into the result.
                    Minimum = ConvertAttributeToValue(value, Minimum, ref validationChanges);
                    break;
                case "Maximum":
                    Maximum = ConvertAttributeToValue(value, Maximum, ref validationChanges);
                    break;
                case "Default":
                    DefaultValue = ConvertAttributeToValue(value, DefaultValue, ref isUpdated);
                    break;
                case "ValueList":
                    // value.ToString() is called directly, so a null value throws
                    // NullReferenceException here. The collection path passes null on to SetValues
                    // instead.
                    _valueList.SetValues(value.ToString(), ref isUpdated);
                    break;
                case "TitleTail":
                    TitleTail = ConvertAttributeToString(value, TitleTail, ref isUpdated);
                    break;
                case "ToolTip":
                    ToolTip = ConvertAttributeToString(value, ToolTip, ref isUpdated);
                    break;
                case "Auto":
                    AutoListItem = ConvertAutoToEnum(value, AutoListItem, ref isUpdated);
                    break;
                case "command":
                    Command = ConvertAttributeToValue(value, Command, ref isUpdated);
                    break;
                case "InputStatus":
                    // Example: the integer 2 or the text "2" converts to 2 and selects Passive.
                    // Non-numeric text throws FormatException before the lookup.
                    InputStatus = ConvertAttributeToInputStatus(value, InputStatus, ref isUpdated);
                    break;
                case "AngleType":
                    // Case is ignored, so "DEG" becomes DegreesAngle.
                    AngleType = ConvertAttributeToAngleType(value,AngleType, ref isUpdated);
                    break;
            }
            if (validationChanges)
            {
                isUpdated = HasValidationChanges = true;
            }
            return isUpdated;
        }

        private AngleType ConvertAttributeToAngleType(object value, AngleType defaultAngleType, ref bool isUpdated)
        {
            return ConvertToAngleType(defaultAngleType, ref isUpdated, value.ToString());
        }

        private InputStatus ConvertAttributeToInputStatus(object value, InputStatus defaultInputStatus, ref bool isUpdated)
        {
            return ConvertToInputStatus(defaultInputStatus, ref isUpdated, Convert.ToInt32(value));
        }

        /// <summary>
        /// Example: the current value is Active and the input is 0, so Measured is returned and
        /// isUpdated is set. An input of 1 returns Active and leaves isUpdated as it was.
        /// </summary>
        private InputStatus ConvertToInputStatus(InputStatus defaultInputStatus, ref bool isUpdated, int inputStatusAsInt)
        {
            // Throws for values outside 0..2.
            InputStatus status = _inputStatusFromInt[inputStatusAsInt];
            if (status != defaultInputStatus)
            {
                isUpdated = true;
            }
            return status;
        }

        private AngleType ConvertToAngleType(AngleType defaultAngleType, ref bool isUpdated, string angleTypeAsString)
        {
            // Any text other than "deg" or "rad" (case-insensitive) becomes UnknownAngle.
            AngleType angleType = AngleType.UnknownAngle;
            switch (angleTypeAsString.ToLower())
            {
                case "deg":
                    angleType = AngleType.DegreesAngle;
                    break;
                case "rad":
                    angleType = AngleType.RadAngle;
                    break;
            }
            if (angleType != defaultAngleType)
            {
                isUpdated = true;
            }
            return angleType;
        }

        /// <summary>
        /// Only a present key reaches the comparison, so an absent key neither changes the value
        /// nor sets the flag.
        /// </summary>
        private T ConvertAttributeToValue(IAttributeCollection attributes, string name, T value, ref bool isUpdated)
        {
            if (attributes != null && attributes.Contains(name))
            {
                return ConvertAttributeToValue(attributes[name].Value, value, ref isUpdated);
            }
            return value;
        }

        /// <summary>
        /// The check uses reference comparison on objects. Boxed value types are always distinct
        /// instances, so for them isUpdated is set even when the values are equal. Only
        /// InvalidCastException falls back to default(T). FormatException and OverflowException
        /// from ChangeType still propagate.
        /// </summary>
        public virtual T ConvertAttributeToValue(object value, object defaultValue, ref bool isUpdated)
        {
            if (value != defaultValue)
            {
                isUpdated = true;
            }

            // A value that is already a T is unboxed without conversion.
            if (value is T)
            {
                return (T)value;
            }

            try
            {
                // Convert.ChangeType turns, for example, the text "12" into the int 12. A null
                // value with a value-type T throws InvalidCastException, which is caught below and
                // gives default(T).
                return (T)Convert.ChangeType(value, typeof(T));
            }
            catch (InvalidCastException)
            {
                return default(T);
            }
        }

        public void SetDisabledValues(string disabledValues)
        {
            if (string.IsNullOrEmpty(disabledValues))
            {
                return;
            }
        }

        private AngleType ConvertAttributeToAngleType(IAttributeCollection attributes, string name,
            AngleType defaultAngleType, ref bool isUpdated)
        {
            if (attributes != null && attributes.Contains(name))
            {
                return ConvertToAngleType(defaultAngleType, ref isUpdated, attributes[name].Value.ToString());
            }

            return AngleType.UnknownAngle;
        }

        private InputStatus ConvertAttributeToInputStatus(IAttributeCollection attributes, string name,
            InputStatus defaultInputStatus, ref bool isUpdated)
        {

            if (attributes != null && attributes.Contains(name))
            {
                return ConvertToInputStatus(defaultInputStatus, ref isUpdated, Convert.ToInt32(attributes[name].Value));

            }

            return InputStatus.Active;
        }

        /// <summary>
        /// Returns null, not an empty string, when the collection is null or the key is absent.
        /// </summary>
        private static string ConvertAttributeToString(IAttributeCollection attributes, string name)
        {
            if (attributes != null && attributes.Contains(name))
            {
                return attributes[name].Value.ToString();
            }
            return null;
        }

        /// <summary>
        /// String inequality compares text, so an identical value does not set isUpdated. That
        /// differs from the reference comparison in ConvertAttributeToValue.
        /// </summary>
        private static string ConvertAttributeToString(IAttributeCollection attributes, string name, string defaultString, ref bool isUpdated)
        {
            if (attributes != null && attributes.Contains(name))
            {
                string newValue = attributes[name].Value.ToString();
                if (defaultString != newValue)
                {
                    isUpdated = true;
                }
                return newValue;
            }
            return defaultString;

        }

        /// <summary>
        /// There is no catch here, so text that is not an integer, such as "true", throws
        /// FormatException out of UpdateAttributes.
        /// </summary>
        private static bool ConvertAttributeToBool(IAttributeCollection attributes, string name, bool @default, ref bool isUpdated)
        {

            if (attributes != null && attributes.Contains(name))
            {
                // From the collection, any nonzero integer counts as true. The single-value
                // overload below accepts only 1 as true, so 2 reads true here and false there.
                bool newValue = Convert.ToInt32(attributes[name].Value) != 0;
                if (@default != newValue)
                {
                    isUpdated = true;
                }
                return newValue;
            }
            return @default;
        }

        private static bool ConvertAttributeToBool(object value, bool @default, ref bool isUpdated)
        {
            try
            {
                // Only 1 is true here. A value that cannot be parsed logs the error and returns
                // true, whatever the current value is.
                bool newValue = Convert.ToInt32(value) == 1;
                if (newValue != @default)
                {
                    isUpdated = true;
                }
                return newValue;
            }
            catch (FormatException ex)
            {
                MsgLog.LogDebugMessage("Enable attribute value had wrong format: " + ex.Message);
                return true;
            }
        }

        private string ConvertAttributeToString(object value, string defaultString, ref bool isUpdated)
        {
            // value.ToString() throws NullReferenceException for a null value.
            string newValue = value.ToString();
            if (defaultString != newValue)
            {
                isUpdated = true;
            }
            return newValue;
        }

        /// <summary>
        /// The match uses the ToString text, so the integer 1 and the text "1" both give On.
        /// Example: current Off and input "1" returns On and sets isUpdated.
        /// </summary>
        private static AutoAttribute ConvertAutoToEnum(object value, AutoAttribute defaultAuto, ref bool isUpdated)
        {
            AutoAttribute auto = AutoAttribute.Disabled;
            // Anything other than "-1", "0" or "1" maps to Disabled.
            switch (value.ToString())
            {
                case "-1":
                    auto = AutoAttribute.Disabled;
                    break;
                case "0":
                    auto = AutoAttribute.Off;
                    break;
                case "1":
                    auto = AutoAttribute.On;
                    break;
            }
            if (auto != defaultAuto)
            {
                isUpdated = true;
            }
            return auto;
        }

        private static bool? ConvertAttributeToBool(object value, bool? @default, ref bool isUpdated)
        {
            // Only the exact text "1" is true. A null default always counts as a change.
            bool newValue = value.ToString() == "1";
            if (newValue != @default)
            {
                isUpdated = true;
            }
            return newValue;
        }

        private static AutoAttribute ConvertAutoToEnum(IAttributeCollection attributes, string name, AutoAttribute defaultAttribute, ref bool isUpdated)
        {
            if (attributes != null && attributes.Contains(name))
            {
                return ConvertAutoToEnum(attributes[name].Value, defaultAttribute, ref isUpdated);
            }
            return AutoAttribute.Disabled;
        }

        private static bool? ConvertAttributeToBool(IAttributeCollection attributes, string name, bool? @default, ref bool isUpdated)
        {
            if (attributes != null && attributes.Contains(name))
            {
                return Convert.ToInt32(attributes[name].Value) != 0;
            }
            return @default;
        }
    }
}
