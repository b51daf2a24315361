namespace Lornevia.CommonAndInterfaces.Interop.PaletteControl
{
    /// <summary>
    /// Fixed palette entries: the smooth white background of side-scan views.
    /// </summary>
    public static class ColorValue
    {
        public const int ColorWhiteSmooth = 254;
    }
}
