/*
 * Switches the menu cursor between wait, current and arrow.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IMenuCursor
    {
        void SetWait();
        void SetCurrent();
        void SetArrow();
    }
}
