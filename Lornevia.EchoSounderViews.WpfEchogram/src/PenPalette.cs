/*
 * Keeps 64 System.Drawing pens, indexed 0 to 63, that start as a light-to-dark gray ramp. Callers
 * can recolor them one at a time from RGB values or all together from a packed integer color
 * table. Recoloring sets the Color of the existing Pen objects instead of replacing them, so pens
 * fetched earlier show the new colors. Dispose releases every pen.
 */
using System;
using System.Drawing;
using Lornevia.CommonAndInterfaces.Interop;
using EKText = Lornevia.CommonAndInterfaces.Interop.EKDefinitions.EKText;
namespace Lornevia.EchoSounderViews.WpfEchogram
{
    class PenPalette:IDisposable
    {
        private const int MAX_PENS = 64;
        private readonly Pen[] penArray = new Pen[MAX_PENS];

        //create and initialize pens for all coulors
        public PenPalette()
        {
            InitPalette();
        }

        private void InitPalette()
        {
            for (var i = 0; i < MAX_PENS; i++)
            {
                // Each step lowers all three channels by 4, so index 0 is (255,255,255) and index
                // 63 is (3,3,3).
                var color = System.Drawing.Color.FromArgb(255 - 4 * i, 255 - 4 * i, 255 - 4 * i);
                penArray[i] = new Pen(color);
            }
        }
        
        public Pen Pen(int index)
        {
            // There is no bounds check here, so an index outside 0 to 63 throws
            // IndexOutOfRangeException.
            return penArray[index];
        }

        public void SetPenFromRgb(int index, int red, int green, int blue)
        {
            // Index 0 and out-of-range indexes are ignored, so such calls change nothing.
            if (index > 0 && index < penArray.GetLength(0))
            {
                penArray[index].Color = Color.FromArgb(red, green, blue);
            }
        }
       
        public void SetPaletteFromColorTable(int[] colorTable, string echogramType)
        {
            int sideScanOffset = 0;
            if (echogramType == EKText.SideScanString)
            {
                sideScanOffset = 65;
            }
            // Pen i reads entry i + 1 + offset, so entry 0 is never read. The loop stops after 64
            // pens or at the end of the table, and pens it doesn't reach keep their old colors.
            for (var i = 0; i<penArray.GetLength(0) && i + 1 + sideScanOffset < colorTable.GetLength(0); i++)
            {
                //the number used are obtained from color table received from TS
                var red = colorTable[i + 1 + sideScanOffset] & 255;
                // Red is the low byte, green the next and blue the third, so 0x336699 gives red
                // 153, green 102 and blue 51.
                var green = (colorTable[i + 1 + sideScanOffset] & 0xFF00) / 0x100;
                var blue = (colorTable[i + 1 + sideScanOffset] & 0xFF0000) / 0x10000;
                // ReSharper disable once AssignNullToNotNullAttribute
                penArray[i].Color = Color.FromArgb(red, green, blue);
            }
        }

        public void Dispose()
        {
            foreach (var pen in penArray)
            {
                pen.Dispose();
            }
        }

       
    }
}
