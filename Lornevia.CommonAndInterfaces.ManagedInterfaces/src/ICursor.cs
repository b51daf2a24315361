/*
 * Moves a cursor in a Windows Forms control by key, returning a bool, and tracks focus.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface ICursor
    {
        bool MoveCursor(
            System.Windows.Forms.Control control, 
            CursorKey cursorKey);
        void SetFocus(bool focused);
        bool Active { get; }
    }
}
