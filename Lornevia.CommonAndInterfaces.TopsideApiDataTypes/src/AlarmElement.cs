using System;
using System.Runtime.Serialization;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// Alarm element with id and name.
    /// </summary>
    [DataContract]
    public struct AlarmElement
    {
        /// <summary>
        /// Element Id
        /// </summary>
        [DataMember]
        public UInt32 Index;

        /// <summary>
        /// Element name.
        /// </summary>
        [DataMember]
        public String ElementName;

        /// <summary>
        /// Number in combination with alarm in TS will indicate number of bad ping in a row.
        /// </summary>
        [DataMember]
        public UInt64 ElementNumber;
    }
}
