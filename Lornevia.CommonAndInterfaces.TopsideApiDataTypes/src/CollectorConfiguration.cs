using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// Class keeping the configuration of one data collector and its outputs.
    /// </summary>
    [DataContract(Namespace = "http://Lornevia.TopsideApiContracts.SounderOutputManagement")]
    public class CollectorConfiguration
    {
        /// <summary>
        /// Get and set the name of the data type the collector collects.
        /// </summary>
        [DataMember]
        public String DataTypeName { get; set; }

        /// <summary>
        /// Get and set the configured outputs.
        /// </summary>
        [DataMember]
        public BaseOutputConfiguration[] ConfiguredOutputConfigurations { get; set; }

        /// <summary>
        /// Get and set the output types the collector offers.
        /// </summary>
        [DataMember]
        public List<String> AvailableOutputTypes { get; set; }

        /// <summary>
        /// Get and set the path of file outputs.
        /// </summary>
        [DataMember]
        public String FilePath { get; set; }

        /// <summary>
        /// Get and set the maximum file size in MB.
        /// </summary>
        [DataMember]
        public Int32 FileSizeMb { get; set; }
    }
}
