namespace Lornevia.FormsAndControls.CommonWpfControls
{
    /// <summary>
    /// Curve drawing settings shared by the curve controls.
    /// </summary>
    public static class Curves
    {
        /// <summary>
        /// Direction in which the sample index runs across a curve control.
        /// </summary>
        public enum EnumCurvesOrientation
        {
            Downwards,
            Upwards,
            Leftwards,
            Rightwards,
            Scatter
        }
    }
}
