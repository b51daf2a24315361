using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using System;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Lornevia.CommonAndInterfaces.Utility
{
    /// <summary>
    /// Help with capture of GUI widgets and clipboard handling
    /// </summary>
    public class ClipboardUtil
    {
        /// <summary>
        /// Captures image of GUI handle and copies it to clipboard
        /// </summary>
        /// <param name="handle">The GUI Wpf handle to copy to clipboard</param>
        public static void ImageToClipboard(IntPtr handle)
        {
            // Only a null bitmap and clipboard access failures are caught and logged as warnings.
            // Any other exception reaches the caller.
            try
            {
                Clipboard.SetDataObject(CaptureWindow.GetHwndImage(handle));
            }
            catch (System.ArgumentNullException nullEx)
            {
                MsgLog.LogExMessage("Bitmap to put on clipboard was null", nullEx, MessageType.Warning);
            }
            catch (System.Runtime.InteropServices.ExternalException externEx)
            {
                MsgLog.LogExMessage("Could not copy bitmap to clipboard", externEx, MessageType.Warning);
            }
        }

        /// <summary>
        /// Captures image of GUI handle and copies it to clipboard
        /// </summary>
        /// <param name="hWnd">The GUI WinForms handle to copy to clipboard</param>
        public static void ImageToClipboard(int hWnd)
        {
            // Unlike the IntPtr overload, this one catches nothing, so clipboard and capture
            // failures reach the caller.
            IntPtr hwnd = new IntPtr(hWnd);
            Clipboard.SetDataObject(CaptureWindow.GetHwndImage(hwnd));
        }

        /// <summary>
        /// Captures a WPF UIElement and copies it to clipboard
        /// </summary>
        /// <param name="sender">The WPF UIElement to copy to clipboard</param>
        public static void CopyWpfUIElementToClipboard(object sender)
        {
            System.Windows.UIElement element = sender as System.Windows.UIElement;
            try
            {
                if (element != null)
                {
                    // The size is truncated to whole pixels at 96 DPI, so one WPF unit is one
                    // pixel: a 120.7 x 30.2 element gives a 120 x 30 bitmap. A zero width or
                    // height makes the constructor throw, the empty catch swallows it, and nothing
                    // is copied.
                    RenderTargetBitmap rtb = new RenderTargetBitmap(
                                                                    (int)element.RenderSize.Width, (int)element.RenderSize.Height,
                                                                    96d /*DPI_X*/, 96d /*DPI_Y*/, PixelFormats.Default);
                    rtb.Render(element);
                    System.Windows.Clipboard.SetImage(rtb);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Captures a WPF element and copies it to clipboard
        /// </summary>
        /// <param name="sender">The element of the control</param>
        public static void CopyNearestWpfSosElement(object sender)
        {
            // Type names are matched by substring, so any type whose full name contains
            // ContentPresenter counts as a hit.
            string[] searchAfter = { "ContentPresenter" };
            // A null sender passes through the cast. A non-null sender that is not a
            // DependencyObject throws here, outside any catch.
            CopyWpfUIElementToClipboard(FindButtonElement((System.Windows.DependencyObject)sender, searchAfter));
        }

        /// <summary>
        /// Walks up the visual tree from sender to the first element whose type name contains one
        /// of the given strings. If nothing matches, GetParent finally returns null and null is
        /// returned.
        /// </summary>
        private static object FindButtonElement(System.Windows.DependencyObject sender, string[] types)
        {
            if (sender == null)
                return null;
            try
            {
                bool hit = false;
                foreach (string type in types)
                {
                    if (sender.GetType().ToString().Contains(type))
                    {
                        hit = true;
                        break;
                    }
                }
                // If GetParent throws, for example on a non-visual element, the catch below
                // returns the current element.
                if (!hit)
                    return FindButtonElement(VisualTreeHelper.GetParent(sender), types);
            }
            catch { }
            return sender;
        }
    }
}
