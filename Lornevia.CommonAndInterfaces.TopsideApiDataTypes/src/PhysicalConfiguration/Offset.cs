using System;
using System.Runtime.Serialization;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes.PhysicalConfiguration
{
    /// <summary>
    /// A simple x,y,z offset data type.
    /// </summary>
    [DataContract]
    public class Offset
    {
        /// <summary>
        /// X Offset in meter.
        /// </summary>
        [DataMember]
        public Double X;

        /// <summary>
        /// Y Offset in meter.
        /// </summary>
        [DataMember]
        public Double Y;

        /// <summary>
        /// Z Offset in meter.
        /// </summary>
        [DataMember]
        public Double Z;

        /// <summary>
        /// Checks if two Offset objects are equal.
        /// </summary>
        /// <param name="other">The other Offset to check.</param>
        /// <returns>True if other equals this Offset, otherwise false.</returns>
        public Boolean Equals(Offset other)
        {
            // Components are compared exactly, with no tolerance, and a null other gives false.
            // This is an overload, so object.Equals and == still compare references.
            return other != null && other.X == X && other.Y == Y && other.Z == Z;
        }
    }
}
