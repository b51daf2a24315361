using System;
using System.Runtime.Serialization;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes.PhysicalConfiguration
{
    /// <summary>
    /// The radian rotation around the x,y,z axis.
    /// </summary>
    [DataContract]
    public class Rotation
    {
        /// <summary>
        /// Radian rotation around x axis.
        /// </summary>
        [DataMember]
        public Double AroundX;

        /// <summary>
        /// Radian rotation around y axis.
        /// </summary>
        [DataMember]
        public Double AroundY;

        /// <summary>
        /// Radian rotation around z axis.
        /// </summary>
        [DataMember]
        public Double AroundZ;

        /// <summary>
        /// Checks if other rotation if equal to this.
        /// </summary>
        /// <param name="other">The rotation to compare with.</param>
        /// <returns>True if other rotation is equal to this.</returns>
        public Boolean Equals(Rotation other)
        {
            // Radians are compared with exact equality, so a rotation of 2π around one axis is not
            // equal to zero rotation although both give the same orientation. A null other gives
            // false.
            return other != null && other.AroundX == AroundX && other.AroundY == AroundY && other.AroundZ == AroundZ;
        }
    }
}
