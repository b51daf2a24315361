/*
 * Parses one profile point from text holding a depth and a sound velocity separated by a comma,
 * reading both with invariant culture so the decimal mark is a period. A part that fails to parse
 * throws ArgumentException.
 */
using System;
using System.Globalization;
using System.Linq;

namespace Lornevia.FormsAndControls.CommonWpfControls
{
    internal class ProfilePoint
    {
        public ProfilePoint(String pointString)
        {
            // These defaults stay when the text does not split into exactly two parts, so "10" or
            // "1,2,3" yields depth 0 and velocity 1500.
            Depth = 0;
            SoundVelocity = 1500;
            var parsedPoint = pointString.Split(',');
            if (parsedPoint.Length == 2)
            {
                if (!double.TryParse(parsedPoint[0], NumberStyles.Float, CultureInfo.InvariantCulture, out Depth))
                {
                    throw new ArgumentException("Failed to parse depth from string '" + parsedPoint[0] + "'");
                }

                if (!double.TryParse(parsedPoint[1], NumberStyles.Float, CultureInfo.InvariantCulture, out SoundVelocity))
                {
                    throw new ArgumentException("Failed to parse sound velocity from string '" + parsedPoint[1] + "'");
                }
            }
        }
        public Double Depth;
        public Double SoundVelocity;
    }
}
