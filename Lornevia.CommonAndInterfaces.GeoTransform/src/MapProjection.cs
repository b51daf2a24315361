/*
 * Forwards each IMapProjection member unchanged to the projection passed to the constructor, so
 * changing that inner projection changes every conversion without touching callers.
 */
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.CommonAndInterfaces.GeoTransform
{
    /// <summary>
    /// The map projection used by the transforms; the projection given at construction does the
    /// work.
    /// </summary>
    public class MapProjection : IMapProjection
    {
        /// <summary>
        /// Not checked for null; a null projection fails only when a member is first used.
        /// </summary>
        private readonly IMapProjection _projection;

        public MapProjection(IMapProjection projection)
        {
            _projection = projection;
        }

        public GeoPos Center
        {
            get { return _projection.Center; }
            // Writes through to the inner projection, so the centre is shared state: later
            // conversions by either object use the new origin.
            set { _projection.Center = value; }
        }

        public bool LatLon2EastingNorthing(double latitude, double longitude, out double easting, out double northing)
        {
            return _projection.LatLon2EastingNorthing(latitude, longitude, out easting, out northing);
        }

        public bool EastingNorthing2LatLon(double easting, double northing, out double latitude, out double longitude)
        {
            return _projection.EastingNorthing2LatLon(easting, northing, out latitude, out longitude);
        }

        public WorldPos? Geo2World(GeoPos geoPos)
        {
            return _projection.Geo2World(geoPos);
        }

        public GeoPos? World2Geo(WorldPos worldPos)
        {
            return _projection.World2Geo(worldPos);
        }
    }
}
