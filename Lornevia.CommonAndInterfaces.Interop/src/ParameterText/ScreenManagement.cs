/*
 * Exposes the screen-management texts in CommonTexts.ScreenManagement as static string properties.
 * Each getter turns a null source field into null and any other value into a newly allocated
 * managed string. Default, PaletteString, ControllingViewString and ModeEnumValString share names
 * with members of other classes in this namespace but read this group's fields. The properties
 * keep no state between calls and can be read in any order.
 */
namespace Lornevia.CommonAndInterfaces.Interop.ParameterText
{
    /// <summary>
    /// ScreenManagement2 reads a separate CommonTexts group, and a text missing here is never
    /// looked up there.
    /// </summary>
    public class ScreenManagement
    {
        /// <summary>
        /// The active window, object and object-pointer texts come from three distinct fields.
        /// ActiveObjectPointerString returns only a string, not a pointer.
        /// </summary>
        public static unsafe string ActiveWindowString
        {
            get { return CommonTexts.ScreenManagement.ActiveWindowString == null ? null : new string(CommonTexts.ScreenManagement.ActiveWindowString); }
        }

        public static unsafe string ActiveObjectString
        {
            get
            {
                return CommonTexts.ScreenManagement.ActiveObjectString == null ? null : new string(CommonTexts.ScreenManagement.ActiveObjectString);
            }
        }

        public static unsafe string ActiveObjectPointerString
        {
            get
            {
                return CommonTexts.ScreenManagement.ActiveObjectPointerString == null ? null : new string(CommonTexts.ScreenManagement.ActiveObjectPointerString);
            }
        }

        /// <summary>
        /// WindowListString and WindowsString are different fields despite their similar names, so
        /// swapping one for the other changes the text returned.
        /// </summary>
        public static unsafe string WindowListString
        {
            get { return CommonTexts.ScreenManagement.WindowListString == null ? null : new string(CommonTexts.ScreenManagement.WindowListString); }
        }

        /// <summary>
        /// MenuColumnString, TopLineString and ReplayLineString are independent texts, each
        /// null-checked on its own.
        /// </summary>
        public static unsafe string MenuColumnString
        {
            get { return CommonTexts.ScreenManagement.MenuColumnString == null ? null : new string(CommonTexts.ScreenManagement.MenuColumnString); }
        }

        public static unsafe string TopLineString
        {
            get { return CommonTexts.ScreenManagement.TopLineString == null ? null : new string(CommonTexts.ScreenManagement.TopLineString); }
        }

        public static unsafe string ReplayLineString
        {
            get
            {
                return CommonTexts.ScreenManagement.ReplayLineString == null ? null : new string(CommonTexts.ScreenManagement.ReplayLineString);
            }
        }

        public static unsafe string WindowTypeString
        {
            get
            {
                return CommonTexts.ScreenManagement.WindowTypeString == null ? null : new string(CommonTexts.ScreenManagement.WindowTypeString);
            }
        }

        /// <summary>
        /// ScreenManagerString is unrelated to the manager texts in PingSubscription; each reads
        /// its own group.
        /// </summary>
        public static unsafe string ScreenManagerString
        {
            get
            {
                return CommonTexts.ScreenManagement.ScreenManagerString == null ? null : new string(CommonTexts.ScreenManagement.ScreenManagerString);
            }
        }

        public static unsafe string WindowsString
        {
            get { return CommonTexts.ScreenManagement.WindowsString == null ? null : new string(CommonTexts.ScreenManagement.WindowsString); }
        }

        public static unsafe string LayersString
        {
            get { return CommonTexts.ScreenManagement.LayersString == null ? null : new string(CommonTexts.ScreenManagement.LayersString); }
        }

        public static unsafe string CaptionString
        {
            get { return CommonTexts.ScreenManagement.CaptionString == null ? null : new string(CommonTexts.ScreenManagement.CaptionString); }
        }

        /// <summary>
        /// This Default reads CommonTexts.ScreenManagement.Default and is not the same text as
        /// ParamAttributes.Default.
        /// </summary>
        public static unsafe string Default
        {
            get { return CommonTexts.ScreenManagement.Default == null ? null : new string(CommonTexts.ScreenManagement.Default); }
        }

        /// <summary>
        /// AddMenuWindowString and RemoveMenuWindowString are plain texts; no window is added or
        /// removed by reading them.
        /// </summary>
        public static unsafe string AddMenuWindowString
        {
            get
            {
                return CommonTexts.ScreenManagement.AddMenuWindowString == null ? null : new string(CommonTexts.ScreenManagement.AddMenuWindowString);
            }
        }

