namespace Lornevia.CommonAndInterfaces.Interop.PaletteControl
{
    /// <summary>
    /// Told the colour table (Win32 COLORREF entries) of the selected echo palette.
    /// </summary>
    public interface IPaletteObserver
    {
        void NotifyPaletteChanged(int[] saColorTable);
    }
}
