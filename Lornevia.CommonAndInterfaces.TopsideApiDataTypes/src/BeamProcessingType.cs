using System;
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// COM enum for beam processing type
    /// </summary>
    [ComVisible(true)]
    [Guid("815C9CCB-2CA9-45A5-9E6F-62BEEDB0EBA3")]
    public enum BeamProcessingType
    {
        /// <summary>
        /// Sonar
        /// </summary>
        Sonar = (1 << 0),
        /// <summary>
        /// EchoSounder
        /// </summary>
        EchoSounder = (1 << 1),
        /// <summary>
        /// Both
        /// </summary>
        Both = (Sonar | EchoSounder)
    }
}
