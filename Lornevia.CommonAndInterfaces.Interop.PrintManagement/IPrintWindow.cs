namespace Lornevia.CommonAndInterfaces.Interop.PrintManagement
{
    /// <summary>
    /// Prints or previews a window or the whole screen.
    /// </summary>
    public interface IPrintWindow
    {
        /// <summary>
        /// Prints the window with handle hWnd, or shows it in a print preview.
        /// </summary>
        void PrintHWND(int hWnd, bool bPreview);

        /// <summary>
        /// Prints the desktop, or shows it in a print preview.
        /// </summary>
        void PrintScreen(bool bPreview);
    }
}
