/*
 * Runs two command-line tools inside this process through TempFolder.RunMain and checks what they
 * leave behind. StopServices takes service names as arguments, reads service states from a file
 * named by an environment variable, and writes a log. RegistryStoreRestore stores registry values
 * named in an XML definition file into a ".Restore.xml" file, and with "r:" it writes them back.
 * Each test works in its own temporary current folder. The registry tests use a fresh key below
 * HKEY_CURRENT_USER\Software\LorneviaTests and delete it in finally.
 */
using System;
using System.IO;
using System.Xml;
using Microsoft.Win32;
using Xunit;

namespace Lornevia.Tests
{
    public class ToolsTests
    {
        [Fact]
        public void StopServicesStopsTheRunningOneAndLogsEachBranch()
        {
            using (var dir = new TempFolder())
            {
                // Alpha is running, Beta is stopped and Gamma is absent, so the three arguments
                // take three different branches: stopped, not running, and exception.
                File.WriteAllLines(dir.File("states.txt"), new[] { "Alpha=Running", "Beta=Stopped" });
                // The environment variable is process-wide, so it is cleared in finally to keep
                // later tests from reading a deleted file.
                Environment.SetEnvironmentVariable("LORNEVIA_SERVICE_STATES", dir.File("states.txt"));
                // The program writes to c:\temp\x.txt: under MONO_IOMAP=all that is c:/temp/x.txt below the
                // current folder, without it a file of that literal name.
                Directory.CreateDirectory(dir.File("c:/temp"));
                try
                {
                    // The exit code is not checked here; the log and the rewritten states file
                    // carry the result.
                    TempFolder.RunMain("StopServices", "Alpha", "Beta", "Gamma");
                }
                finally
                {
                    Environment.SetEnvironmentVariable("LORNEVIA_SERVICE_STATES", null);
                }

                // Takes whichever of the two log paths described above exists.
                string log = File.Exists(dir.File("c:/temp/x.txt")) ? dir.File("c:/temp/x.txt") : dir.File("c:\\temp\\x.txt");
                // One "StopService" line per argument, in argument order, each followed by any
                // branch message: Beta gets "Service not running." and Gamma, missing from the
                // states file, gets the exception line.
                Assert.Equal(new[]
                {
                    "StopServices started", "StopService Alpha", "StopService Beta", "Service not running.",
                    "StopService Gamma", "Stop Service exception", "StopServices ended."
                }, File.ReadAllLines(log));
                // The stopped service is written back to the states file.
                Assert.Contains("Alpha=Stopped", File.ReadAllLines(dir.File("states.txt")));
            }
        }

