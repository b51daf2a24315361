/*
 * Fourteen static properties return text whose names tie it to bottom profiles and their alarms.
 * Each one fetches its text at the moment it is read. Every getter passes the pointer from its
 * Module1 function to Marshal.PtrToStringAnsi, which copies the null-terminated ANSI characters
 * into a new managed string. Nothing is cached and no state is shared, so the properties can be
 * read in any order and any number of times.
 */
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.Interop.ParameterText
{
    public class BottomProfiling
    {
        /// <summary>
        /// If Module1 returns a zero pointer, Marshal.PtrToStringAnsi returns null instead of
        /// throwing, so callers of this and every sibling property must allow for a null result.
        /// </summary>
        public static string SaBottomProfileManagerString
        {
            get { return Marshal.PtrToStringAnsi(Module1.SaBottomProfileManagerString()); }
        }

        public static string BottomProfileString
        {
            get { return Marshal.PtrToStringAnsi(Module1.BottomProfileString()); }
        }

        public static string ProfilesString
        {
            get { return Marshal.PtrToStringAnsi(Module1.ProfilesString()); }
        }

        public static string FanIDString
        {
            get { return Marshal.PtrToStringAnsi(Module1.FanIDString()); }
        }

        public static string BottomAlarmManagerString
        {
            get { return Marshal.PtrToStringAnsi(Module1.BottomAlarmManagerString()); }
        }

        public static string BottomAlarmClientString
        {
            get { return Marshal.PtrToStringAnsi(Module1.BottomAlarmClientString()); }
        }

        public static string BottomAlarmStateString
        {
            get { return Marshal.PtrToStringAnsi(Module1.BottomAlarmStateString()); }
        }

        /// <summary>
        /// The bytes are decoded with the platform's default ANSI encoding, so any character
        /// outside ASCII comes out only as well as Module1's encoding matches it.
        /// </summary>
        public static string EnableMessageSoundString
        {
            get { return Marshal.PtrToStringAnsi(Module1.EnableMessageSoundString()); }
        }

        public static string BottomProfileAlarmActivationString
        {
            get { return Marshal.PtrToStringAnsi(Module1.BottomProfileAlarmActivationString()); }
        }

        public static string BottomProfilesCausingAlarmString
        {
            get { return Marshal.PtrToStringAnsi(Module1.BottomProfilesCausingAlarmString()); }
        }

        public static string AlarmMessageIdListString
        {
            get { return Marshal.PtrToStringAnsi(Module1.AlarmMessageIdListString()); }
        }

        public static string HorizontalAlarmLimitString
        {
            get { return Marshal.PtrToStringAnsi(Module1.HorizontalAlarmLimitString()); }
        }

        public static string VerticalAlarmLimitString
        {
            get { return Marshal.PtrToStringAnsi(Module1.VerticalAlarmLimitString()); }
        }

        /// <summary>
        /// Each read calls Module1 again and builds a fresh string, so code that needs the value
        /// often should keep it in a local.
        /// </summary>
        public static string BottomProfilesAlarmStatusLastPingString
        {
            get { return Marshal.PtrToStringAnsi(Module1.BottomProfilesAlarmStatusLastPingString()); }
        }
    }
}
