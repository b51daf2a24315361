using System;
using System.Runtime.Serialization;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// A telegram an available sensor delivers, with its values.
    /// </summary>
    [DataContract(Namespace = "http://Lornevia.TopsideApiContracts.OwnShip")]
    public class AvailableTelegram
    {
        /// <summary>
        /// Get and set the telegram type.
        /// </summary>
        [DataMember]
        public String TelegramType { get; set; }

        /// <summary>
        /// Get and set the subscription path.
        /// </summary>
        [DataMember]
        public String SubscriptionPath { get; set; }

        /// <summary>
        /// Get and set the value groups.
        /// </summary>
        [DataMember]
        public String Groups { get; set; }

        /// <summary>
        /// Get and set the values of the telegram.
        /// </summary>
        [DataMember]
        public AvailableTelegramValue[] Values { get; set; }
    }
}
