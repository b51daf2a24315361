/*
 * Twenty-eight static properties return the text for surveillance settings. These are warning
 * thresholds, three shutdown requests, TRC and TRX temperature limits, and TRX voltage limits.
 * Every getter converts the pointer from its Module1 function with Marshal.PtrToStringAnsi on each
 * read, so it yields a new string, or null when the pointer is zero. No state is shared and no
 * call order is needed. Most limits come as minimum and maximum pairs, and each half of a pair is
 * read on its own.
 */
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.Interop.ParameterText
{
    public class SurveillanceManager
    {
        public static string SurveillanceManagerString
        {
            get { return Marshal.PtrToStringAnsi(Module1.SurveillanceManagerString()); }
        }

        /// <summary>
        /// These general thresholds return text only. Nothing here compares the minimum with the
        /// maximum.
        /// </summary>
        public static string MinimumWarningThresholdString
        {
            get { return Marshal.PtrToStringAnsi(Module1.MinimumWarningThreshold()); }
        }

        public static string MaximumWarningThresholdString
        {
            get { return Marshal.PtrToStringAnsi(Module1.MaximumWarningThreshold()); }
        }

        /// <summary>
        /// The three shutdown request properties return text. Reading one does not request a
        /// shutdown; it only calls Module1 for the string.
        /// </summary>
        public static string RequestTRCShutdownString
        {
            get { return Marshal.PtrToStringAnsi(Module1.RequestTRCShutdown()); }
        }

        public static string RequestTRXShutdownString
        {
            get { return Marshal.PtrToStringAnsi(Module1.RequestTRXShutdown()); }
        }

        public static string RequestHighVoltagePowerSupplyShutdownString
        {
            get { return Marshal.PtrToStringAnsi(Module1.RequestHighVoltagePowerSupplyShutdown()); }
        }

        /// <summary>
        /// In the TRC pair below, the minimum calls a Module1 function ending in String and the
        /// maximum calls one without it. Search for each by its exact name.
        /// </summary>
        public static string TRCMinimumTemperatureFailureString
        {
            get { return Marshal.PtrToStringAnsi(Module1.TRCMinimumTemperatureFailureString()); }
        }

        public static string TRCMaximumTemperatureFailureString
        {
            get { return Marshal.PtrToStringAnsi(Module1.TRCMaximumTemperatureFailure()); }
        }

        /// <summary>
        /// The TRC warning pair comes after the failure pair. Both of its Module1 functions end in
        /// String.
        /// </summary>
        public static string TRCMinimumTemperatureWarningString
        {
            get { return Marshal.PtrToStringAnsi(Module1.TRCMinimumTemperatureWarningString()); }
        }

        public static string TRCMaximumTemperatureWarningString
        {
            get { return Marshal.PtrToStringAnsi(Module1.TRCMaximumTemperatureWarningString()); }
        }

        /// <summary>
        /// The TRX temperature limits use Alarm where the TRC ones use Failure. There are four TRX
        /// temperature entries, as for TRC.
        /// </summary>
        public static string TRXMinimumTemperatureAlarmString
        {
            get { return Marshal.PtrToStringAnsi(Module1.TRXMinimumTemperatureAlarmString()); }
        }

        public static string TRXMaximumTemperatureAlarmString
        {
            get { return Marshal.PtrToStringAnsi(Module1.TRXMaximumTemperatureAlarmString()); }
        }

        public static string TRXMinimumTemperatureWarningString
        {
            get { return Marshal.PtrToStringAnsi(Module1.TRXMinimumTemperatureWarningString()); }
        }

        public static string TRXMaximumTemperatureWarningString
        {
            get { return Marshal.PtrToStringAnsi(Module1.TRXMaximumTemperatureWarningString()); }
        }

        /// <summary>
        /// Each supply input has a minimum and maximum warning pair. The digits in the name, such
        /// as 2Volt5 and 3Volt3, are part of the Module1 function names and must be matched
        /// exactly.
        /// </summary>
        public static string TRXMinimumInput1VoltWarningString
        {
            get { return Marshal.PtrToStringAnsi(Module1.TRXMinimumInput1VoltWarning()); }
        }

        public static string TRXMaximumInput1VoltWarningString
        {
            get { return Marshal.PtrToStringAnsi(Module1.TRXMaximumInput1VoltWarning()); }
        }

        public static string TRXMinimumInput2Volt5WarningString
        {
            get { return Marshal.PtrToStringAnsi(Module1.TRXMinimumInput2Volt5Warning()); }
        }

        public static string TRXMaximumInput2Volt5WarningString
        {
            get { return Marshal.PtrToStringAnsi(Module1.TRXMaximumInput2Volt5Warning()); }
        }

        public static string TRXMinimumInput3Volt3WarningString
        {
            get { return Marshal.PtrToStringAnsi(Module1.TRXMinimumInput3Volt3Warning()); }
        }

        public static string TRXMaximumInput3Volt3WarningString
        {
            get { return Marshal.PtrToStringAnsi(Module1.TRXMaximumInput3Volt3Warning()); }
        }

        public static string TRXMinimumInput6VoltWarningString
        {
            get { return Marshal.PtrToStringAnsi(Module1.TRXMinimumInput6VoltWarning()); }
        }

        public static string TRXMaximumInput6VoltWarningString
        {
            get { return Marshal.PtrToStringAnsi(Module1.TRXMaximumInput6VoltWarning()); }
        }

        /// <summary>
        /// The 5-volt pair comes after the 6-volt pair here. The order of the properties follows no
        /// numeric rule and carries no meaning.
        /// </summary>
        public static string TRXMinimumInput5VoltWarningString
        {
            get { return Marshal.PtrToStringAnsi(Module1.TRXMinimumInput5VoltWarning()); }
        }

        public static string TRXMaximumInput5VoltWarningString
        {
            get { return Marshal.PtrToStringAnsi(Module1.TRXMaximumInput5VoltWarning()); }
        }

        /// <summary>
        /// The 12-volt pair is read like the others. Each half calls its own Module1 function,
        /// without a String suffix.
        /// </summary>
        public static string TRXMinimumInput12VoltWarningString
        {
            get { return Marshal.PtrToStringAnsi(Module1.TRXMinimumInput12VoltWarning()); }
        }

        public static string TRXMaximumInput12VoltWarningString
        {
            get { return Marshal.PtrToStringAnsi(Module1.TRXMaximumInput12VoltWarning()); }
        }

        /// <summary>
        /// In the high-voltage pair, the minimum calls a Module1 function without String and the
        /// maximum calls one with it.
        /// </summary>
        public static string TRXMinimumHighVoltageWarningString
        {
            get { return Marshal.PtrToStringAnsi(Module1.TRXMinimumHighVoltageWarning()); }
        }

        public static string TRXMaximumHighVoltageWarningString
        {
            get { return Marshal.PtrToStringAnsi(Module1.TRXMaximumHighVoltageWarningString()); }
        }
    }
}
