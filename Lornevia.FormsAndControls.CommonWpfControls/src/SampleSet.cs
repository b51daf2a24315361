using System.Collections.Generic;

namespace Lornevia.FormsAndControls.CommonWpfControls
{
    /// <summary>
    /// One point of a curve: a value at a sample index.
    /// </summary>
    public class Sample
    {
        public Sample(double sampleValue, double sampleIndex)
        {
            SampleValue = sampleValue;
            SampleIndex = sampleIndex;
        }

        public double SampleValue { get; set; }
        public double SampleIndex { get; set; }
    }

    /// <summary>
    /// The samples of one curve with the index and value ranges it is drawn over.
    /// </summary>
    public class SampleSet
    {
        public List<Sample> CurveValues { get; set; }
        public double MinIndex { get; set; }
        public double MaxIndex { get; set; }
        public double MinValue { get; set; }
        public double MaxValue { get; set; }
        public string IndexUnit { get; set; }
        public string ValueUnit { get; set; }
        public string NameId { get; set; }
        /// <summary> Points after this index are drawn as invalid; -1: all are valid </summary>
        public int ValidPoints { get; set; } = -1;
        /// <summary> Colour number the plot draws the curve with </summary>
        public int PreferredColor { get; set; }
    }

    /// <summary>
    /// The curves shown together in one plot.
    /// </summary>
    public class SampleDataSets
    {
        public SampleDataSets(List<SampleSet> sampleSets)
        {
            SampleSets = sampleSets;
        }

        public List<SampleSet> SampleSets { get; private set; }
    }
}
