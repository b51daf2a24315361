/*
 * Offers debug and warning logging and generic service lookup by type.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IWcfServiceManager
    {
        void LogDebug(string message, int messageLevel);

        void LogWarning(string message);

        T LocateService<T>();
    }
}
