using System;
using System.Runtime.Serialization;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// Transmit delay of one ping; frequency and bandwidth in Hz, delay and duration in seconds.
    /// </summary>
    [DataContract(Namespace = "http://Lornevia.TopsideApiContracts.PingManagement")]
    public struct PingTxDelay
    {
        [DataMember]
        public String PingName;
        [DataMember]
        public Double Frequency;
        [DataMember]
        public Double TxDelay;
        [DataMember]
        public Double PulseDuration;
        [DataMember]
        public Double PulseBandwidth;
    }
}
