/*
 * Window that shows a rich-text file, where ReadFile replaces the RichTextBox content with the RTF
 * in a file and does nothing if the path does not exist.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Microsoft.Win32;
using Microsoft.Practices.Prism.Commands;

namespace RtfApp
{
    /// <summary>
    /// Interaction logic for RtfWindow.xaml
    /// </summary>
    public partial class RtfWindow : Window
    {
        public RtfWindow()
        {
            InitializeComponent();
        }

        public void ReadFile(string filePath)
        {
            if (File.Exists(filePath))
            {
                // The range spans the whole document, so loading replaces all existing content.
                var textRange = new TextRange(RichTextBox.Document.ContentStart,
                                              RichTextBox.Document.ContentEnd);
                // The file is opened read-only and the stream is disposed once loading ends.
                using (var fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    textRange.Load(fs, DataFormats.Rtf);
                }
            }
        }
    }
}
