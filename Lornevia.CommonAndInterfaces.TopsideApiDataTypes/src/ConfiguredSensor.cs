using System;
using System.Runtime.Serialization;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// An installed sensor, with its port, offsets, rotations and telegrams.
    /// </summary>
    [DataContract(Namespace = "http://Lornevia.TopsideApiContracts.OwnShip")]
    public class ConfiguredSensor
    {
        /// <summary>
        /// Get and set the name of the sensor.
        /// </summary>
        [DataMember]
        public String CustomName { get; set; }

        /// <summary>
        /// Get and set the sensor type.
        /// </summary>
        [DataMember]
        public String SensorType { get; set; }

        /// <summary>
        /// Get and set the port.
        /// </summary>
        [DataMember]
        public String Port { get; set; }

        /// <summary>
        /// Get and set the talker id.
        /// </summary>
        [DataMember]
        public String TalkerID { get; set; }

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

        [DataMember]
        public Double XOffset { get; set; }
        [DataMember]
        public Double YOffset { get; set; }
        [DataMember]
        public Double ZOffset { get; set; }
        [DataMember]
        public Double XRotation { get; set; }
        [DataMember]
        public Double YRotation { get; set; }
        [DataMember]
        public Double ZRotation { get; set; }

        /// <summary>
        /// True if only one sensor of this type may be installed.
        /// </summary>
        [DataMember]
        public Boolean Unique { get; set; }

        /// <summary>
        /// True for a sensor that comes from a replay.
        /// </summary>
        [DataMember]
        public Boolean IsReplaySensor { get; set; }

        /// <summary>
        /// Get and set the available sensor this sensor is made from.
        /// </summary>
        [DataMember]
        public AvailableSensor SensorBase { get; set; }

        /// <summary>
        /// Get and set the configured telegrams.
        /// </summary>
        [DataMember]
        public ConfiguredTelegram[] ConfiguredTelegrams { get; set; }
    }
}
