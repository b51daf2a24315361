/*
 * Sends a CTD telegram to external output on demand.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IExternalOutputManager
    {
        void SendCtdTelegram();
    }
}
