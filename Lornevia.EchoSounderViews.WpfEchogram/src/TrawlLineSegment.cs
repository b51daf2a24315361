/*
 * Holds one line's data for a ping range: Color is the line number, UpperLine the trawl depths and
 * LowerLine the opening-offset depths, both keyed by ping, as filled by
 * TrawlInfo.GetTrawlSegments.
 */
using System.Collections.Generic;

namespace Lornevia.EchoSounderViews.WpfEchogram
{
    class TrawlLineSegment
    {
        public TrawlLineSegment(int color, SortedList<long, double> upperLine, SortedList<long, double> lowerLine, bool displayOpening)
        {
            Color = color;
            UpperLine = upperLine;
            LowerLine = lowerLine;
            DisplayOpening = displayOpening;
        }
        public int Color { get; set; }
        public bool DisplayOpening { get; set; }
        public SortedList<long, double> UpperLine { get; set; }
        public SortedList<long, double> LowerLine { get; set; }

    }
}
