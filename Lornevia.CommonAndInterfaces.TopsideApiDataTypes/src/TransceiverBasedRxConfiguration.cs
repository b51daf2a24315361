/*
 * Holds one transceiver's receive settings for ping management: its name, the beam width
 * descriptions, three TVG terms, tilt and bearing. All of these travel by data contract
 * serialization, together with a flag the client sets on the entries it has changed.
 */
using System;
using System.Runtime.Serialization;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// Receive settings of one transceiver.
    /// </summary>
    [DataContract(Namespace = "http://Lornevia.TopsideApiContracts.PingManagement")]
    public class TransceiverBasedRxConfiguration
    {
        /// <summary>
        /// Identifies the entry: TransceiverBasedRxConfigurations keeps one of these per
        /// transceiver.
        /// </summary>
        [DataMember]
        public String TransceiverName;
        [DataMember]
        public WcStringValue BeamWidthDescriptionX;
        [DataMember]
        public WcStringValue BeamWidthDescriptionY;
        [DataMember]
        public WcDoubleValue TvgA;
        [DataMember]
        public WcDoubleValue TvgB;
        [DataMember]
        public WcDoubleValue TvgC;
        [DataMember]
        public WcDoubleValue TiltHcs;
        [DataMember]
        public WcDoubleValue BearingHcs;
        /// <summary>
        /// Set by the client on the entries it has changed
        /// </summary>
        [DataMember]
        public Boolean ConfigurationModified;
    }
}
