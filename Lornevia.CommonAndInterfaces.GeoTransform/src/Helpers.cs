/*
 * Converts angles between degrees and radians by the factor pi/180, so 180 degrees becomes pi.
 */
using System;

namespace Lornevia.CommonAndInterfaces.GeoTransform
{
    public static class Helpers
    {
        public static double ToRadians(double degrees)
        {
            return degrees * Math.PI / 180.0;
        }

        public static double ToDegrees(double radians)
        {
            return radians * 180.0 / Math.PI;
        }
    }
}
