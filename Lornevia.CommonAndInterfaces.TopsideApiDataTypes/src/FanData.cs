using System;
using System.Runtime.Serialization;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.PhysicalConfiguration;


namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// Fan information and descriptions of components for the fan
    /// </summary>
    [DataContract(Namespace = "http://Lornevia.TopsideApiContracts.Processing")]
    public struct FanData
    {
        /// <summary>
        /// Unique name of the fan
        /// </summary>
        [DataMember]
        public String FanName;

        /// <summary>
        /// Name of the tx antenna used for the fan
        /// </summary>
        [DataMember]
        public String TxAntenna;

        /// <summary>
        /// Name of the rx antenna used for the fan
        /// </summary>
        [DataMember]
        public String RxAntenna;

        /// <summary>
        /// Maximum sampling raenge for the fan
        /// </summary>
        [DataMember]
        public float Range;

        /// <summary>
        /// TVG constant re. Absorption
        /// </summary>
        [DataMember]
        public float TvgA;

        /// <summary>
        /// Fixed amplitude gain setting
        /// </summary>
        [DataMember]
        public float AmpGain;

        /// <summary>
        /// Time interval between i and/q samples in seconds (reciprocal sample frequency)
        /// </summary>
        [DataMember]
        public Double SampleInterval;

        /// <summary>
        /// Transmit steering vector
        /// </summary>
        [DataMember]
        public DirectionHcs TxSteeringVector;

        /// <summary>
        /// Transmit beam width
        /// </summary>
        [DataMember]
        public DirectionAngles TxBeamWidth;

        /// <summary>
        /// Number of beams in the fan
        /// </summary>
        [DataMember]
        public Int32 NumberOfBeams;

        /// <summary>
        /// Infomration about the contained beams
        /// </summary>
        [DataMember]
        public RxBeamConfig[] Beams;
    }
}
