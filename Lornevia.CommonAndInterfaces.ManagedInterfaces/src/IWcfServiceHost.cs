/*
 * Exposes the service manager behind a WCF service host.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IWcfServiceHost
    {
        IWcfServiceManager ServiceManager { get; }
    }
}
