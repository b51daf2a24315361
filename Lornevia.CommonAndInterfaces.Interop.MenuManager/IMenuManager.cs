namespace Lornevia.CommonAndInterfaces.Interop.MenuManager
{
    /// <summary>
    /// The menu of a display container.
    /// </summary>
    public interface IMenuManager
    {
        /// <summary>
        /// Gives the window handle of the menu.
        /// </summary>
        void GetHwnd(out int hWnd);
    }
}
