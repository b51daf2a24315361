using System;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.CommonAndInterfaces.GeoTransform
{
    /// <summary>
    /// Equirectangular projection about Center: northing is the arc of latitude and easting the
    /// arc of longitude scaled by the cosine of the centre latitude, in metres on a sphere.
    /// Latitudes and longitudes are in radians.
    /// </summary>
    public class EquiRectangularMapProjection : IMapProjection
    {
        /// <summary>
        /// WGS84 equatorial radius in metres.
        /// </summary>
        private const double EarthRadius = 6378137.0;

        public GeoPos Center { get; set; }

        public bool LatLon2EastingNorthing(double latitude, double longitude, out double easting, out double northing)
        {
            northing = EarthRadius * (latitude - Center.Latitude);
            easting = EarthRadius * (longitude - Center.Longitude) * Math.Cos(Center.Latitude);
            return true;
        }

        /// <summary>
        /// Fails with a centre at a pole, where a longitude has no easting.
        /// </summary>
        public bool EastingNorthing2LatLon(double easting, double northing, out double latitude, out double longitude)
        {
            double cosLatitude = Math.Cos(Center.Latitude);
            latitude = Center.Latitude + northing / EarthRadius;
            if (Math.Abs(cosLatitude) < 1e-12)
            {
                longitude = Center.Longitude;
                return false;
            }
            longitude = Center.Longitude + easting / (EarthRadius * cosLatitude);
            return true;
        }

        public WorldPos? Geo2World(GeoPos geoPos)
        {
            double easting;
            double northing;
            if (!LatLon2EastingNorthing(geoPos.Latitude, geoPos.Longitude, out easting, out northing))
            {
                return null;
            }
            return new WorldPos(easting, northing);
        }

        public GeoPos? World2Geo(WorldPos worldPos)
        {
            double latitude;
            double longitude;
            if (!EastingNorthing2LatLon(worldPos.Easting, worldPos.Northing, out latitude, out longitude))
            {
                return null;
            }
            return new GeoPos(latitude, longitude);
        }
    }
}
