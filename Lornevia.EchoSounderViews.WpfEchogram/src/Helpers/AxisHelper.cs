using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace Lornevia.EchoSounderViews.WpfEchogram.Helpers
{
    /// <summary>
    /// Computes and draws the range-axis marks of an echogram image. The range runs down the
    /// image height, or along its width when the axis is inclined.
    /// </summary>
    public static class AxisHelper
    {
        /// <summary>
        /// Pixels per internal range unit along the range direction.
        /// </summary>
        public static double MakeFactorInternalToPix(int pixelHeight, int pixelWidth, double span, bool isInclined)
        {
            if (span <= 0)
                return 0;
            return (isInclined ? pixelWidth : pixelHeight) / span;
        }

        /// <summary>
        /// Fills the marks with round values between the two range limits: about nOfMarks of
        /// them, fewer when they would lie closer than minSpacing pixels, more when they would lie
        /// further apart than maxSpacing.
        /// </summary>
        public static void RecalculateMarks(AxisMarks axisMarks, double factor, bool isInclined, int nOfMarks, double rangeUpper,
                                            double rangeLower, int minSpacing, int maxSpacing, int txtHeight, Brush txtBrush)
        {
            axisMarks.Marks.Clear();
            if (axisMarks.EngineeringUnit == null || factor <= 0)
                return;
            double spanPixels = Math.Abs(rangeLower - rangeUpper) * factor;
            double split = Math.Max(1, nOfMarks);
            if (minSpacing > 0 && spanPixels / split < minSpacing)
                split = Math.Max(1, Math.Floor(spanPixels / minSpacing));
            if (maxSpacing > 0 && spanPixels / split > maxSpacing)
                split = Math.Ceiling(spanPixels / maxSpacing);
            double[] values;
            axisMarks.EngineeringUnit.NiceValues(rangeUpper, rangeLower, (short)split, out values);
            double start = Math.Min(rangeUpper, rangeLower);
            foreach (double value in values)
            {
                axisMarks.Marks.Add(new AxisMark
                {
                    Value = value,
                    Position = (value - start) * factor,
                    Visibility = Visibility.Visible,
                    Label = new FormattedText(axisMarks.Text(value), CultureInfo.InvariantCulture, FlowDirection.LeftToRight,
                                              new Typeface("Segoe UI"), txtHeight, txtBrush)
                });
            }
        }

        /// <summary>
        /// Hides a mark that lies within the blanking widths at the start or the end of the axis.
        /// </summary>
        public static void DecideAxisMarkVisibility(int pixelHeight, int pixelWidth, AxisMark mark, bool isInclined, int firstBlankingWidth, int secondBlankingWidth)
        {
            double axisLength = isInclined ? pixelWidth : pixelHeight;
            mark.Visibility = mark.Position < firstBlankingWidth || mark.Position > axisLength - secondBlankingWidth
                                 ? Visibility.Hidden
                                 : Visibility.Visible;
        }

        /// <summary>
        /// Draws the mark's label at the tick edge (and at the label edge when one is given) and
        /// returns where the mark's line starts across the image; length is the line's length.
        /// A label that would overlap the previous one (previousPosInd) is left out; the ref
        /// positions keep the last label's place for the next mark.
        /// </summary>
        public static double DrawLables(int pixelHeight, int pixelWidth, AxisOrientation tickOrientation, Visibility visibility,
                                        DrawingContext drawingContext, AxisMark mark, Alignment? tickAlignment, bool isInclined,
                                        Alignment? labelAlignment, int historyLength, double? previousPosInd, out double length,
                                        ref double previousXPos, ref double previousXTextPos, int txtHeight, Brush txtBrush)
        {
            double start = 0;
            length = historyLength;
            if (visibility != Visibility.Visible || mark.Visibility != Visibility.Visible || mark.Label == null)
                return start;
            double labelWidth = mark.Label.Width;
            double labelHeight = mark.Label.Height;
            if (previousPosInd.HasValue && Math.Abs(mark.Position - previousPosInd.Value) < (isInclined ? labelWidth : labelHeight))
                return start;
            foreach (Alignment? edge in new[] { tickAlignment, labelAlignment })
            {
                if (!edge.HasValue)
                    continue;
                Point origin;
                switch (edge.Value)
                {
                    case Alignment.Left:
                        origin = new Point(2, mark.Position - labelHeight / 2);
                        start = Math.Max(start, labelWidth + 4);
                        break;
                    case Alignment.Right:
                        origin = new Point(pixelWidth - labelWidth - 2, mark.Position - labelHeight / 2);
                        length = Math.Min(length, historyLength - start - labelWidth - 4);
                        break;
                    case Alignment.Top:
                        origin = new Point(mark.Position - labelWidth / 2, 2);
                        start = Math.Max(start, labelHeight + 4);
                        break;
                    default:
                        origin = new Point(mark.Position - labelWidth / 2, pixelHeight - labelHeight - 2);
                        length = Math.Min(length, historyLength - start - labelHeight - 4);
                        break;
                }
                drawingContext.DrawText(mark.Label, origin);
            }
            length = Math.Max(0, length - start);
            previousXPos = mark.Position;
            previousXTextPos = mark.Position + (isInclined ? labelWidth : labelHeight);
            return start;
        }
    }

    /// <summary>
    /// Draws the scale lines of the range axis.
    /// </summary>
    public static class Axis
    {
        /// <summary>
        /// Draws the mark's scale line across the image from start for length pixels: horizontal
        /// when the range axis is vertical, vertical otherwise. A hidden mark draws nothing.
        /// </summary>
        public static void DrawLine(AxisOrientation orientation, int pixelWidth, int pixelHeight, Pen pen, Brush brush, AxisMark mark,
                                    DrawingContext drawingContext, bool vertical, double start, double length)
        {
            if (mark.Visibility != Visibility.Visible || length <= 0)
                return;
            if (vertical)
                drawingContext.DrawLine(pen, new Point(start, mark.Position), new Point(start + length, mark.Position));
            else
                drawingContext.DrawLine(pen, new Point(mark.Position, start), new Point(mark.Position, start + length));
        }
    }
}
