/*
 * Declares user32 calls for loading, copying, building, replacing and destroying cursors and
 * icons, plus a window-bounds query. GetIconInfo fills an IconInfo whose bitmaps
 * CreateIconIndirect can build a new cursor from. GetWindowRect wraps the native call and turns
 * its edge coordinates into a System.Drawing.Rectangle.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.Utility
{
    /// <summary>
    /// The Windows (user32) calls for cursors, icons and window positions.
    /// </summary>
    public static class Win32Util
    {
        /// <summary>
        /// ICONINFO: an icon or cursor (fIcon false) with its hotspot and bitmaps.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct IconInfo
        {
            public bool fIcon;
            public int xHotspot;
            public int yHotspot;
            public IntPtr hbmMask;
            public IntPtr hbmColor;
        }

        /// <summary>
        /// Sequential layout with fields in Left, Top, Right, Bottom order matches the native RECT;
        /// reordering them would scramble the marshaled values.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct Rect
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        [DllImport("user32.dll")]
        public static extern IntPtr LoadCursor(IntPtr hInstance, int lpCursorName);

        [DllImport("user32.dll")]
        public static extern IntPtr CopyIcon(IntPtr hIcon);

        [DllImport("user32.dll")]
        public static extern bool SetSystemCursor(IntPtr hcur, int id);

        [DllImport("user32.dll")]
        public static extern bool DestroyCursor(IntPtr hCursor);

        [DllImport("user32.dll")]
        public static extern bool GetIconInfo(IntPtr hIcon, ref IconInfo pIconInfo);

        [DllImport("user32.dll")]
        public static extern IntPtr CreateIconIndirect(ref IconInfo icon);

        /// <summary>
        /// The EntryPoint rename leaves the name GetWindowRect free for the public wrapper below.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetWindowRect")]
        private static extern bool GetWindowRectangle(IntPtr hWnd, out Rect rect);

        /// <summary>
        /// The window's position and size on the screen.
        /// </summary>
        public static Rectangle GetWindowRect(IntPtr hWnd)
        {
            Rect rect;
            GetWindowRectangle(hWnd, out rect);
            // Right and Bottom are edges, not sizes, so FromLTRB derives them: Left 10, Right 110
            // gives Width 100.
            return Rectangle.FromLTRB(rect.Left, rect.Top, rect.Right, rect.Bottom);
        }
    }
}
