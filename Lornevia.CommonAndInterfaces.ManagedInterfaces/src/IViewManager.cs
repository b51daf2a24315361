/*
 * Exposes the view control registry and an application-shown hook.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IViewManager
    {
        IViewControlRepository ViewControlRepository { get; }

        void ApplicationShown();
    }
}
