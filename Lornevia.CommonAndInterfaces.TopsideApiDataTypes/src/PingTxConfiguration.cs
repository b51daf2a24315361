/*
 * Describes the transmit settings of one ping for WCF, as one entry of PingTxConfigurations, whose
 * SelectedPing holds a ping name. Pulse, frequency, beam, focus and comb parameters each come as a
 * WcStringValue, WcDoubleValue or WcIntValue. No field is initialized, so each one stays null
 * until the sender fills it.
 */
using System;
using System.Runtime.Serialization;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// Transmit settings of one ping, each value with its attributes (range, value list).
    /// </summary>
    [DataContract(Namespace = "http://Lornevia.TopsideApiContracts.PingManagement")]
    public class PingTxConfiguration
    {
        /// <summary>
        /// This name tells the entries of the PingTxConfiguration array apart.
        /// </summary>
        [DataMember]
        public String PingName;
        /// <summary>
        /// Name of the array that transmits the ping
        /// </summary>
        [DataMember]
        public String ParentArray;
        [DataMember]
        public WcStringValue PulseForm;
        [DataMember]
        public WcDoubleValue PulseDuration;
        [DataMember]
        public WcDoubleValue PulseBandwidth;
        [DataMember]
        public WcDoubleValue PulseSlope;
        [DataMember]
        public WcIntValue DecimationFactor;
        [DataMember]
        public WcDoubleValue Frequency;
        /// <summary>
        /// Each axis, X and Y, carries beam width twice: once as a description string and once as a
        /// value string.
        /// </summary>
        [DataMember]
        public WcStringValue BeamWidthDescriptionX;
        [DataMember]
        public WcStringValue BeamWidthDescriptionY;
        [DataMember]
        public WcStringValue BeamWidthX;
        [DataMember]
        public WcStringValue BeamWidthY;
        [DataMember]
        public WcStringValue BeamWeightX;
        [DataMember]
        public WcStringValue BeamWeightY;
        /// <summary>
        /// Focus and comb length are integer values, while comb bandwidth and beamwidth are
        /// doubles.
        /// </summary>
        [DataMember]
        public WcIntValue TxFocusX;
        [DataMember]
        public WcIntValue TxFocusY;
        [DataMember]
        public WcIntValue CombLength;
        [DataMember]
        public WcDoubleValue CombBandwidth;
        [DataMember]
        public WcDoubleValue CombBeamwidth;
        /// <summary>
        /// PingProfilingUsageConfiguration carries the same WcStringValue setting per ping.
        /// </summary>
        [DataMember]
        public WcStringValue BottomProfiling;
    }
}
