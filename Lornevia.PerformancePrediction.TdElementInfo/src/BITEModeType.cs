namespace Lornevia.PerformancePrediction.TdElementInfo
{
    /// <summary>
    /// What a view asks the beam former to sample: nothing, element amplitudes or element phases.
    /// </summary>
    public enum BITEModeType
    {
        None,
        ElementAmplitude,
        ElementPhase
    }
}
