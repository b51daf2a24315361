/*
 * Holds the receive settings of one ping by name for WCF, as listed in PingRxConfigurations. TvgA
 * and Gain have no initializers, so they stay null until set.
 */
using System;
using System.Runtime.Serialization;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// Receive settings of one ping.
    /// </summary>
    [DataContract(Namespace = "http://Lornevia.TopsideApiContracts.PingManagement")]
    public class PingRxConfiguration
    {
        [DataMember]
        public String PingName;
        [DataMember]
        public WcDoubleValue TvgA;
        [DataMember]
        public WcDoubleValue Gain;
    }
}
