/*
 * Hands out command targets by URL to named requesters, who later release them by the same name.
 */
namespace Lornevia.TopsideApiInterfaces.ApplicationManagement
{
    public interface ICommandTargetRepository
    {
        ICommandTarget AcquireCommandTarget(string commandTargetUrl, string requesterName);
        void ReleaseCommandTarget(ICommandTarget commandTarget, string requesterName);
    }
}
