/*
 * Captures the screen area under the current process's main window and writes it as a JPEG with an
 * embedded thumbnail into a chosen folder. The single-argument MakeSnapShot names the file from
 * the current time and drops a capture that would reuse the previous name. The three-argument
 * overload performs the capture and the write.
 */
using System;
using System.Windows;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Drawing;
using System.Drawing.Imaging;
using System.Diagnostics;
using System.IO;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;

namespace Lornevia.ScreenManagement.WindowManager
{
    /// <summary>
    /// Class to save Small and Big versions of screen snapshots as Jpeg file.
    /// </summary>
    public class SnapShot
    {
        /// <summary>
        /// Frees the GDI bitmap handle created by Bitmap.GetHbitmap, which the managed Bitmap does
        /// not release itself.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);

        private string _folder = "";
        private string _lastFileName = "";

        /// <summary>
        /// Get/Set a valid folder.
        /// If the folder does not exist, it will be created.
        /// </summary>
        public string Folder
        {
            get { return _folder; }
            set
            {  
                _folder = value;
                // Setting Folder creates the directory at once if it is missing, so later saves
                // can write into it.
                if (!Directory.Exists(_folder)) 
                    Directory.CreateDirectory(_folder);
            }
        }

        /// <summary>
        /// Save a snapshot of the application's main window in folder
        /// with a unique file name based on the time string.
        /// </summary>
        public void MakeSnapShot(System.Windows.Window window2Copy)
        {
            var now = DateTime.Now;
            // The name follows the pattern DyyyyMMdd_THHmmss_Image, so it changes once per second.
            // A second request within the same second matches _lastFileName and is dropped rather
            // than overwriting the file.
            string filename = "D" + now.ToString("yyyyMMdd") +
                              "_T" + now.ToString("HHmmss") +
                              "_Image";
            if (!filename.Equals(_lastFileName))
            {
                _lastFileName = filename;
                MakeSnapShot(window2Copy, "Jpeg", filename);
            }
            else
            {
                MsgLog.LogDebugMessage("ScreenCaptured dropped.");
            }

        }


        public void MakeSnapShot(System.Windows.Window window2Copy, string format, string filename)
        {
            var fstream = new FileStream(Folder + "\\" + filename + ".jpg", FileMode.Create);
            var jpegBitmapEncoder = new JpegBitmapEncoder();
            // CopyScreen runs twice, first for the full-size frame and then for the one-tenth
            // thumbnail, so the two images come from separate screen grabs.
            jpegBitmapEncoder.Frames.Add(BitmapFrame.Create(CopyScreen("main"), CopyScreen("thumbnail")));
            jpegBitmapEncoder.Save(fstream);
            fstream.Flush();
            fstream.Close();
            GC.Collect();
        }

        /// <summary>
        /// Open the window explorer on the specified folder.
        /// </summary>
        public void OpenSnapShotFolder()
        {
            ProcessUtilities.RunApplication(ProcessUtilities.WindowsPath() + @"explorer.exe", _folder, ProcessWindowStyle.Normal, true);
        }


        private static BitmapSource CopyScreen(string mode)
        {
            var process = Process.GetCurrentProcess();
            // The rectangle comes from the process's main window handle. CopyFromScreen copies
            // whatever is visible there on screen, including any overlapping windows.
            var topLeft = Win32Util.GetWindowRect(process.MainWindowHandle);
            var bitmap = new Bitmap(topLeft.Width, topLeft.Height, PixelFormat.Format32bppArgb);
            var bitmapGraphics = Graphics.FromImage(bitmap);
            bitmapGraphics.CopyFromScreen(topLeft.X, topLeft.Y, 0, 0, bitmap.Size);
            // Any mode other than thumbnail gives full size. The thumbnail uses integer division,
            // so a 1925 by 1087 window gives 192 by 108.
            BitmapSizeOptions size = mode=="thumbnail"?
                BitmapSizeOptions.FromWidthAndHeight(topLeft.Width / 10, topLeft.Height / 10):
                BitmapSizeOptions.FromWidthAndHeight(topLeft.Width , topLeft.Height );
            IntPtr ip = bitmap.GetHbitmap();
            BitmapSource bitmapSource = Imaging.CreateBitmapSourceFromHBitmap(
                ip, IntPtr.Zero, Int32Rect.Empty, size);
            SnapShot.DeleteObject(ip);
            bitmap.Dispose();
            bitmapGraphics.Dispose();

            return bitmapSource;
        }

    }
}
