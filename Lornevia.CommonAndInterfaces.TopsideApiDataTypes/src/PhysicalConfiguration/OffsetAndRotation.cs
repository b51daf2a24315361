using System.Runtime.Serialization;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes.PhysicalConfiguration
{
    /// <summary>
    /// Holds an offset and rotation.
    /// </summary>
    [DataContract]
    public class OffsetAndRotation
    {
        /// <summary>
        /// The offset.
        /// </summary>
        [DataMember]
        public Offset Offset;

        /// <summary>
        /// The rotation.
        /// </summary>
        [DataMember]
        public Rotation Rotation;
    }
}
