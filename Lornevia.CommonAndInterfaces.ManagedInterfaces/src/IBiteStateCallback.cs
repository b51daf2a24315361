/*
 * A callback for finished disable operations. Modules are reported per board, so that notification
 * carries the board number with its array.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IBiteStateCallback
    {
        void NotifyDisablingElementsFinished(int[] array);
        void NotifyDisablingModulesFinished(int boardNo, int[] array);
        void NotifyDisablingBoardsFinished(int[] array);
    }
}
