using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Lornevia.CommonAndInterfaces.Utility;

namespace Lornevia.EchoSounderViews.WpfEchogram.Helpers
{
    /// <summary>
    /// One mark on the range axis: its value, its pixel along the axis and its label.
    /// </summary>
    public class AxisMark
    {
        public double Value { get; set; }

        public double Position { get; set; }

        public FormattedText Label { get; set; }

        public Visibility Visibility { get; set; }
    }

    /// <summary>
    /// The marks of a range axis, labelled in the engineering unit.
    /// </summary>
    public class AxisMarks
    {
        public AxisMarks(IEngineeringUnit engineeringUnit, bool withUnit)
        {
            EngineeringUnit = engineeringUnit;
            WithUnit = withUnit;
            Marks = new List<AxisMark>();
        }

        public IEngineeringUnit EngineeringUnit { get; set; }

        /// <summary>
        /// The labels carry the unit name.
        /// </summary>
        public bool WithUnit { get; private set; }

        public List<AxisMark> Marks { get; private set; }

        /// <summary>
        /// The label text of a value in the axis unit.
        /// </summary>
        public string Text(double value)
        {
            if (EngineeringUnit == null)
                return value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);
            return WithUnit ? EngineeringUnit.DisplayValueWithUnit(value) : EngineeringUnit.DisplayValueWithoutUnit(value);
        }
    }
}
