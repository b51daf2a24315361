namespace Lornevia.PerformancePrediction.TdElementInfo
{
    /// <summary>
    /// Palette of the drawn levels: grey, 64 colours or 256 colours.
    /// </summary>
    public enum ScaleColorType
    {
        Grey,
        Color64,
        Color256
    }
}
