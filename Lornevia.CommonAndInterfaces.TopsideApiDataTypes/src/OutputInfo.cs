using System;
using System.Runtime.Serialization;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// The port an output is sent to
    /// </summary>
    [DataContract(Namespace = "http://Lornevia.TopsideApiContracts.SensorManagement")]
    public struct OutputInfo
    {
        /// <summary>
        /// Name of the output
        /// </summary>
        [DataMember]
        public String OutputName;

        /// <summary>
        /// Name of the port
        /// </summary>
        [DataMember]
        public String PortName;
    }
}
