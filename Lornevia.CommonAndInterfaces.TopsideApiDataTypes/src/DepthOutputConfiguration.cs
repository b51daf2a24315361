using System.Runtime.Serialization;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// Class keeping information about a depth output.
    /// </summary>
    [DataContract(Namespace = "http://Lornevia.TopsideApiContracts.SounderOutputManagement")]
    public class DepthOutputConfiguration : SpecificOutputConfigurationBase
    {
        /// <summary>
        /// Get and set the talker ID put in front of the NMEA sentence name.
        /// </summary>
        [DataMember]
        public string TalkerID { get; set; }
    }
}
