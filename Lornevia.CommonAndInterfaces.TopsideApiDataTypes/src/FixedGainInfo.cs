/*
 * Pairs a fixed Gain value with the shared CommonInfo fields; ChannelProcessingChainInfo holds one
 * as its FixedGain member.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;


namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    [ComVisible(true)]
    [Guid("48E2C0BC-D7A0-4433-82EA-DC2A53FD4C90")]
    [DataContract]
    public struct FixedGainInfo
    {
        [DataMember]
        public CommonInfo Common;
        [DataMember]
        public Double Gain;
    }
}
