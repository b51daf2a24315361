/*
 * Carries a single longitude as a double.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface ILongitudeEventArgs
    {
        double Longitude { get; }
    }
}
