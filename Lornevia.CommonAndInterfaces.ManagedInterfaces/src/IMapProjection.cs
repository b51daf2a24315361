/*
 * Converts between latitude/longitude, easting/northing and world positions around a center that
 * can be set.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IMapProjection
    {
        GeoPos Center { get; set; }
        bool LatLon2EastingNorthing(double latitude, double longitude, out double easting, out double northing);
        bool EastingNorthing2LatLon(double easting, double northing, out double latitude, out double longitude);
        /// <summary>
        /// These return nullable values, unlike the bool-and-out methods above.
        /// </summary>
        WorldPos? Geo2World(GeoPos geoPos);
        GeoPos? World2Geo(WorldPos worldPos);
    }
}
