using System;
using System.Runtime.Serialization;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes.PhysicalConfiguration
{
    /// <summary>
    /// Basic Dimension class containing Length and Width.
    /// 
    /// The unit is meter.
    /// </summary>
    [DataContract]
    public class Dimension
    {
        /// <summary>
        /// The length.
        /// </summary>
        [DataMember]
        public Double Length;

        /// <summary>
        /// The width.
        /// </summary>
        [DataMember]
        public Double Width;

        /// <summary>
        /// Checkes if two Dimension objects are equal.
        /// </summary>
        /// <param name="other">The other dimension to check.</param>
        /// <returns>True if other is equal to this dimension.</returns>
        public Boolean Equals(Dimension other)
        {
            // Both values must match exactly with no tolerance, so a width of 0.1 and one computed
            // as 0.3 - 0.2 differ. A null other gives false.
            return other != null && other.Length == Length && other.Width == Width;
        }
    }
}
