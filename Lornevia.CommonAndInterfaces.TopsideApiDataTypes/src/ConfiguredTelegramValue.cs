using System;
using System.Runtime.Serialization;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// A value of a configured telegram and its priority.
    /// </summary>
    [DataContract(Namespace = "http://Lornevia.TopsideApiContracts.OwnShip")]
    public class ConfiguredTelegramValue
    {
        /// <summary>
        /// Get and set the value name.
        /// </summary>
        [DataMember]
        public String Name { get; set; }

        /// <summary>
        /// Get and set the priority.
        /// </summary>
        [DataMember]
        public Int32 Priority { get; set; }

        /// <summary>
        /// Get and set the available value this value is made from.
        /// </summary>
        [DataMember]
        public AvailableTelegramValue ValueBase { get; set; }
    }
}
