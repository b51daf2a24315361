/*
 * Carries a single latitude as a double.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface ILatitudeEventArgs
    {
        double Latitude { get; }
    }
}
