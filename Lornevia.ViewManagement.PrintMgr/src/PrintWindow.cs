/*
 * Prints a captured image of one window or of the whole desktop through a COM-visible class.
 * PrintHWND and PrintScreen capture the image and pass it to PrintImage. PrintImage stores the
 * image in the shared printImage field, then shows a preview or print dialog for the single
 * PrintDocument. That document's PrintPage handler reads the field at print time and draws the
 * image scaled to fit.
 */
using System;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Lornevia.CommonAndInterfaces.Interop.PrintManagement;
using System.Drawing;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.ViewManagement.PrintMgr
{
    [ComVisible(true)]
    [Guid("19FA1E88-CB5E-4050-B868-C199E1D17C91")]
    [ProgId("Lornevia.PrintMgr.PrintWindow")]
    public class PrintWindow : IPrintWindow
    {
        private Image printImage;
        /// <summary>
        /// Applied as the document's default page settings, so every preview and printout starts in
        /// landscape.
        /// </summary>
        private PageSettings pageSettings = new PageSettings();
        private PrintDocument printDocument = new PrintDocument();

        public PrintWindow()
        {
            pageSettings.Landscape = true;

            printDocument.DefaultPageSettings = pageSettings;
            printDocument.PrintPage += new PrintPageEventHandler(printDocument_PrintPage);
        }

        void PrintImage(Image image, bool preview)
        {
            try
            {
                // This must be set before either dialog runs, because the PrintPage handler reads
                // this field rather than taking a parameter.
                printImage = image;
                if (preview)
                {
                    PrintPreviewDialog preview_dlg = new PrintPreviewDialog();
                    preview_dlg.Document = printDocument;
                    preview_dlg.ShowDialog();
                }
                else
                {
                    PrintDialog print_dlg = new PrintDialog();
                    print_dlg.Document = printDocument;
                    // Printing happens only when the user confirms the dialog.
                    if (DialogResult.OK == print_dlg.ShowDialog())
                    {
                        printDocument.Print();
                    }
                }
            }
            catch(NullReferenceException e)
            {
                // Only null references are caught and logged here, and any other exception
                // propagates to the caller.
                MsgLog.LogExMessage("Null reference when printing window", e, MessageType.Error, true);
            }
        }

        void printDocument_PrintPage(object sender, PrintPageEventArgs e)
        {
            if (printImage != null)
            {
                int x = e.MarginBounds.Left;
                int y = e.MarginBounds.Top;
                int width = e.MarginBounds.Width;
                int height = e.MarginBounds.Height;

                double pageAspect = (double)width / height;
                double imageAspect = (double)printImage.Width / printImage.Height;

                // The image is fitted inside the margin box with its aspect ratio kept. Example:
                // margins 1000x700 (aspect 1.43) and an 800x800 image (aspect 1) give width 700.
                // With a page width of 1100, x = (1100-700)/2 = 200, so centering uses the full
                // page bounds rather than the margins.
                if (pageAspect > imageAspect)
                {
                    width = (int)(imageAspect * height);
                    x = (e.PageBounds.Width - width) / 2;
                }
                else
                {
                    height = (int)(width / imageAspect);
                    y = (e.PageBounds.Height - height) / 2;
                }

                e.Graphics.DrawImage(printImage, x, y, width, height);
            }
            else
                MsgLog.LogDebugMessage("printImage was null in printDocument_PringPage");
        }

        public void PrintHWND(int hWnd, bool bPreview)
        {
            // The window handle arrives as an int and is wrapped in an IntPtr for the capture
            // call.
            PrintImage(CaptureWindow.GetHwndImage(new IntPtr(hWnd)), bPreview);
        }

        public void PrintScreen(bool bPreview)
        {
            PrintImage(CaptureWindow.GetDesktopImage(), bPreview);
        }
    }
}
