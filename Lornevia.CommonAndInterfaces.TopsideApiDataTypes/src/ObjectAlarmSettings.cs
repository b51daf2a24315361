using System.Runtime.Serialization;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// The object alarm settings as sent over WCF: the detector settings and the detection
    /// threshold with its limits.
    /// </summary>
    [DataContract(Namespace = "http://Lornevia.TopsideApiContracts.CATA")]
    public class ObjectAlarmSettings
    {
        [DataMember]
        public DetectorSettings DetectorSettings = new DetectorSettings();
        [DataMember]
        public WcDoubleValue DetectionThreshold = new WcDoubleValue();
    }
}
