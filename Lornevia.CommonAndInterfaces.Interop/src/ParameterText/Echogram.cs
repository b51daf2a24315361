/*
 * Exposes the echogram group of shared parameter texts to managed code as read-only static string
 * properties. Every getter reads the matching field of CommonTexts.Echogram. It returns null when
 * that field is null and otherwise copies the text into a new managed string. Nothing is cached,
 * so each read allocates a fresh copy of whatever the field holds at that moment, and the
 * properties can be read in any order.
 */
namespace Lornevia.CommonAndInterfaces.Interop.ParameterText
{
    /// <summary>
    /// The class keeps no fields of its own. All members are static, so callers use the class name
    /// directly and never create an instance.
    /// </summary>
    public class Echogram
    {
        /// <summary>
        /// The unsafe modifier lets the getter read the pointer-typed source field. The value
        /// handed back is an ordinary managed string that callers may keep after the call.
        /// </summary>
        public static unsafe string BiomassDisplayString
        {
            // The explicit null test matters because the string constructor turns a null source
            // into an empty string. Without the test, callers could not tell a missing text from
            // an empty one.
            get { return CommonTexts.Echogram.BiomassDisplayString == null ? null : new string(CommonTexts.Echogram.BiomassDisplayString); }
        }

        public static unsafe string ZoomActiveString
        {
            get { return CommonTexts.Echogram.ZoomActiveString == null ? null : new string(CommonTexts.Echogram.ZoomActiveString); }
        }

        public static unsafe string ZoomRangeString
        {
            get { return CommonTexts.Echogram.ZoomRangeString == null ? null : new string(CommonTexts.Echogram.ZoomRangeString); }
        }

        public static unsafe string ZoomRangeStartString
        {
            get { return CommonTexts.Echogram.ZoomRangeStartString == null ? null : new string(CommonTexts.Echogram.ZoomRangeStartString); }
        }

        public static unsafe string ZoomStartPingString
        {
            get { return CommonTexts.Echogram.ZoomStartPingString == null ? null : new string(CommonTexts.Echogram.ZoomStartPingString); }
        }

        public static unsafe string ZoomStopPingString
        {
            get { return CommonTexts.Echogram.ZoomStopPingString == null ? null : new string(CommonTexts.Echogram.ZoomStopPingString); }
        }

        public static unsafe string ZoomPinnedString
        {
            get { return CommonTexts.Echogram.ZoomPinnedString == null ? null : new string(CommonTexts.Echogram.ZoomPinnedString); }
        }

        public static unsafe string ZoomChangedString
        {
            get { return CommonTexts.Echogram.ZoomChangedString == null ? null : new string(CommonTexts.Echogram.ZoomChangedString); }
        }

        public static unsafe string CurrentPingNumberString
        {
            get
            {
                return CommonTexts.Echogram.CurrentPingNumberString == null ? null : new string(CommonTexts.Echogram.CurrentPingNumberString);
            }
        }
    }
}
