/*
 * Runs the help manager through ComponentManager under a temporary root that holds chosen help
 * files, and records each file and topic it would open. It also opens the print preview of a
 * screen capture. WithHelp writes the files, clears the StartLogSink messages and launches from an
 * XML configuration. It hands the root path, the help manager and the language manager to a check,
 * then shuts down. The help tests cover how keys map to prefixed pages, the fallback to English
 * help and the warning logged when no file exists. The print test closes the modal preview from a
 * timer and keeps it for inspection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Lornevia.CommonAndInterfaces.Interop.HelpManagement;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.ComponentManagement.ComponentManager;
using Lornevia.FormsAndControls.HelpMgr.HelpMgr;
using Lornevia.ViewManagement.PrintMgr;
using Xunit;

namespace Lornevia.Tests
{
    /// <summary>
    /// The help manager as configured, with the last step (WinForms Help.ShowHelp, whose WPF-parent
    /// check needs PresentationFramework, absent in Mono) recorded instead of opening a viewer.
    /// </summary>
    public class RecordingHelpManager : HelpManager
    {
        public readonly List<string> Shown = new List<string>();

        /// <summary>
        /// Only the final step is replaced, so finding the file and mapping the topic still run as
        /// configured; a null topic is recorded as "(no topic)".
        /// </summary>
        protected override void ShowHelp(object parent, string helpFileName, string helpTopic)
        {
            Shown.Add(helpFileName + " | " + (helpTopic ?? "(no topic)"));
        }
    }

    /// <summary>
    /// 029 HelpMgr and 040 PrintMgr (WinForms, run under Xvfb).
    /// </summary>
    public class HelpPrintTests
    {
        /// <summary>
        /// The help manager gets StartOrder 100, after the sink and the language manager. Its
        /// section names the file, the folder under the root and the page prefix, and it maps the
        /// keys About and Tides to pages with different names.
        /// </summary>
        private const string HelpConfig =
            "<ApplicationConfiguration><Components>" +
            "<Sink Type=\"Lornevia.Tests.dll;Lornevia.Tests.StartLogSink\" StartOrder=\"1\"/>" +
            "<LanguageManager Type=\"LanguageManager.dll;Lornevia.LanguageManagement.LanguageManager\" StartOrder=\"2\"/>" +
            "<HelpManager Type=\"Lornevia.Tests.dll;Lornevia.Tests.RecordingHelpManager\" StartOrder=\"100\"/>" +
            "</Components>" +
            "<HelpManager HelpFile=\"Sonar.chm\" HelpPath=\"Help\" HelpPrefix=\"hlp\">" +
            "<Topic Key=\"About\" Value=\"about_box.html\"/><Topic Key=\"Tides\" Value=\"tides.html\"/>" +
            "</HelpManager></ApplicationConfiguration>";

        /// <summary>
        /// Launches the help manager as ComponentManager does under a root holding the given help
        /// files (relative paths), runs the check, then shuts down.
        /// </summary>
        private static void WithHelp(string[] helpFiles, Action<string, RecordingHelpManager, ILanguageManager> check)
        {
            using (var root = new TempFolder())
            {
                foreach (var file in helpFiles)
                {
                    // Relative paths such as "Help/en/Sonar.chm" need their language folder
                    // created first.
                    Directory.CreateDirectory(Path.GetDirectoryName(root.File(file)));
                    // The files are empty: these tests depend only on whether a help file exists.
                    File.WriteAllText(root.File(file), "");
                }
                MsgLog.Initialize(null);
                // Messages is shared with the sink, so it is cleared under its lock, and the
                // warning check sees only this run's messages.
                lock (StartLogSink.Messages)
                {
                    StartLogSink.Messages.Clear();
                }
                var manager = new ComponentManager();
                manager.InstallationRootCatalog = root.Path;
                // Both catalogs point at the temporary root, so the expected paths below begin
                // with root.
                manager.ConfigSettingsRootCatalog = root.Path;
                manager.GlobalParameterStorage = (IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString("<ApplicationConfiguration/>");
                manager.ConfigurationParameterStorage = (IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString(HelpConfig);
                try
                {
                    Assert.True(manager.LaunchComponents(ApplicationProperties.ApplicationBinPath));
                    // The cast holds because the configuration names RecordingHelpManager as the
                    // HelpManager type.
                    var help = (RecordingHelpManager)manager.GetService(typeof(IHelpMgr));
                    check(root.Path, help, (ILanguageManager)manager.GetService(typeof(ILanguageManager)));
                }
                finally
                {
                    manager.ShutdownComponents();
                    MsgLog.Initialize(null);
                }
            }
        }

        [Fact]
        public void ScreenKeysMapToPrefixedPagesOfTheConfiguredHelpFile()
        {
            WithHelp(new[] { "Help/en/Sonar.chm" }, (root, help, languages) =>
            {
                // Traced through the expected list: Echogram has no Topic entry and becomes
                // hlp_echogram.html, and About maps to about_box.html, giving hlp_about_box.html.
                // replay_file.html is already a page and only gets the prefix, and
                // FrequencyResponse opens the file with no topic.
                help.ShowHelp(null, "Echogram");
                help.ShowHelp(null, "About");
                help.ShowHelp(null, "Tides");
                help.ShowHelp(null, "replay_file.html");
                help.ShowHelp(null, "FrequencyResponse");
                // The expected path uses backslashes between the root and the language folder.
                string file = root + "\\Help\\en\\Sonar.chm | ";
                Assert.Equal(new[]
                {
                    file + "hlp_echogram.html",
                    file + "hlp_about_box.html",
                    file + "hlp_tides.html",
                    file + "hlp_replay_file.html",
                    file + "(no topic)"
                }, help.Shown);
            });
        }

        [Fact]
        public void TheSelectedLanguagesHelpFileIsUsedAndEnglishWhereItHasNone()
        {
            WithHelp(new[] { "Help/en/Sonar.chm", "Help/fr/Sonar.chm" }, (root, help, languages) =>
            {
                // French has its own file, so it is used; German has none, so the next call falls
                // back to the English file.
                languages.SelectLanguage("fr");
                help.ShowHelp(null, "Layout");
                languages.SelectLanguage("de");
                help.ShowHelp(null, "Layout");
                Assert.Equal(new[]
                {
                    root + "\\Help\\fr\\Sonar.chm | hlp_layout.html",
                    root + "\\Help\\en\\Sonar.chm | hlp_layout.html"
                }, help.Shown);
            });
        }

        [Fact]
        public void WithoutAHelpFileNothingOpensAndAWarningIsLogged()
        {
            WithHelp(new string[0], (root, help, languages) =>
            {
                // With no help file at all, nothing is recorded and the sink must hold the
                // warning.
                help.ShowHelp(null, "Layout");
                Assert.Empty(help.Shown);
                lock (StartLogSink.Messages)
                {
                    Assert.Contains("Help file: null did not exist", StartLogSink.Messages);
                }
            });
        }

        [Fact]
        public void PrintScreenCapturesTheDesktopAndOpensThePreview()
        {
            var shown = new List<PrintPreviewDialog>();
            // A WinForms timer ticks on the UI thread, so it keeps firing inside the modal loop
            // that PrintScreen runs.
            var closer = new Timer { Interval = 300 };
            // The preview is modal: close it (and any box the printing system opens) from its loop.
            closer.Tick += (sender, e) =>
            {
                // The list of open forms is copied to an array first, because closing forms
                // changes Application.OpenForms while it is being enumerated.
                foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                {
                    var preview = form as PrintPreviewDialog;
                    if (preview != null && !shown.Contains(preview))
                    {
                        shown.Add(preview);
                    }
                    form.Close();
                }
            };
            closer.Start();
            try
            {
                // Returns only after the timer has closed the modal preview.
                new PrintWindow().PrintScreen(true);
            }
            finally
            {
                closer.Stop();
            }
            // Exactly one distinct preview must have been opened.
            var dialog = Assert.Single(shown);
            Assert.NotNull(dialog.Document);
            // Mono's page settings refuse every read while no printer is installed.
            if (System.Drawing.Printing.PrinterSettings.InstalledPrinters.Count > 0)
            {
                Assert.True(dialog.Document.DefaultPageSettings.Landscape);
            }
        }
    }
}
