namespace Lornevia.CommonAndInterfaces.Interop.PaletteControl
{
    /// <summary>
    /// The core's palette manager (the global display's "Palette" unit): the colours of the
    /// selected echo palette.
    /// </summary>
    public interface IPaletteManager
    {
        /// <summary>
        /// Gives the colour of the palette entry as a Win32 COLORREF (red in the low byte).
        /// </summary>
        void GetRgbValues(int index, out int colorRef);

        /// <summary>
        /// Tells the observer each palette change.
        /// </summary>
        void Attach(IPaletteObserver observer);

        void Detach(IPaletteObserver observer);

        /// <summary>
        /// Fills the table with the palette's colours (COLORREF entries).
        /// </summary>
        void GetColorTable(ref int[] colorTable);
    }
}
