using System;
using System.Runtime.Serialization;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// A sensor type that can be installed, with the telegrams it delivers.
    /// </summary>
    [DataContract(Namespace = "http://Lornevia.TopsideApiContracts.OwnShip")]
    public class AvailableSensor
    {
        /// <summary>
        /// Get and set the sensor type.
        /// </summary>
        [DataMember]
        public String SensorType { get; set; }

        /// <summary>
        /// Get and set the protocol.
        /// </summary>
        [DataMember]
        public String Protocol { get; set; }

        /// <summary>
        /// Get and set the timeout in seconds.
        /// </summary>
        [DataMember]
        public Int32 Timeout { get; set; }

        /// <summary>
        /// 1 if the sensor has an offset, else 0.
        /// </summary>
        [DataMember]
        public Int32 HasOffset { get; set; }

        /// <summary>
        /// 1 if the sensor has a rotation, else 0.
        /// </summary>
        [DataMember]
        public Int32 HasRotation { get; set; }

        /// <summary>
        /// Get and set the telegrams the sensor delivers.
        /// </summary>
        [DataMember]
        public AvailableTelegram[] Telegrams { get; set; }
    }
}
