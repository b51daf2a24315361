using System;
using System.Linq;
using System.Runtime.Serialization;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// Directions in angles
    /// </summary>
    [DataContract(Namespace = "http://Lornevia.TopsideApiContracts.Processing")]
    public struct DirectionAngles
    {
        /// <summary>
        /// Sector steering angle theta from electrical boresight
        /// </summary>
        [DataMember]
        public Double AngleX;

        /// <summary>
        /// Sector steering angle phi from electrical boresight
        /// </summary>
        [DataMember]
        public Double AngleY;
    }
}
