/*
 * Holds one latitude and longitude pair in radians, filled by the constructor.
 */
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
        /// The setter is internal, so code outside this assembly cannot change a point once it is
        /// built.
        /// </summary>
        [DataMember]
        public double LatitudeRad { get; internal set; }
        [DataMember]
        public double LongitudeRad { get; internal set; }
    }
}
