using System;
using System.Runtime.Serialization;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// A value an available telegram carries.
    /// </summary>
    [DataContract(Namespace = "http://Lornevia.TopsideApiContracts.OwnShip")]
    public class AvailableTelegramValue
    {
        /// <summary>
        /// Get and set the value name.
        /// </summary>
        [DataMember]
        public String Name { get; set; }

        /// <summary>
        /// Get and set the value type.
        /// </summary>
        [DataMember]
        public String ValueType { get; set; }

        /// <summary>
        /// Get and set the conversion of the value.
        /// </summary>
        [DataMember]
        public String Convertion { get; set; }

        /// <summary>
        /// 1 if a history of the value is kept, else 0.
        /// </summary>
        [DataMember]
        public Int32 UseHistory { get; set; }

        /// <summary>
        /// Get and set the number of history values.
        /// </summary>
        [DataMember]
        public Int32 NoOfHistoryValues { get; set; }
    }
}