        [Fact]
        public void RegistryStoreRestoreStoresAndRestoresValues()
        {
            // A new GUID per run keeps runs from colliding in the per-user registry.
            string keyName = @"Software\LorneviaTests\" + Guid.NewGuid().ToString("N");
            using (var dir = new TempFolder())
            {
                try
                {
                    RegistryKey app = Registry.CurrentUser.CreateSubKey(keyName + @"\App");
                    app.SetValue("Count", 7);
                    app.SetValue("Title", "hello");
                    Registry.CurrentUser.CreateSubKey(keyName + @"\Tree\Sub").SetValue("Depth", 14);
                    // The App key stores three named values, one of which does not exist; the Tree
                    // key is stored recursively, which must reach the Sub subkey and its Depth
                    // value.
                    File.WriteAllText(dir.File("defs.xml"),
                        "<Registry><Key root=\"HKEY_CURRENT_USER\" name=\"" + keyName + "\\App\" action=\"storeValues\">" +
                        "<Value>Count</Value><Value>Title</Value><Value>Missing</Value></Key>" +
                        "<Key root=\"HKEY_CURRENT_USER\" name=\"" + keyName + "\\Tree\" action=\"storeRecursive\"/></Registry>");

                    // "s:" selects store; the output name comes from the definition file's name,
                    // so defs.xml gives defs.Restore.xml beside it.
                    Assert.Equal(0, TempFolder.RunMain("RegistryStoreRestore", "s:" + dir.File("defs.xml")));
                    var stored = new XmlDocument();
                    stored.Load(dir.File("defs.Restore.xml"));
                    // Each stored value records its .NET type name in an attribute; SetValue with
                    // an int gives System.Int32.
                    Assert.Equal("7", stored.SelectSingleNode("//Value[@name='Count' and @type='System.Int32']").InnerText);
                    // A value that is not found is listed under ValuesNotFound as the key path, a
                    // slash and the value name.
                    Assert.Equal(keyName + @"\App/Missing", stored.SelectSingleNode("Registry/ValuesNotFound/Value").InnerText);
                    Assert.Equal("14", stored.SelectSingleNode("//Value[@name='Depth']").InnerText);

                    // A second store keeps the former file as the backup.
                    TempFolder.RunMain("RegistryStoreRestore", "s:" + dir.File("defs.xml"));
                    // The backup name is built from the definition file's name in the same way as
                    // the restore file.
                    Assert.True(File.Exists(dir.File("defs.Restore.Backup.xml")));

                    // Change one value and remove a whole key: restore writes back and creates what is missing.
                    Registry.CurrentUser.OpenSubKey(keyName + @"\App", true).SetValue("Count", 9);
                    Registry.CurrentUser.DeleteSubKeyTree(keyName + @"\Tree");
                    // Restore reads the stored file itself, not the definition file.
                    Assert.Equal(0, TempFolder.RunMain("RegistryStoreRestore", "r:" + dir.File("defs.Restore.xml")));

                    RegistryKey restored = Registry.CurrentUser.OpenSubKey(keyName + @"\App");
                    // Comparing against the int 7 also checks that the value comes back as an
                    // Int32, not as text.
                    Assert.Equal(7, restored.GetValue("Count"));
                    Assert.Equal("hello", restored.GetValue("Title"));
                    // The subtree deleted above is recreated with its value.
                    Assert.Equal(14, Registry.CurrentUser.OpenSubKey(keyName + @"\Tree\Sub").GetValue("Depth"));
                }
                finally
                {
                    // With false, a key that is already gone raises no exception.
                    Registry.CurrentUser.DeleteSubKeyTree(keyName, false);
                }
            }
        }

        [Fact]
        public void AStoreThatFailsKeepsTheFormerRestoreFileAndDoesNotEndWithSuccess()
        {
            string keyName = @"Software\LorneviaTests\" + Guid.NewGuid().ToString("N");
            using (var dir = new TempFolder())
            {
                try
                {
                    Registry.CurrentUser.CreateSubKey(keyName).SetValue("Count", 7);
                    string key = "<Key root=\"HKEY_CURRENT_USER\" name=\"" + keyName + "\"><Value>Count</Value></Key>";
                    File.WriteAllText(dir.File("defs.xml"), "<Registry>" + key + "</Registry>");
                    // The first store succeeds, so there is a former restore file to compare
                    // against.
                    Assert.Equal(0, TempFolder.RunMain("RegistryStoreRestore", "s:" + dir.File("defs.xml")));
                    string former = File.ReadAllText(dir.File("defs.Restore.xml"));

                    // The second Key has no name, so the store stops there.
                    File.WriteAllText(dir.File("defs.xml"), "<Registry>" + key + "<Key root=\"HKEY_CURRENT_USER\"/></Registry>");
                    // A failure may come as a non-zero return or as an exception from Main, which
                    // MethodInfo.Invoke wraps in TargetInvocationException; both count as
                    // non-zero.
                    int code = 0;
                    try { code = TempFolder.RunMain("RegistryStoreRestore", "s:" + dir.File("defs.xml")); }
                    catch (System.Reflection.TargetInvocationException) { code = -1; }

                    Assert.NotEqual(0, code);
                    // The failed store must leave the earlier restore file byte for byte.
                    Assert.Equal(former, File.ReadAllText(dir.File("defs.Restore.xml")));
                }
                finally
                {
                    Registry.CurrentUser.DeleteSubKeyTree(keyName, false);
                }
            }
        }
    }
}
