/*
 * Twenty-one static properties return the text for the receiver's settings. These cover its serial
 * link, broadcast options, matrices, offsets, compensations and delay. Every getter converts the
 * pointer from the matching Module1 function with Marshal.PtrToStringAnsi, so each read yields a
 * newly copied string, or null when the pointer is zero. The properties share no state and need no
 * call order.
 */
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.Interop.ParameterText
{
    public class MruReceiver
    {
        public static string MruReceiverString
        {
            get { return Marshal.PtrToStringAnsi(Module1.MruReceiverString()); }
        }

        public static string COMPortString
        {
            get { return Marshal.PtrToStringAnsi(Module1.COMPortString()); }
        }

        public static string COMSpeedString
        {
            get { return Marshal.PtrToStringAnsi(Module1.COMSpeedString()); }
        }

        /// <summary>
        /// SensorControlParam.ProtocolString calls this same Module1.ProtocolString. Both classes
        /// therefore return identical text, and changing that one function changes both.
        /// </summary>
        public static string ProtocolString
        {
            get { return Marshal.PtrToStringAnsi(Module1.ProtocolString()); }
        }

        public static string EnableBroadcastString
        {
            get { return Marshal.PtrToStringAnsi(Module1.EnableBroadcastString()); }
        }

        public static string BroadcastAddressString
        {
            get { return Marshal.PtrToStringAnsi(Module1.BroadcastAddressString()); }
        }

        public static string SoundVelocityString
        {
            get { return Marshal.PtrToStringAnsi(Module1.SoundVelocityString()); }
        }

        /// <summary>
        /// The two matrix properties return only the text for their parameters. No matrix values
        /// are read or parsed in this class.
        /// </summary>
        public static string MRUToVesselMatrixString
        {
            get { return Marshal.PtrToStringAnsi(Module1.MRUToVesselMatrixString()); }
        }

        public static string ArrayToVesselMatrixString
        {
            get { return Marshal.PtrToStringAnsi(Module1.ArrayToVesselMatrixString()); }
        }

        public static string ReceiveModeString
        {
            get { return Marshal.PtrToStringAnsi(Module1.ReceiveModeString()); }
        }

        /// <summary>
        /// Heave, roll and pitch each have an offset entry here and a compensation entry below, six
        /// properties in all, each bound to its own Module1 function.
        /// </summary>
        public static string HeaveOffsetString
        {
            get { return Marshal.PtrToStringAnsi(Module1.HeaveOffsetString()); }
        }

        public static string RollOffsetString
        {
            get { return Marshal.PtrToStringAnsi(Module1.RollOffsetString()); }
        }

        public static string PitchOffsetString
        {
            get { return Marshal.PtrToStringAnsi(Module1.PitchOffsetString()); }
        }

        public static string HeaveCompensationString
        {
            get { return Marshal.PtrToStringAnsi(Module1.HeaveCompensationString()); }
        }

        public static string RollCompensationString
        {
            get { return Marshal.PtrToStringAnsi(Module1.RollCompensationString()); }
        }

        public static string PitchCompensationString
        {
            get { return Marshal.PtrToStringAnsi(Module1.PitchCompensationString()); }
        }

        /// <summary>
        /// X, Y and Z are three separate reads with no shared call, so fetching all three offsets
        /// calls Module1 three times.
        /// </summary>
        public static string MRUToTransducerOffsetXString
        {
            get { return Marshal.PtrToStringAnsi(Module1.MRUToTransducerOffsetXString()); }
        }

        public static string MRUToTransducerOffsetYString
        {
            get { return Marshal.PtrToStringAnsi(Module1.MRUToTransducerOffsetYString()); }
        }

        public static string MRUToTransducerOffsetZString
        {
            get { return Marshal.PtrToStringAnsi(Module1.MRUToTransducerOffsetZString()); }
        }

        public static string MRULANDecimationString
        {
            get { return Marshal.PtrToStringAnsi(Module1.MRULANDecimationString()); }
        }

        /// <summary>
        /// Like every property here, this returns text only. Any numeric delay is handled by
        /// whatever uses this string.
        /// </summary>
        public static string EstimatedMRUDelayString
        {
            get { return Marshal.PtrToStringAnsi(Module1.EstimatedMRUDelayString()); }
        }
    }
}
