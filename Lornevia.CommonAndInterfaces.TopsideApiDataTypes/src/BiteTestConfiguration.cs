using System.Runtime.Serialization;


namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// Configuration for BITE on transceiver.
    /// Covert C-type unions (named variables with an offset)
    /// </summary>
    [DataContract(Namespace = "http://Lornevia.TopsideApiContracts.BITE")]
    public struct BiteTestConfiguration
    {
        /// <summary>
        /// The first sample to extract for each element
        /// </summary>
        [DataMember]
        public int FirstElementSample;

        /// <summary>
        /// The last sample to extract for each element
        /// </summary>
        [DataMember]
        public int LastElementSample;

        /// <summary>
        /// Description for variable DecimationMethod.
        /// </summary>
        [DataMember]
        public int DecimationMethod;

        /// <summary>
        /// Description for variable DecimationFactor.
        /// </summary>
        [DataMember]
        public int DecimationFactor;

        /// <summary>
        /// Selecting the SpecifiedReturnData type for the bite output
        /// </summary>
        [DataMember]
        public BiteProcessingType SpecialProcessing;

        /// <summary>
        /// COM port number for bite data
        /// </summary>
        [DataMember]
        public int BitePort;

        /// <summary>
        /// IP adress of network port to send data to
        /// </summary>
        [DataMember]
        public string LocalIpAddress;

        /// <summary>
        ///  Transmitter cutoff range
        /// </summary>
        [DataMember]
        public double TransmitRange;
    }
}
