using System.Runtime.Serialization;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// The receive settings of every ping.
    /// </summary>
    [DataContract(Namespace = "http://Lornevia.TopsideApiContracts.PingManagement")]
    public class PingRxConfigurations
    {
        /// <summary>
        /// One entry per ping
        /// </summary>
        [DataMember]
        public PingRxConfiguration[] PingRxConfiguration;
    }
}
