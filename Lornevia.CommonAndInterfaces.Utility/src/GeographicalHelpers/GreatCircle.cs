using System;

namespace Lornevia.CommonAndInterfaces.Utility.GeographicalHelpers
{
    /// <summary>
    /// Distances along the earth's surface, taken as a sphere.
    /// </summary>
    public static class GreatCircle
    {
        /// <summary> Mean earth radius [m] </summary>
        public const double EarthRadius = 6371000.0;

        /// <summary>
        /// The great circle distance [m] between two positions given in radians (haversine formula).
        /// </summary>
        public static double Distance(double lat1, double lon1, double lat2, double lon2)
        {
            double sinHalfLat = Math.Sin((lat2 - lat1) / 2.0);
            double sinHalfLon = Math.Sin((lon2 - lon1) / 2.0);
            double a = sinHalfLat * sinHalfLat + Math.Cos(lat1) * Math.Cos(lat2) * sinHalfLon * sinHalfLon;
            return 2.0 * EarthRadius * Math.Asin(Math.Min(1.0, Math.Sqrt(a)));
        }
    }
}
