using System;
using System.Runtime.Serialization;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.PhysicalConfiguration;
namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// Information about the beam
    /// </summary>
    [DataContract(Namespace = "http://Lornevia.TopsideApiContracts.Processing")]
    public struct BeamData
    {
        /// <summary>
        /// Unique name of the beam
        /// </summary>
        [DataMember]
        public String BeamName;

        /// <summary>
        /// Transmisson steering vector
        /// </summary>
        [DataMember]
        public DirectionHcs SteeringVector;

        /// <summary>
        /// Transmit beam width
        /// </summary>
        [DataMember]
        public DirectionAngles BeamWidth;

        /// <summary>
        /// Receive steering angles
        /// </summary>
        [DataMember]
        public DirectionAngles Steering;
    }
}
