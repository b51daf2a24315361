namespace Lornevia.EchoSounderViews.WpfEchogram.Echogram
{
    /// <summary>
    /// The target histogram's scales.
    /// </summary>
    public static class Histogram
    {
        /// <summary>
        /// The histogram's horizontal scale: TS in decibels, fish length or fish weight.
        /// </summary>
        public enum HistogramModes
        {
            DecibelsMode = 0,
            LengthMode = 1,
            WeightMode = 2
        }
    }
}
