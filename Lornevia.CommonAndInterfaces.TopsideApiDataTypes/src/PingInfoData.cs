/*
 * Carries the transmit and receive parameters of one ping as a WCF data contract. The transmit hot
 * spot, power and angles come first, then echo and transducer details, then receive hot spot,
 * gain, frequency and acceptance angles. Because it is a struct, it is copied on assignment, and
 * an unset instance reads zero or false in every field.
 */
using System;
using System.Runtime.Serialization;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// Transmit and receive information of one ping; angles in radians.
    /// </summary>
    [DataContract(Namespace = "http://Lornevia.TopsideApiContracts.Processing")]
    public struct PingInfoData
    {
        [DataMember]
        public Double SoundSpeed;
        [DataMember]
        public Double Voltage;
        [DataMember]
        public Double TransmitHotSpotHorizontalAngle;
        [DataMember]
        public Double TransmitHotSpotVerticalAngle;
        [DataMember]
        public Double TransmitPower;
        /// <summary>
        /// ElementCount and NumberOfSamples are the only integer counts in the struct.
        /// </summary>
        [DataMember]
        public Int32 ElementCount;
        [DataMember]
        public Int32 NumberOfSamples;
        [DataMember]
        public Double PulseLength;
        [DataMember]
        public Double TransmitAngleX;
        [DataMember]
        public Double TransmitAngleY;
        /// <summary>
        /// Time between ping start and ping end
        /// </summary>
        [DataMember]
        public Double EchoLength;
        [DataMember]
        public Double TransducerDepth;
        [DataMember]
        public Double PsdRipple;
        [DataMember]
        public Boolean Ramped;
        [DataMember]
        public Boolean Blanked;
        [DataMember]
        public Double ReceiveHotSpotHorizontalAngle;
        [DataMember]
        public Double ReceiveHotSpotVerticalAngle;
        [DataMember]
        public Double TimeVariedGain;
        /// <summary>
        /// This is the only single-precision member, and it widens to double in arithmetic with the
        /// other fields.
        /// </summary>
        [DataMember]
        public float SampleInterval;
        [DataMember]
        public Double Frequency;
        [DataMember]
        public Double AcceptanceAngleX;
        [DataMember]
        public Double AcceptanceAngleY;
    }
}
