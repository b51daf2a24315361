using System;
using System.Runtime.Serialization;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// Base of the output type specific configurations.
    /// </summary>
    [DataContract(Namespace = "http://Lornevia.TopsideApiContracts.SounderOutputManagement")]
    [KnownType(typeof(EchogramOutputConfiguration))]
    [KnownType(typeof(EK500OutputConfiguration))]
    [KnownType(typeof(AuditOutputConfiguration))]
    [KnownType(typeof(DepthOutputConfiguration))]
    public class SpecificOutputConfigurationBase
    {
        /// <summary>
        /// Get and set the configuration type id.
        /// </summary>
        [DataMember]
        public Int32 ConfigurationTypeId { get; set; }
    }
}
