using System;
using System.Runtime.Serialization;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// A telegram of a configured sensor.
    /// </summary>
    [DataContract(Namespace = "http://Lornevia.TopsideApiContracts.OwnShip")]
    public class ConfiguredTelegram
    {
        /// <summary>
        /// Get and set the name of the telegram.
        /// </summary>
        [DataMember]
        public String CustomName { get; set; }

        /// <summary>
        /// Get and set the telegram type.
        /// </summary>
        [DataMember]
        public String TelegramType { get; set; }

        /// <summary>
        /// Get and set the sensor type.
        /// </summary>
        [DataMember]
        public String SensorType { get; set; }

        /// <summary>
        /// Get and set the subscription path.
        /// </summary>
        [DataMember]
        public String SubscriptionPath { get; set; }

        /// <summary>
        /// 1 if the telegram is enabled, else 0.
        /// </summary>
        [DataMember]
        public Int32 Enabled { get; set; }

        /// <summary>
        /// Get and set the available telegram this telegram is made from.
        /// </summary>
        [DataMember]
        public AvailableTelegram TelegramBase { get; set; }

        /// <summary>
        /// Get and set the configured values.
        /// </summary>
        [DataMember]
        public ConfiguredTelegramValue[] ConfiguredValues { get; set; }
    }
}
