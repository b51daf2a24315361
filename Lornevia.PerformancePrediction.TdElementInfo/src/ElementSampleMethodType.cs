namespace Lornevia.PerformancePrediction.TdElementInfo
{
    /// <summary>
    /// Element samples sent as amplitudes ('ESA' datagrams) or complex values ('ESC' datagrams)
    /// (parameter BITEType).
    /// </summary>
    public enum ElementSampleMethodType
    {
        Amplitude,
        Complex
    }
}
