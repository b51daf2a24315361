using System;

namespace Lornevia.CommonAndInterfaces.Utility.GeographicalHelpers
{
    /// <summary>
    /// Angle conversions for geographical calculations.
    /// </summary>
    public static class Helper
    {
        public static double ToRadians(double degrees)
        {
            return degrees * Math.PI / 180.0;
        }
    }
}
