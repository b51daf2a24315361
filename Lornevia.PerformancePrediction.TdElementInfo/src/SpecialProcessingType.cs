namespace Lornevia.PerformancePrediction.TdElementInfo
{
    /// <summary>
    /// Beam former processing (parameter SpecialProcessing): normal only, or normal with BITE
    /// element sampling.
    /// </summary>
    public enum SpecialProcessingType
    {
        Normal,
        NormalAndBITE
    }
}
