/*
 * Exposes the sounder-operation texts from CommonTexts.SounderOperation as static string
 * properties. Each getter null-checks its own source field and returns either null or a freshly
 * built managed string. Nothing is cached or shared between the getters.
 */
namespace Lornevia.CommonAndInterfaces.Interop.ParameterText
{
    public class SounderOperation
    {
        /// <summary>
        /// This Namespace reads the SounderOperation group and is unrelated to
        /// ParamAttributes.Namespace.
        /// </summary>
        public static unsafe string Namespace
        {
            get { return CommonTexts.SounderOperation.Namespace == null ? null : new string(CommonTexts.SounderOperation.Namespace); }
        }

        public static unsafe string PlayStateString
        {
            get { return CommonTexts.SounderOperation.PlayStateString == null ? null : new string(CommonTexts.SounderOperation.PlayStateString);
            }
        }

        /// <summary>
        /// ReplayFileString and ReplayString are separate fields; one is not derived from the
        /// other.
        /// </summary>
        public static unsafe string ReplayFileString
        {
            get { return CommonTexts.SounderOperation.ReplayFileString == null ? null : new string(CommonTexts.SounderOperation.ReplayFileString);
            }
        }

        /// <summary>
        /// NormalString, ReplayString and SimulationString are separate texts, and nothing here
        /// restricts which one a caller uses.
        /// </summary>
        public static unsafe string NormalString
        {
            get { return CommonTexts.SounderOperation.NormalString == null ? null : new string(CommonTexts.SounderOperation.NormalString); }
        }

        public static unsafe string ReplayString
        {
            get { return CommonTexts.SounderOperation.ReplayString == null ? null : new string(CommonTexts.SounderOperation.ReplayString); }
        }

        public static unsafe string SimulationString
        {
            get { return CommonTexts.SounderOperation.SimulationString == null ? null : new string(CommonTexts.SounderOperation.SimulationString); }
        }

        /// <summary>
        /// InactiveString, StoppedString and RunningString are likewise independent; reading them
        /// does not query or change any state.
        /// </summary>
        public static unsafe string InactiveString
        {
            get { return CommonTexts.SounderOperation.InactiveString == null ? null : new string(CommonTexts.SounderOperation.InactiveString); }
        }

        public static unsafe string StoppedString
        {
            get { return CommonTexts.SounderOperation.StoppedString == null ? null : new string(CommonTexts.SounderOperation.StoppedString); }
        }

        public static unsafe string RunningString
        {
            get { return CommonTexts.SounderOperation.RunningString == null ? null : new string(CommonTexts.SounderOperation.RunningString); }
        }

        public static unsafe string FixedString
        {
            get { return CommonTexts.SounderOperation.FixedString == null ? null : new string(CommonTexts.SounderOperation.FixedString); }
        }
    }
}