        public static unsafe string RemoveMenuWindowString
        {
            get
            {
                return CommonTexts.ScreenManagement.RemoveMenuWindowString == null ? null : new string(CommonTexts.ScreenManagement.RemoveMenuWindowString);
            }
        }

        public static unsafe string ActiveChannelInfoString
        {
            get
            {
                return CommonTexts.ScreenManagement.ActiveChannelInfoString == null ? null : new string(CommonTexts.ScreenManagement.ActiveChannelInfoString);
            }
        }

        public static unsafe string ParentWindowString
        {
            get
            {
                return CommonTexts.ScreenManagement.ParentWindowString == null ? null : new string(CommonTexts.ScreenManagement.ParentWindowString);
            }
        }

        /// <summary>
        /// MaximizeString and MaximizeWindowString further down are separate fields and may hold
        /// different texts.
        /// </summary>
        public static unsafe string MaximizeString
        {
            get { return CommonTexts.ScreenManagement.MaximizeString == null ? null : new string(CommonTexts.ScreenManagement.MaximizeString); }
        }

        public static unsafe string FrameString
        {
            get { return CommonTexts.ScreenManagement.FrameString == null ? null : new string(CommonTexts.ScreenManagement.FrameString); }
        }

        public static unsafe string CenterBeamString
        {
            get { return CommonTexts.ScreenManagement.CenterBeamString == null ? null : new string(CommonTexts.ScreenManagement.CenterBeamString); }
        }

        /// <summary>
        /// ViewWidthString and ViewHeightString differ from ViewPosition.WidthString and
        /// HeightString, which read another group.
        /// </summary>
        public static unsafe string ViewWidthString
        {
            get { return CommonTexts.ScreenManagement.ViewWidthString == null ? null : new string(CommonTexts.ScreenManagement.ViewWidthString); }
        }

        public static unsafe string ViewHeightString
        {
            get { return CommonTexts.ScreenManagement.ViewHeightString == null ? null : new string(CommonTexts.ScreenManagement.ViewHeightString); }
        }

        public static unsafe string StateLoadedString
        {
            get
            {
                return CommonTexts.ScreenManagement.StateLoadedString == null ? null : new string(CommonTexts.ScreenManagement.StateLoadedString);
            }
        }

        /// <summary>
        /// This ControllingViewString reads the ScreenManagement group and is separate from the
        /// PingSubscription property of the same name.
        /// </summary>
        public static unsafe string ControllingViewString
        {
            get
            {
                return CommonTexts.ScreenManagement.ControllingViewString == null ? null : new string(CommonTexts.ScreenManagement.ControllingViewString);
            }
        }

        public static unsafe string ModeEnumValString
        {
            get
            {
                return CommonTexts.ScreenManagement.ModeEnumValString == null ? null : new string(CommonTexts.ScreenManagement.ModeEnumValString);
            }
        }

        public static unsafe string MaximizeWindowString
        {
            get
            {
                return CommonTexts.ScreenManagement.MaximizeWindowString == null ? null : new string(CommonTexts.ScreenManagement.MaximizeWindowString);
            }
        }

        public static unsafe string WindowNumberString
        {
            get
            {
                return CommonTexts.ScreenManagement.WindowNumberString == null ? null : new string(CommonTexts.ScreenManagement.WindowNumberString);
            }
        }

        public static unsafe string GlobalDisplayCtrlString
        {
            get
            {
                return CommonTexts.ScreenManagement.GlobalDisplayCtrlString == null ? null : new string(CommonTexts.ScreenManagement.GlobalDisplayCtrlString);
            }
        }

        /// <summary>
        /// This PaletteString and ScreenManagement2.PaletteString read different groups, so callers
        /// must pick the class whose text they need.
        /// </summary>
        public static unsafe string PaletteString
        {
            get { return CommonTexts.ScreenManagement.PaletteString == null ? null : new string(CommonTexts.ScreenManagement.PaletteString); }
        }

        /// <summary>
        /// DepthUnitString is separate from General.DepthString; the two are not combined anywhere
        /// here.
        /// </summary>
        public static unsafe string DepthUnitString
        {
            get { return CommonTexts.ScreenManagement.DepthUnitString == null ? null : new string(CommonTexts.ScreenManagement.DepthUnitString); }
        }
    }
}
