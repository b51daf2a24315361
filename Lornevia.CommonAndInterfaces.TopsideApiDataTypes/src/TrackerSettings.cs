/*
 * Bundles the detector settings with the track initiation, state transition and speed limit values
 * of the tracker into one WCF contract. Every field starts as a new instance.
 */
using System.Runtime.Serialization;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// The tracker settings as sent over WCF: each value with its limits.
    /// </summary>
    [DataContract(Namespace = "http://Lornevia.TopsideApiContracts.CATA")]
    public class TrackerSettings
    {
        [DataMember]
        public DetectorSettings DetectorSettings = new DetectorSettings();
        [DataMember]
        public WcIntValue AutoTrackInit = new WcIntValue();
        /// <summary>
        /// The two state transition values are integers, while the speed bounds below are doubles.
        /// </summary>
        [DataMember]
        public WcIntValue TrackerStateCandidateToTracked = new WcIntValue();
        [DataMember]
        public WcIntValue TrackerStateMissingToLost = new WcIntValue();
        [DataMember]
        public WcDoubleValue TrackerMaxSpeed = new WcDoubleValue();
        [DataMember]
        public WcDoubleValue TrackerMinSpeed = new WcDoubleValue();
    }
}
