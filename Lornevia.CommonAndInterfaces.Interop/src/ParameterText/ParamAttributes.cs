/*
 * Provides attribute-name and separator texts from CommonTexts.ParamAttributes as static string
 * properties. Each getter tests its own source field, returns null when that field is null, and
 * otherwise returns a new managed copy, so callers get an independent string on every access. The
 * properties do not read each other and share no state beyond the source fields, so they can be
 * read in any order.
 */
using System;

namespace Lornevia.CommonAndInterfaces.Interop.ParameterText
{
    /// <summary>
    /// All state lives in the CommonTexts.ParamAttributes fields, which the getters read again on
    /// every call.
    /// </summary>
    public class ParamAttributes
    {
        /// <summary>
        /// The separators are returned as strings, not characters, so a separator can be longer
        /// than one character. Code that splits or joins with them should use the string overloads.
        /// </summary>
        public static unsafe string ValueListSeparator
        {
            get { return CommonTexts.ParamAttributes.ValueListSeparator == null ? null : new string(CommonTexts.ParamAttributes.ValueListSeparator); }
        }

        public static unsafe string EnumSeparator
        {
            get { return CommonTexts.ParamAttributes.EnumSeparator == null ? null : new string(CommonTexts.ParamAttributes.EnumSeparator); }
        }

        public static unsafe string LanguageIdSeparator
        {
            get { return CommonTexts.ParamAttributes.LanguageIdSeparator == null ? null : new string(CommonTexts.ParamAttributes.LanguageIdSeparator); }
        }

        /// <summary>
        /// Name, Description and Type each read a distinct source field. None of them falls back to
        /// another when its own field is null.
        /// </summary>
        public static unsafe string Name
        {
            get { return CommonTexts.ParamAttributes.Name == null ? null : new string(CommonTexts.ParamAttributes.Name); }
        }

        public static unsafe string Description
        {
            get { return CommonTexts.ParamAttributes.Description == null ? null : new string(CommonTexts.ParamAttributes.Description); }
        }

        /// <summary>
        /// Because the class declares a member named Type, the simple name Type inside this class
        /// binds to this static property rather than to System.Type. Code added here must write
        /// System.Type when it means the reflection type.
        /// </summary>
        public static unsafe string Type
        {
            get { return CommonTexts.ParamAttributes.Type == null ? null : new string(CommonTexts.ParamAttributes.Type); }
        }

        public static unsafe string AccessLevel
        {
            get { return CommonTexts.ParamAttributes.AccessLevel == null ? null : new string(CommonTexts.ParamAttributes.AccessLevel); }
        }

        public static unsafe string Status
        {
            get { return CommonTexts.ParamAttributes.Status == null ? null : new string(CommonTexts.ParamAttributes.Status); }
        }

        /// <summary>
        /// IsManual and ManualValue are plain strings at this layer; no boolean or numeric
        /// conversion happens in these getters.
        /// </summary>
        public static unsafe string IsManual
        {
            get { return CommonTexts.ParamAttributes.IsManual == null ? null : new string(CommonTexts.ParamAttributes.IsManual); }
        }

        public static unsafe string ManualValue
        {
            get { return CommonTexts.ParamAttributes.ManualValue == null ? null : new string(CommonTexts.ParamAttributes.ManualValue); }
        }

        /// <summary>
        /// Minimum, Maximum and Step return the texts themselves, not numbers, and nothing here
        /// parses or compares them.
        /// </summary>
        public static unsafe string Minimum
        {
            get { return CommonTexts.ParamAttributes.Minimum == null ? null : new string(CommonTexts.ParamAttributes.Minimum); }
        }

        public static unsafe string Maximum
        {
            get { return CommonTexts.ParamAttributes.Maximum == null ? null : new string(CommonTexts.ParamAttributes.Maximum); }
        }

        public static unsafe string ValueList
        {
            get { return CommonTexts.ParamAttributes.ValueList == null ? null : new string(CommonTexts.ParamAttributes.ValueList); }
        }

        public static unsafe string Step
        {
            get { return CommonTexts.ParamAttributes.Step == null ? null : new string(CommonTexts.ParamAttributes.Step); }
        }

        public static unsafe string Enabled
        {
            get { return CommonTexts.ParamAttributes.Enabled == null ? null : new string(CommonTexts.ParamAttributes.Enabled); }
        }

        /// <summary>
        /// This Default reads CommonTexts.ParamAttributes.Default. It has no link to
        /// ScreenManagement.Default, which reads a different group's field of the same name.
        /// </summary>
        public static unsafe string Default
        {
            get { return CommonTexts.ParamAttributes.Default == null ? null : new string(CommonTexts.ParamAttributes.Default); }
        }

        public static unsafe string Blink
        {
            get { return CommonTexts.ParamAttributes.Blink == null ? null : new string(CommonTexts.ParamAttributes.Blink); }
        }

        /// <summary>
        /// Namespace also exists on SounderOperation with its own source field; the two properties
        /// are not linked.
        /// </summary>
        public static unsafe string Namespace
        {
            get { return CommonTexts.ParamAttributes.Namespace == null ? null : new string(CommonTexts.ParamAttributes.Namespace); }
        }

        public static unsafe string ElementCount
        {
            get { return CommonTexts.ParamAttributes.ElementCount == null ? null : new string(CommonTexts.ParamAttributes.ElementCount); }
        }

        public static unsafe string ApplyToAllString
        {
            get { return CommonTexts.ParamAttributes.ApplyToAllString == null ? null : new string(CommonTexts.ParamAttributes.ApplyToAllString); }
        }

        public static unsafe string StorageString
        {
            get { return CommonTexts.ParamAttributes.StorageString == null ? null : new string(CommonTexts.ParamAttributes.StorageString); }
        }

        public static unsafe string UnitTypeString
        {
            get { return CommonTexts.ParamAttributes.UnitTypeString == null ? null : new string(CommonTexts.ParamAttributes.UnitTypeString); }
        }

        public static unsafe string UnitIsRangeString
        {
            get { return CommonTexts.ParamAttributes.UnitIsRangeString == null ? null : new string(CommonTexts.ParamAttributes.UnitIsRangeString); }
        }

        public static unsafe string LockedString
        {
            get { return CommonTexts.ParamAttributes.LockedString == null ? null : new string(CommonTexts.ParamAttributes.LockedString); }
        }

        public static unsafe string InputStatusString
        {
            get { return CommonTexts.ParamAttributes.InputStatusString == null ? null : new string(CommonTexts.ParamAttributes.InputStatusString); }
        }

        public static unsafe string TitleTailString
        {
            get { return CommonTexts.ParamAttributes.TitleTailString == null ? null : new string(CommonTexts.ParamAttributes.TitleTailString); }
        }

        public static unsafe string VisibleString
        {
            get { return CommonTexts.ParamAttributes.VisibleString == null ? null : new string(CommonTexts.ParamAttributes.VisibleString); }
        }

        /// <summary>
        /// A new attribute text needs a matching field in CommonTexts.ParamAttributes and a getter
        /// here with the same null-then-copy shape.
        /// </summary>
        public static unsafe string Precision
        {
            get { return CommonTexts.ParamAttributes.Precision == null ? null : new string(CommonTexts.ParamAttributes.Precision); }
        }
    }
}
