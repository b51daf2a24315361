using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// Provides information about the sonar configuration
    /// </summary>
    [DataContract(Namespace = "http://Lornevia.TopsideApiContracts.Processing")]
    public struct ConfigurationData
    {
        /// <summary>
        /// Configuration hint message
        /// </summary>
        [DataMember]
        public String ConfigurationHint;

        /// <summary>
        /// Instantaneous bearing of the audio signal (left/right) of the system
        /// </summary>
        [DataMember]
        public Double AudioBearing;

        /// <summary>
        /// Beam index i a fna with mulitple rx beams that is used for audio signal, wbl
        /// </summary>
        [DataMember]
        public Int32 AudioBeamIndex;

        /// <summary>
        /// Number of fans in the system
        /// </summary>
        [DataMember]
        public Int32 NumberOfFans;

        /// <summary>
        /// List of fans
        /// </summary>
        [DataMember]
        public FanData[] Fans;
    }
}
