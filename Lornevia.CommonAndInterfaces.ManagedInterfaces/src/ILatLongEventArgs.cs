/*
 * Carries a latitude and a longitude as doubles.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface ILatLongEventArgs
    {
        double Latitude { get; }
        double Longitude { get; }
    }
}
