namespace Lornevia.CommonAndInterfaces.Utility
{
    /// <summary>
    /// Screen brightness in percent (0 to 100) as the opacity of the dark curtain laid over the screen.
    /// </summary>
    public static class ScreenBrightness
    {
        /// <summary>
        /// Name of the brightness parameter.
        /// </summary>
        public const string ParameterName = "WindowManager/ScreenBrightness";

        /// <summary>
        /// Full brightness (100) gives a transparent curtain (0), brightness 0 an opaque one (1).
        /// </summary>
        public static double ConvertBrightnessToCurtainOpacity(double brightness)
        {
            return 1.0 - brightness / 100.0;
        }
    }
}
