using System;
using System.Globalization;
using System.Windows;

namespace Lornevia.CommonAndInterfaces.Utility
{
    /// <summary>
    /// Sizes given as fractions of the screen, in WPF units. A forced width or height (from the
    /// configuration; negative for none) replaces the primary screen's.
    /// </summary>
    public static class WpfScreenMeasure
    {
        public static double ScreenWidthForced { get; set; } = -1;
        public static double ScreenHeightForced { get; set; } = -1;

        private static double ScreenWidth
        {
            get { return ScreenWidthForced > 0 ? ScreenWidthForced : SystemParameters.PrimaryScreenWidth; }
        }

        private static double ScreenHeight
        {
            get { return ScreenHeightForced > 0 ? ScreenHeightForced : SystemParameters.PrimaryScreenHeight; }
        }

        public static double Width(double fraction)
        {
            return ScreenWidth * fraction;
        }

        public static double Height(double fraction)
        {
            return ScreenHeight * fraction;
        }

        /// <summary>
        /// A fraction of the screen height, the measure of bars, buttons and title lines.
        /// </summary>
        public static double Dimension(double fraction)
        {
            return Height(fraction);
        }

        /// <summary>
        /// As Dimension, with the fraction written as text in invariant culture, e.g. "0.027".
        /// </summary>
        public static double Dimension(string fraction)
        {
            return Dimension(Convert.ToDouble(fraction, CultureInfo.InvariantCulture));
        }
    }
}
