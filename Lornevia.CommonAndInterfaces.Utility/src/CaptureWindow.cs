using System;
using System.Drawing;
using System.Windows.Forms;

namespace Lornevia.CommonAndInterfaces.Utility
{
    /// <summary>
    /// Captures what the screen shows of a window, or the whole desktop, as an image.
    /// </summary>
    public static class CaptureWindow
    {
        /// <summary>
        /// The screen area of the window with handle hWnd; windows on top of it are captured too.
        /// </summary>
        public static Image GetHwndImage(IntPtr hWnd)
        {
            return CaptureScreen(Win32Util.GetWindowRect(hWnd));
        }

        /// <summary>
        /// The whole primary screen.
        /// </summary>
        public static Image GetDesktopImage()
        {
            return CaptureScreen(Screen.PrimaryScreen.Bounds);
        }

        private static Image CaptureScreen(Rectangle area)
        {
            var bitmap = new Bitmap(area.Width, area.Height);
            using (var graphics = Graphics.FromImage(bitmap))
            {
                graphics.CopyFromScreen(area.Location, Point.Empty, area.Size);
            }
            return bitmap;
        }
    }
}
