/*
 * Converts positions between geographic coordinates, world coordinates and horizontal transducer
 * coordinates.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IGeoTransforms
    {
        IVector3 Geo2World(double latitude, double longitude, double depth);
        IVector3 Geo2HorizontalTransducer(double latitude, double longitude, double depth);
        /// <summary>
        /// Reports success as a bool and returns the values through out parameters; the overload
        /// below returns a nullable GeoPos instead.
        /// </summary>
        bool World2Geo(IVector3 worldPos, out double latitude, out double longitude, out double depth);
        GeoPos? World2Geo(IVector3 worldPos);
        IVector3 World2HorizontalTransducer(IVector3 worldPos);
        IVector3 HorizontalTransducerToWorld(IVector3 pos);
    }
}
