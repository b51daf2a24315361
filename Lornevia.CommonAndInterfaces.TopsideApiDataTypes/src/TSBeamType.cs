namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// Type of a receive beam, as RxBeamConfig.BeamType carries it
    /// </summary>
    public enum TSBeamType
    {
        /// <summary>
        /// Split beam
        /// </summary>
        SplitBeam = 1
    }
}
