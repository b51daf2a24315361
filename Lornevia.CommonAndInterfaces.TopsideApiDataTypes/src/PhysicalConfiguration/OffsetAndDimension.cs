/*
 * Holds an Offset and a Dimension by reference; both start null, so check them before calling
 * their Equals methods.
 */
using System.Runtime.Serialization;



namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes.PhysicalConfiguration
{
    [DataContract]
    public class OffsetAndDimension
    {
       
        /// <summary>
        /// The offset.
        /// </summary>
        [DataMember]
        public Offset Offset;

        /// <summary>
        /// The dimension
        /// </summary>
        [DataMember]
        public Dimension Dimension;

    }
}
