/*
 * Lets a view element be told to drop its selection.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IViewElement
    {
        void UnSelect();
    }
}
