namespace Lornevia.PerformancePrediction.TdElementInfo
{
    /// <summary>
    /// How the beam former reduces the samples by the decimation factor: one sample kept, or the
    /// average (parameter BITEDecimationMethod).
    /// </summary>
    public enum DecimationMethodType
    {
        Single,
        Average
    }
}
