/*
 * Groups the tracker detector parameters into one WCF data contract. Each one is a WcDoubleValue
 * except the integer DetectorMode, and the same object is nested in both ObjectAlarmSettings and
 * TrackerSettings.
 */
using System.Runtime.Serialization;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// The detector settings of the tracker as sent over WCF: each value with its limits.
    /// </summary>
    [DataContract(Namespace = "http://Lornevia.TopsideApiContracts.CATA")]
    public class DetectorSettings
    {
        /// <summary>
        /// Each field starts as a new instance, so a constructed object has no null members.
        /// DataContractSerializer runs no field initializers, so a member missing from a received
        /// message stays null.
        /// </summary>
        [DataMember]
        public WcDoubleValue DetectorReference = new WcDoubleValue();
        [DataMember]
        public WcDoubleValue DetectorGuard = new WcDoubleValue();
        [DataMember]
        public WcDoubleValue DetectorCut = new WcDoubleValue();
        [DataMember]
        public WcDoubleValue BlobAreaMaximum = new WcDoubleValue();
        [DataMember]
        public WcDoubleValue BlobAreaMinimum = new WcDoubleValue();
        [DataMember]
        public WcDoubleValue DetectorRangeMinimum = new WcDoubleValue();
        [DataMember]
        public WcDoubleValue DetectorProbabilityOfFalseAlarm = new WcDoubleValue();
        /// <summary>
        /// The mode is the only integer value here.
        /// </summary>
        [DataMember]
        public WcIntValue DetectorMode = new WcIntValue();
    }
}
