using System.Runtime.Serialization;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common
{
    [DataContract]
    public class CornerPoint
    {
        public CornerPoint(double latitudeRad, double longitudeRad)
        {
            LatitudeRad = latitudeRad;
            LongitudeRad = longitudeRad;
        }

        /// <summary>
        /// With internal setters, other assemblies can set the coordinates only through the
        /// constructor.
        /// </summary>
        public double LatitudeRad { get; internal set; }
        public double LongitudeRad { get; internal set; }
    }
}
