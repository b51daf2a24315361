using System;
using System.Drawing;
using System.Windows.Documents;

namespace Lornevia.CommonAndInterfaces.Utility
{
    /// <summary>
    /// This class generates a WPF UI Control for stamping characters onto a topside display.
    ///  This Control has its properties stetted to be in optimal rendering conditions
    /// </summary>
    public class GlyphsLabel
    {
        /// <summary>
        /// These values are shared by all instances and computed once, from the first Glyphs seen.
        /// Later labels with a different Height still get the first label's em size.
        /// </summary>
        private static Uri _fontUri;
        private static double _emSize;

        /// <summary>
        /// Sets optimal render setup on a Glyphs instance
        /// </summary>
        /// <param name="glyphs"></param>
        public GlyphsLabel(Glyphs glyphs)
        {
            // An unset (NaN) Height becomes 30 before it is used for the sizing below.
            if (double.IsNaN(glyphs.Height))
                glyphs.Height = 30;

            // Make sure characters are not rendered only once together with the other resources by for instance a DynamicDrawingVisual
            glyphs.UnicodeString = " ";

            if (null == _fontUri)
                _fontUri = GetFontUri("Arial");
            glyphs.FontUri = _fontUri;
            // Zero means not yet computed. GetEmSizeForCharacter also returns 0 when no size fits,
            // and in that case the search is retried for the next label.
            if (0 == _emSize)
                _emSize = GetEmSizeForCharacter('Z', "Arial", (float)glyphs.Height - 2);
            glyphs.FontRenderingEmSize = _emSize;
            // The baseline sits 2 px above the bottom, matching the Height - 2 target. With Height
            // 30, 'Z' is fitted to 28 px with its baseline at y = 28.
            glyphs.OriginY = glyphs.Height - 2;
        }

        /// <summary>
        /// Retrieves an Uri for the Font named in the argument
        /// </summary>
        /// <param name="fontName">The Name of the Font to find the Uri for</param>
        /// <returns></returns>
        public static Uri GetFontUri(string fontName)
        {
            // Strips \system32 from the system directory: C:\Windows\system32 gives
            // C:\Windows\Fonts\Arial.ttf. fontName must match the .ttf file name.
            return new Uri(Environment.SystemDirectory.Replace("\\system32","") + "\\Fonts\\" + fontName + ".ttf");
        }

        /// <summary>
        /// Calculates the em size for a character
        /// </summary>
        /// <param name="character">The character which is being assessed by its size</param>
        /// <param name="fontFamilyName">Name of the Font</param>
        /// <param name="wantedHeightInPixels">The Wanted Height in pixels</param>
        /// <returns></returns>
        public static float GetEmSizeForCharacter(char character, string fontFamilyName, float wantedHeightInPixels)
        {
            // Tries whole-pixel steps from half the target up to just under twice it; for 28 px
            // that is 14, 15, … 55. Returns the first size whose measured height reaches the
            // target, or 0 if none does.
            for (float emSize = (wantedHeightInPixels / 2); emSize < wantedHeightInPixels * 2; emSize++)
            {
                if (MeasureCharacterHeight(character, fontFamilyName, emSize) >= wantedHeightInPixels)
                {
                    return emSize;
                }
            }

            return 0;
        }

        /// <summary>
        /// Measures the character height according to various arguments such as FontFamilyName and emSize
        /// </summary>
        /// <param name="character">The character that is being measured</param>
        /// <param name="fontFamilyName">the Font Family name used for the character</param>
        /// <param name="emSize">size measuremetn of the character</param>
        /// <returns>An integer determining the height of the measured character</returns>
        public static int MeasureCharacterHeight(char character, string fontFamilyName, float emSize)
        {
            int characterHeight = 0;

            // Measures bold text in pixel units on a fixed 100x100 bitmap. Ink beyond that area is
            // clipped, so measured heights never exceed 100.
            Font measureFont = new Font(fontFamilyName, emSize, FontStyle.Bold, GraphicsUnit.Pixel);
            Bitmap measureBitmap = new Bitmap(100, 100);
            Graphics measureGraphics = Graphics.FromImage(measureBitmap);
            measureGraphics.Clear(Color.White);
            measureGraphics.DrawString(character.ToString(), measureFont, Brushes.Black, 0, 0);

            int firstPixelRow = measureBitmap.Height;
            int lastPixelRow = 0;

            for (int x = 0; x < measureBitmap.Width; ++x)
            {
                for (int y = 0; y < measureBitmap.Height; ++y)
                {
                    Color color = measureBitmap.GetPixel(x, y);
                    // Only the red channel is read. With black text on white, any pixel that is
                    // not pure white counts as ink, including antialiased edges.
                    byte luminance = color.R;
                    if (luminance != byte.MaxValue)
                    {
                        firstPixelRow = Math.Min(firstPixelRow, y);
                        lastPixelRow = Math.Max(lastPixelRow, y);
                    }
                }
                // The height spans the top and bottom ink rows found so far, inclusive: rows 10 to
                // 37 give 28. A glyph only one row tall gives 0.
                if (lastPixelRow > firstPixelRow)
                    characterHeight = Math.Max(characterHeight, lastPixelRow - firstPixelRow + 1);
            }
            return characterHeight;
        }
    }
}
