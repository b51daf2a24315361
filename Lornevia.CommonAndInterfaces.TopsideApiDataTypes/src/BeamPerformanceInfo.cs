using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// Performance information from each beam.
    /// </summary>
    [ComVisible(true)]
    [Guid("F2B8FD70-BF19-4B94-B6F9-0ED53ACD4607")]
    [DataContract(Namespace = "http://Lornevia.TopsideApiContracts.Processing")]
    public struct BeamPerformanceInfo
    {
        /// <summary>
        /// Measured "directivity index" of transmission beam
        /// </summary>
        [DataMember]
        public float DirectivityIndex;
        
        /// <summary>
        /// Measured calibrated gain per beam
        /// </summary>
        [DataMember]
        public float Gain;
        
        /// <summary>
        /// Offset relative to Gain. 
        /// </summary>
        [DataMember]
        public float GainAdjust;      
        
        /// <summary>
        /// Measured Sa correction per beam
        /// </summary>
        [DataMember]
        public float SaCorrection;
        
         /// <summary>
        /// Offset relative to Beamperformance.SaCorrection.
        /// </summary>
        [DataMember]
        public float SaCorrectionAdjust;
        
         /// <summary>
        /// Measured equivalent beam angle per beam
        /// </summary>
        [DataMember]
        public float EquivalentBeamAngle;
        
         /// <summary>
        /// Measured water absorption coefficient
        /// </summary>
        [DataMember]
        public float AbsorptionCoefficient;
        
         /// <summary>
        /// Measured angle sensitivity - Alongship 
        /// </summary>
        [DataMember]
        public float AngleSensitivityAlongship;
        
         /// <summary>
        /// Measured angle sensitivity - Athwartship 
        /// </summary>
        [DataMember]
        public float AngleSensitivityAthwartship;
    }
}
