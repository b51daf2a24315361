/*
 * Twenty-three static properties return the text for sensor control settings: available sensors
 * and ports, serial and network addresses, and sensor mode and type. Every getter converts the
 * pointer from a Module1 function with Marshal.PtrToStringAnsi, so each read makes a new managed
 * string, or null when the pointer is zero. No state is shared, so the properties may be read in
 * any order.
 */
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.Interop.ParameterText
{
    public class SensorControlParam
    {
        /// <summary>
        /// The seven Available properties each call their own Module1 function. Reading
        /// AvailablePortsString does not combine the serial, LAN or COM texts.
        /// </summary>
        public static string AvailableSensorsString
        {
            get { return Marshal.PtrToStringAnsi(Module1.AvailableSensorsString()); }
        }

        public static string AvailableOutputsString
        {
            get { return Marshal.PtrToStringAnsi(Module1.AvailableOutputsString()); }
        }

        public static string AvailableSerialPortsString
        {
            get { return Marshal.PtrToStringAnsi(Module1.AvailableSerialPortsString()); }
        }

        public static string AvailableLanPortsString
        {
            get { return Marshal.PtrToStringAnsi(Module1.AvailableLanPortsString()); }
        }

        public static string AvailablePortsString
        {
            get { return Marshal.PtrToStringAnsi(Module1.AvailablePortsString()); }
        }

        public static string AvailableIPAddressesString
        {
            get { return Marshal.PtrToStringAnsi(Module1.AvailableIPAddressesString()); }
        }

        public static string AvailableComPortsString
        {
            get { return Marshal.PtrToStringAnsi(Module1.AvailableComPortsString()); }
        }

        /// <summary>
        /// The property and its Module1 function share the spelling PreferedTalkerID. Searches for
        /// it must use that spelling.
        /// </summary>
        public static string PreferedTalkerIDString
        {
            get { return Marshal.PtrToStringAnsi(Module1.PreferedTalkerIDString()); }
        }

        public static string PortNoString
        {
            get { return Marshal.PtrToStringAnsi(Module1.PortNoString()); }
        }

        public static string StoreInfoString
        {
            get { return Marshal.PtrToStringAnsi(Module1.StoreInfoString()); }
        }

        public static string SensorModeString
        {
            get { return Marshal.PtrToStringAnsi(Module1.SensorModeString()); }
        }

        public static string DataHistorySizeString
        {
            get { return Marshal.PtrToStringAnsi(Module1.DataHistorySizeString()); }
        }

        public static string TimeoutString
        {
            get { return Marshal.PtrToStringAnsi(Module1.TimeoutString()); }
        }

        public static string BaudrateString
        {
            get { return Marshal.PtrToStringAnsi(Module1.BaudrateString()); }
        }

        public static string DatabitString
        {
            get { return Marshal.PtrToStringAnsi(Module1.DatabitString()); }
        }

        public static string ParityString
        {
            get { return Marshal.PtrToStringAnsi(Module1.ParityString()); }
        }

        /// <summary>
        /// This reads the same Module1.ProtocolString as MruReceiver.ProtocolString, so both return
        /// the same text.
        /// </summary>
        public static string ProtocolString
        {
            get { return Marshal.PtrToStringAnsi(Module1.ProtocolString()); }
        }

        /// <summary>
        /// The remote and local port and IP address entries are four independent reads. Their order
        /// in the class does not matter.
        /// </summary>
        public static string RemotePortString
        {
            get { return Marshal.PtrToStringAnsi(Module1.RemotePortString()); }
        }

        public static string LocalPortString
        {
            get { return Marshal.PtrToStringAnsi(Module1.LocalPortString()); }
        }

        public static string LocalIpAddressString
        {
            get { return Marshal.PtrToStringAnsi(Module1.LocalIpAddressString()); }
        }

        public static string RemoteIpAddressString
        {
            get { return Marshal.PtrToStringAnsi(Module1.RemoteIpAddressString()); }
        }

        public static string DisplayNameString
        {
            get { return Marshal.PtrToStringAnsi(Module1.DisplayNameString()); }
        }

        /// <summary>
        /// Unlike its siblings, neither this property nor its Module1 function ends in String, yet
        /// it returns text the same way.
        /// </summary>
        public static string SensorType
        {
            get { return Marshal.PtrToStringAnsi(Module1.SensorType()); }
        }
    }
}
