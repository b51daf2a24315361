/*
 * Holds the current range table as doubles parsed from strings. It starts as the single-entry
 * table { 5 } until SetRangeTable replaces it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Lornevia.EchoSounderViews.WpfEchogram
{
    public class RangeTableWrapper
    {
        /// <summary>
        /// Parsing uses invariant culture; an unparsable value throws before the assignment,
        /// leaving the previous table in place.
        /// </summary>
        public void SetRangeTable(string[] rangeValues)
        {
            var newList = new List<Double>(rangeValues.Length);
            newList.AddRange(from rangeValue in rangeValues
                             select Convert.ToDouble(rangeValue, CultureInfo.InvariantCulture));
            _currentRangeTable = newList.ToArray();
        }

        public double[] CurrentRangeTable
        {
            get { return _currentRangeTable; }
        }

        private double[] _currentRangeTable = { 5 };
    }
}
