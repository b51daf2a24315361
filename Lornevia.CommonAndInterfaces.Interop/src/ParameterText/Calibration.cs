/*
 * Fourteen static properties return the text for calibration settings. Each getter turns the
 * pointer from a Module1 function into a managed string with Marshal.PtrToStringAnsi on every
 * read. Roll and pitch each get the same five entries: active, start, minimum, maximum and step
 * size. The two sets therefore line up one to one, and neither set depends on the other.
 */
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.Interop.ParameterText
{
    public class Calibration
    {
        public static string TSDeviationString
        {
            get { return Marshal.PtrToStringAnsi(Module1.TSDeviationString()); }
        }

        public static string ReferenceTargetSphereNameString
        {
            get { return Marshal.PtrToStringAnsi(Module1.ReferenceTargetSphereNameString()); }
        }

        /// <summary>
        /// Both Default properties only pass on the text Module1 gives. No default value is chosen
        /// or applied in this class.
        /// </summary>
        public static string ReferenceTargetSphereNameDefaultString
        {
            get { return Marshal.PtrToStringAnsi(Module1.ReferenceTargetSphereNameDefaultString()); }
        }

        public static string CalibrationNameDefaultString
        {
            get { return Marshal.PtrToStringAnsi(Module1.CalibrationNameDefaultString()); }
        }

        /// <summary>
        /// The roll group here and the pitch group below have their own Module1 functions. A new
        /// per-axis entry needs a property in each group and a Module1 function behind each.
        /// </summary>
        public static string RollActiveString
        {
            get { return Marshal.PtrToStringAnsi(Module1.RollActiveString()); }
        }

        public static string RollStartString
        {
            get { return Marshal.PtrToStringAnsi(Module1.RollStartString()); }
        }

        /// <summary>
        /// Minimum, maximum and start are separate reads. Nothing here relates their texts to each
        /// other or checks their order.
        /// </summary>
        public static string RollMinimumString
        {
            get { return Marshal.PtrToStringAnsi(Module1.RollMinimumString()); }
        }

        public static string RollMaximumString
        {
            get { return Marshal.PtrToStringAnsi(Module1.RollMaximumString()); }
        }

        public static string RollStepSizeString
        {
            get { return Marshal.PtrToStringAnsi(Module1.RollStepSizeString()); }
        }

        public static string PitchActiveString
        {
            get { return Marshal.PtrToStringAnsi(Module1.PitchActiveString()); }
        }

        public static string PitchStartString
        {
            get { return Marshal.PtrToStringAnsi(Module1.PitchStartString()); }
        }

        public static string PitchMinimumString
        {
            get { return Marshal.PtrToStringAnsi(Module1.PitchMinimumString()); }
        }

        public static string PitchMaximumString
        {
            get { return Marshal.PtrToStringAnsi(Module1.PitchMaximumString()); }
        }

        public static string PitchStepSizeString
        {
            get { return Marshal.PtrToStringAnsi(Module1.PitchStepSizeString()); }
        }
    }
}
