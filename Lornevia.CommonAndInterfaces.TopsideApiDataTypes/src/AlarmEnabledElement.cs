using System;
using System.Runtime.Serialization;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// Enabled element.
    /// </summary>
    [DataContract]
    public struct AlarmEnabledElement
    {
        /// <summary>
        /// Is alarm enabled.
        /// </summary>
        [DataMember]
        public Boolean IsEnabled;

        /// <summary>
        /// Alarm name.
        /// </summary>
        [DataMember]
        public String ElementName;
    }
}
