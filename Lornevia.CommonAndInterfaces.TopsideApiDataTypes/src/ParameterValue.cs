using System.Runtime.Serialization;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// A parameter value by name; the field of its data type is set when it is valid.
    /// </summary>
    [DataContract(Namespace = "http://Lornevia.TopsideApiContracts.Processing")]
    public class ParameterValue
    {
        [DataMember]
        public string Name;
        [DataMember]
        public bool Valid;
        [DataMember]
        public float FloatValue;
        [DataMember]
        public double DoubleValue;
        [DataMember]
        public string StringValue;
        [DataMember]
        public bool BoolValue;
        [DataMember]
        public string TimeValue;
    }
}
