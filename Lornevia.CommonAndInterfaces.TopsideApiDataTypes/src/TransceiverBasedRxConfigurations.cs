using System;
using System.Runtime.Serialization;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// The receive settings of every transceiver (transceiver based receive configuration).
    /// </summary>
    [DataContract(Namespace = "http://Lornevia.TopsideApiContracts.PingManagement")]
    public class TransceiverBasedRxConfigurations
    {
        /// <summary>
        /// One entry per transceiver
        /// </summary>
        [DataMember]
        public TransceiverBasedRxConfiguration[] TransceiverBasedRxConfiguration;

        /// <summary>
        /// True if the receive parameters may be edited in the dialog
        /// </summary>
        [DataMember]
        public Boolean EnableParametersInDialog;
    }
}
