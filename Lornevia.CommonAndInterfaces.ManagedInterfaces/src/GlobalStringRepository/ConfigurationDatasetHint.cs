/*
 * Holds fixed text keys for configuration dataset hints as public static string fields, one per
 * hint kind, so callers read and compare the field instead of spelling out the text.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces.GlobalStringRepository
{
    public class ConfigurationDatasetHint
    {
        /// <summary>
        /// These fields are static but neither readonly nor const, so an assignment anywhere
        /// changes the value every later reader sees; each use reads the field at run time.
        /// </summary>
        public static string AnyString = "Any";
        public static string AudioBearingString = "AudioBearing";
        public static string AudioTiltString = "AudioTilt";
        /// <summary>
        /// The field named BearingString holds "TxBearing", so comparing against the plain word
        /// "Bearing" does not match it.
        /// </summary>
        public static string BearingString = "TxBearing";
        public static string GainString = "Gain";
        public static string GainControlString = "GainControl";
        public static string NoiseFilterString = "NoiseFilter";
        public static string NoPingsString = "NoPings";
        public static string ProfilingString = "Profiling";
        public static string PulseParameterString = "PulseParameter";
        public static string RangeString = "Range";
        public static string RxSteeringString = "RxSteering";
        public static string TrackerParametersString = "TrackerParameters";
        public static string ObjectAlarmParametersString = "ObjectAlarmParameters";
        public static string TiltString = "Tilt";
        public static string TvgString = "TVG";
        public static string SelectedPingString = "SelectedPing";
        public static string TxGeometryString = "TxGeometry";
    }
}
