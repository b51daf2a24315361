/*
 * Seventeen static properties return the text used for position objects: their update manager and
 * client, polling and removal, track and object alarms, display states and track history. Each
 * getter converts the pointer from its Module1 function with Marshal.PtrToStringAnsi on every
 * read, returning null for a zero pointer. No value is cached or shared between the properties.
 */
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.Interop.ParameterText
{
    public class PositionObjects
    {
        /// <summary>
        /// Both XML entries return text only. No XML is built or parsed here.
        /// </summary>
        public static string PositionObjectsUpdateManagerXMLString
        {
            get { return Marshal.PtrToStringAnsi(Module1.PositionObjectsUpdateManagerXMLString()); }
        }

        public static string PositionObjectsUpdateClientXMLString
        {
            get { return Marshal.PtrToStringAnsi(Module1.PositionObjectsUpdateClientXMLString()); }
        }

        public static string PollPositionObjectsString
        {
            get { return Marshal.PtrToStringAnsi(Module1.PollPositionObjectsString()); }
        }

        public static string RemovePositionObjectString
        {
            get { return Marshal.PtrToStringAnsi(Module1.RemovePositionObjectString()); }
        }

        public static string PositionObjectsManagerString
        {
            get { return Marshal.PtrToStringAnsi(Module1.PositionObjectsManagerString()); }
        }

        /// <summary>
        /// Track alarms and object alarms each have a state, a limit and a message-sound entry. The
        /// two triplets line up one to one, and each entry calls its own Module1 function.
        /// </summary>
        public static string TrackAlarmStateString
        {
            get { return Marshal.PtrToStringAnsi(Module1.TrackAlarmStateString()); }
        }

        public static string TrackAlarmLimitString
        {
            get { return Marshal.PtrToStringAnsi(Module1.TrackAlarmLimitString()); }
        }

        public static string EnableTrackMessageSoundString
        {
            get { return Marshal.PtrToStringAnsi(Module1.EnableTrackMessageSoundString()); }
        }

        public static string ObjectAlarmStateString
        {
            get { return Marshal.PtrToStringAnsi(Module1.ObjectAlarmStateString()); }
        }

        public static string ObjectAlarmLimitString
        {
            get { return Marshal.PtrToStringAnsi(Module1.ObjectAlarmLimitString()); }
        }

        public static string EnableObjectMessageSoundString
        {
            get { return Marshal.PtrToStringAnsi(Module1.EnableObjectMessageSoundString()); }
        }

        public static string PingsCausingAlarmsString
        {
            get { return Marshal.PtrToStringAnsi(Module1.PingsCausingAlarmsString()); }
        }

        public static string PositionObjectNamespaceString
        {
            get { return Marshal.PtrToStringAnsi(Module1.PositionObjectNamespaceString()); }
        }

        /// <summary>
        /// On, Off and OnWithText are three separate texts. Nothing here ties them together or
        /// limits a caller to one of them.
        /// </summary>
        public static string PositionObjectOnString
        {
            get { return Marshal.PtrToStringAnsi(Module1.PositionObjectOnString()); }
        }

        public static string PositionObjectOffString
        {
            get { return Marshal.PtrToStringAnsi(Module1.PositionObjectOffString()); }
        }

        public static string PositionObjectOnWithTextString
        {
            get { return Marshal.PtrToStringAnsi(Module1.PositionObjectOnWithTextString()); }
        }

        /// <summary>
        /// The name says length, but the getter still returns text. Any number has to be parsed
        /// from it by the caller.
        /// </summary>
        public static string MaxTrackHistoryLengthString
        {
            get { return Marshal.PtrToStringAnsi(Module1.MaxTrackHistoryLengthString()); }
        }
    }
}
