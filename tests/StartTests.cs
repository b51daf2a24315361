/*
 * Drives component start-up and shutdown from end to end. Recorder components log each lifecycle
 * call into a shared static list, and a sink component collects status messages; the tests compare
 * both lists with the order they expect. Launch writes settings files into a temporary application
 * root, builds a SosComponentLauncher on them and shuts the components down. Manager builds a
 * ComponentManager straight from an XML string. The recorded calls, the messages, MsgLog and the
 * application root are all static, so each run empties or resets them first, and finally blocks
 * reset the log and the root afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Lornevia.ApplicationManagement.LorneviaApplication;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.ComponentManagement.ComponentManager;
using RegistryStoreRestore;
using Xunit;

namespace Lornevia.Tests
{
    /// <summary>
    /// A test component: records each run-control call under the Label of its own configuration
    /// node, throws in Start when told to, and keeps its Label as its persisted state.
    /// </summary>
    public class StartRecorder : IComponentRunControl, IPersistStateDN
    {
        /// <summary>
        /// Shared by every StartRecorder and AsyncStartRecorder in the process, in call order, with
        /// entries such as "A started". Async components add to it from their own threads, so every
        /// access goes through lock (Calls).
        /// </summary>
        public static readonly List<string> Calls = new List<string>();

        /// <summary>
        /// Read from the component's own settings node in LoadConfiguration, and "?" when that node
        /// has no Label. AsyncStartRecorder checks how it ends.
        /// </summary>
        protected string Label;
        private bool _throwInStart;

        public bool LoadConfiguration(IHierarchicalParameterStg stg)
        {
            // The recorded calls show that the node given here is the sibling of Components named
            // after the component, so A gets "A" from <A Label="A"/>.
            Label = stg.GetValue("Label", "?");
            _throwInStart = stg.GetValue("ThrowInStart", false);
            Record("configured");
            return true;
        }

        public bool AcquireServices(IServiceProvider integrator)
        {
            // Records "served" only when the integrator hands out an IComponentLauncher, which
            // both SosComponentLauncher and ComponentManager are expected to do.
            Record(integrator.GetService(typeof(IComponentLauncher)) != null ? "served" : "not served");
            return true;
        }

        public bool Start()
        {
            // Throwing instead of returning false lets a test check that the text "A cannot start"
            // reaches the log while the other components still start.
            if (_throwInStart)
            {
                throw new InvalidOperationException(Label + " cannot start");
            }
            Record("started");
            return true;
        }

        public bool Stop()
        {
            Record("stopped");
            return true;
        }

        public bool ReleaseServices()
        {
            Record("released");
            return true;
        }

        public void LoadState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            // The context must be a parameter storage, and "Saved" holds what SaveState_r wrote,
            // so component B records "B loaded B".
            Record("loaded " + ((IHierarchicalParameterStg)pUnkStateContext).GetValue("Saved", ""));
            result = 0;
        }

        public void SaveState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            ((IHierarchicalParameterStg)pUnkStateContext).SetValue("Saved", Label);
            result = 0;
        }

        protected void Record(string what)
        {
            lock (Calls)
            {
                // Builds the entry under the lock, so entries from async start threads cannot
                // interleave with the test's Take.
                Calls.Add(Label + " " + what);
            }
        }

        public static string[] Take()
        {
            lock (Calls)
            {
                // Copies and clears inside one lock, so a call recorded concurrently lands either
                // in this snapshot or in the next one, never lost.
                string[] calls = Calls.ToArray();
                Calls.Clear();
                return calls;
            }
        }
    }

    /// <summary>A test component that starts asynchronously: finishes after 100 ms, or never when its Label ends in "never".</summary>
    public class AsyncStartRecorder : StartRecorder, IAsyncComponentStartup
    {
        /// <summary>
        /// Returns true at once and finishes on a new thread after 100 ms. It records "started"
        /// before notifying the callback, so the entry is in Calls before the launcher learns the
        /// start is done.
        /// </summary>
        public bool StartAsync(IAsyncComponentStartupCompletionCallback callback)
        {
            // A Label such as "Hung never" returns without ever calling back, so the launcher is
            // left waiting for its timeout.
            if (Label.EndsWith("never"))
            {
                return true;
            }
            new Thread(() =>
            {
                Thread.Sleep(100);
                Record("started");
                callback.NotifyComponentStartupFinished(true);
            }).Start();
            return true;
        }
    }

    /// <summary>A test component that is the status-message sink: keeps every message.</summary>
    public class StartLogSink : IStatusMessageSink3
    {
        /// <summary>
        /// Static so tests can read what the launched sink received without holding the instance
        /// the launcher created; Launch clears it before each run.
        /// </summary>
        public static readonly List<string> Messages = new List<string>();

        public void NotifyNewMessage(string bstrMessage, string bstrSource, int messageType, int flags)
        {
            lock (Messages)
            {
                // Only the text is kept, so tests compare plain messages such as "Start failed for
                // A" directly.
                Messages.Add(bstrMessage);
            }
        }

        public void NotifyNewMessageByID(string bstrMsgIdentifier, string bstrSource, int messageType, string bstrMessage, string bstrAdditionalInfo, int flags)
        {
            lock (Messages)
            {
                // A message logged with an identifier is kept as "identifier text".
                Messages.Add(bstrMsgIdentifier + " " + bstrMessage);
            }
        }
    }

    /// <summary>
    /// The programs' start: SosComponentLauncher (024) reading a configuration under a temporary
    /// application root, and ComponentManager (009) launching its Components section.
    /// </summary>
    public class StartTests
    {
        private const string AppName = "StartTest";
        private const string Recorder = "Lornevia.Tests.dll;Lornevia.Tests.StartRecorder";
        /// <summary>
        /// StartOrder 1 places the sink ahead of the recorder entries, which these launch tests
        /// give 10 and up.
        /// </summary>
        private const string Sink = "<Sink Type=\"Lornevia.Tests.dll;Lornevia.Tests.StartLogSink\" StartOrder=\"1\"/>";

        /// <summary>
        /// A configuration with the given Components entries, and a settings node with a Label for
        /// each of the named components.
        /// </summary>
        private static string Configuration(string components, params string[] labels)
        {
            // Configuration(Entry("A", 10), "A") yields <ApplicationConfiguration><Components><A
            // Type="…" StartOrder="10"/></Components><A Label="A"/></ApplicationConfiguration>,
            // one Label-only settings node per name beside Components.
            return "<ApplicationConfiguration><Components>" + components + "</Components>" +
                string.Concat(labels.Select(l => "<" + l + " Label=\"" + l + "\"/>")) + "</ApplicationConfiguration>";
        }

        private static string Entry(string name, int startOrder)
        {
            // Entry("B", 20) gives <B Type="Lornevia.Tests.dll;Lornevia.Tests.StartRecorder"
            // StartOrder="20"/>, so every entry made here is a StartRecorder.
            return "<" + name + " Type=\"" + Recorder + "\" StartOrder=\"" + startOrder + "\"/>";
        }

        /// <summary>
        /// Runs SosComponentLauncher as the programs do, on Start.xml (and the given other files)
        /// in a temporary root, checks the launch, then shuts the components down and returns the
        /// calls of the shutdown. prepare gets the dynamic configuration's path before the start.
        /// </summary>
        private static string[] Launch(Dictionary<string, string> settingsFiles, string[] commandLine, Action<SosComponentLauncher> check, Action<string> prepare = null, string dynamicConfigurationFile = "StartDynamic.xml")
        {
            // ApplicationRootPath is process-wide, so it is kept here and put back in finally.
            string previousRoot = ApplicationProperties.ApplicationRootPath;
            // A uniquely named folder under the machine's common application data. It lies outside
            // the TempFolder, so finally deletes it separately.
            string dataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "lornevia-start-" + Guid.NewGuid().ToString("N"));
            using (var root = new TempFolder())
            {
                try
                {
                    // The launcher reads Start.xml and any extra files from
                    // <root>/StartTest_Settings.
                    Directory.CreateDirectory(root.File(AppName + "_Settings"));
                    foreach (var file in settingsFiles)
                    {
                        File.WriteAllText(Path.Combine(root.File(AppName + "_Settings"), file.Key), file.Value);
                    }
                    if (prepare != null)
                    {
                        // This is where the dynamic configuration is expected under the data
                        // folder. prepare can note the path or write a file there before the
                        // launcher looks.
                        prepare(Path.Combine(dataFolder, AppName, "ConfigSettings", "StartDynamic.xml"));
                    }
                    ApplicationProperties.ApplicationRootPath = root.Path;
                    MsgLog.Initialize(null);
                    // Discards calls recorded by earlier tests; the result is not needed.
                    StartRecorder.Take();
                    lock (StartLogSink.Messages)
                    {
                        StartLogSink.Messages.Clear();
                    }

                    var arguments = new ApplicationArguments
                    {
                        ApplicationName = AppName,
                        ConfigurationFile = "Start.xml",
                        DynamicConfigurationFile = dynamicConfigurationFile,
                        CommonAppDataFolder = Path.GetFileName(dataFolder)
                    };
                    // The constructor does the whole launch: check runs right after it and already
                    // finds every component configured, served and started.
                    var launcher = new SosComponentLauncher(arguments, new CommandLineInterpreter(commandLine));
                    check(launcher);
                    // Shutdown must succeed. When check has already taken the launch calls, the
                    // list returned next holds only stop and release calls.
                    Assert.True(launcher.ComponentManager.ShutdownComponents());
                    return StartRecorder.Take();
                }
                finally
                {
                    // Clears MsgLog's sink even when the launch or a check throws.
                    MsgLog.Initialize(null);
                    ApplicationProperties.ApplicationRootPath = previousRoot;
                    if (Directory.Exists(dataFolder))
                    {
                        Directory.Delete(dataFolder, true);
                    }
                }
            }
        }

        private static Dictionary<string, string> Files(string startXml)
        {
            return new Dictionary<string, string> { { "Start.xml", startXml } };
        }

        private static string[] Log()
        {
            lock (StartLogSink.Messages)
            {
                // Returns a copy taken under the lock, so asserts can iterate while sink calls
                // still arrive.
                return StartLogSink.Messages.ToArray();
            }
        }

        [Fact]
        public void ServerStartLaunchesTheComponentsInStartOrderAndShutsThemDownInReverse()
        {
            // C has no StartOrder (10000), the missing assembly's entry sits between A and B.
            string config = Configuration(
                "<C Type=\"" + Recorder + "\"/>" + Entry("B", 20) + Sink + Entry("A", 10) +
                "<Missing Type=\"Missing.dll;Lornevia.Missing\" StartOrder=\"15\"/>", "A", "B", "C");
            string[] calls = Launch(Files(config), new string[0], launcher =>
            {
                // Each phase runs for all components before the next begins, in StartOrder A 10, B
                // 20, C 10000. The sink and the missing entry record nothing.
                Assert.Equal(new[]
                {
                    "A configured", "B configured", "C configured",
                    "A served", "B served", "C served",
                    "A started", "B started", "C started"
                }, StartRecorder.Take());
                string[] log = Log();
                // The entry whose assembly cannot be loaded is logged by name and skipped without
                // stopping the launch.
                Assert.Contains("Failed to create instance - Missing", log);
                // Only the start and end of the timing message are compared because the
                // milliseconds vary.
                Assert.Contains(log, m => m.StartsWith("Method timing info ==> \"Start\" took ") && m.EndsWith(" ms for C"));
            });
            // Shutdown also runs in two phases, each in reverse start order: all stop, then all
            // release.
            Assert.Equal(new[]
            {
                "C stopped", "B stopped", "A stopped",
                "C released", "B released", "A released"
            }, calls);
            // Checked after Launch returns because the release timing is logged during the
            // shutdown that Launch runs after check.
            Assert.Contains(Log(), m => m.StartsWith("Method timing info ==> \"ReleaseServices\" took ") && m.EndsWith(" ms for A"));
        }

        [Fact]
        public void AnEntryWithoutTypeOrClassIsSkipped()
        {
            // NoClass has an Assembly but neither Type nor Class, so it is not created even though
            // it has a settings node and the lowest StartOrder.
            string config = Configuration(Entry("A", 10) + "<NoClass Assembly=\"Lornevia.Tests.dll\" StartOrder=\"5\"/>" + Sink, "A", "NoClass");
            Launch(Files(config), new string[0], launcher =>
            {
                Assert.Equal(new[] { "A configured", "A served", "A started" }, StartRecorder.Take());
                Assert.Contains(Log(), m => m.StartsWith("Component launch information is not valid: SystemComponentInfo - Name:NoClass"));
                // An invalid entry is not registered, so looking it up by name returns null.
                Assert.Null(launcher.GetComponentByName("NoClass", typeof(IComponentRunControl).GUID));
            });
        }

        [Fact]
        public void AComponentThatThrowsInStartLeavesTheOthersStarted()
        {
            string config = Configuration(Entry("A", 10) + Entry("B", 20) + Sink, "A", "B")
                .Replace("<A Label=\"A\"/>", "<A Label=\"A\" ThrowInStart=\"true\"/>");
            Launch(Files(config), new string[0], launcher =>
            {
                // A is configured and served like B but never records "started", and B still
                // starts after A's failure.
                Assert.Equal(new[] { "A configured", "B configured", "A served", "B served", "B started" }, StartRecorder.Take());
                string[] log = Log();
                Assert.Contains(log, m => m.Contains("A cannot start"));
                Assert.Contains("Start failed for A", log);
            });
        }

        [Fact]
        public void TheExtraConfigurationOfOptionBIsMergedWithTheConfiguration()
        {
            var files = Files(Configuration(Entry("A", 10) + Sink, "A"));
            files.Add("Extra.xml", Configuration(Entry("B", 20), "B"));
            // Option -b names the extra file in the settings folder. B joins the same phases as A
            // rather than a second pass.
            Launch(files, new[] { "-b:Extra.xml" }, launcher =>
            {
                Assert.Equal(new[] { "A configured", "B configured", "A served", "B served", "A started", "B started" }, StartRecorder.Take());
            });
        }

        [Fact]
        public void WithoutADynamicConfigurationTheConfigurationIsReadFromTheSettingsFolder()
        {
            Launch(Files(Configuration(Entry("A", 10) + Sink, "A")), new string[0], launcher =>
            {
                Assert.Equal(new[] { "A configured", "A served", "A started" }, StartRecorder.Take());
            }, dynamicConfigurationFile: null);
        }

        [Fact]
        public void TheDynamicConfigurationIsCreatedWhenAbsentAndACorruptedOneIsCopiedAside()
        {
            // The A element is never closed, so the file is not well-formed XML.
            const string corrupted = "<ApplicationConfiguration><A Label=\"A\"></ApplicationConfiguration>";
            var files = Files(Configuration(Entry("A", 10) + Sink, "A"));
            // Set by each prepare callback, which runs before the launcher starts, so the checks
            // that follow read that launch's path.
            string dynamicFile = null;
            // In the first run prepare only notes the path, so no file exists yet, and the
            // launcher must create a readable one there.
            Launch(files, new string[0], launcher =>
            {
                Assert.True(File.Exists(dynamicFile));
                Assert.NotNull(XmlStructuredStorage.CreateFromFile(dynamicFile));
            }, file => dynamicFile = file);

            // Each Launch makes a new data folder, so the second run sees only the corrupted file
            // written below.
            Launch(files, new string[0], launcher =>
            {
                Assert.Contains("A started", StartRecorder.Take());
                // The unreadable file is kept beside the new one, with ".Corrupted" added to its
                // name and its text unchanged.
                Assert.Equal(corrupted, File.ReadAllText(dynamicFile + ".Corrupted"));
                Assert.NotNull(XmlStructuredStorage.CreateFromFile(dynamicFile));
            }, file =>
            {
                dynamicFile = file;
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file, corrupted);
            });
        }

        /// <summary>
        /// A ComponentManager on a configuration storage of its own, launching from the bin folder.
        /// </summary>
        private static ComponentManager Manager(string config)
        {
            // Makes the same resets as Launch: no sink left in MsgLog and no stale recorded calls.
            MsgLog.Initialize(null);
            StartRecorder.Take();
            var manager = new ComponentManager();
            manager.InstallationRootCatalog = Path.GetTempPath();
            // The global storage is empty: these tests take every setting from the configuration
            // string.
            manager.GlobalParameterStorage = (IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString("<ApplicationConfiguration/>");
            manager.ConfigurationParameterStorage = (IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString(config);
            return manager;
        }

        [Fact]
        public void ComponentManagerLaunchesByTypeOrAssemblyAndClassAndServesAndPersistsThem()
        {
            // A uses the Type form and B the separate Assembly and Class attributes. UseDatasets
            // is what the IDatasetsAvailability check below relies on.
            string config = Configuration(
                "<A Type=\"" + Recorder + "\" StartOrder=\"10\"/>" +
                "<B Assembly=\"Lornevia.Tests.dll\" Class=\"Lornevia.Tests.StartRecorder\" StartOrder=\"20\"/>", "A", "B")
                .Replace("<Components>", "<Components UseDatasets=\"true\">");
            ComponentManager manager = Manager(config);
            try
            {
                // Both forms name Lornevia.Tests.dll without a folder, so the bin path passed here
                // is where it has to be found.
                Assert.True(manager.LaunchComponents(ApplicationProperties.ApplicationBinPath));
                Assert.Equal(new[] { "A configured", "B configured", "A served", "B served", "A started", "B started" }, StartRecorder.Take());

                Assert.IsType<StartRecorder>(manager.GetComponentByName("B", typeof(IComponentRunControl).GUID));
                // Both components are StartRecorders; asking for the service by that class returns
                // A, not B.
                Assert.Same(manager.GetComponentByName("A", typeof(IComponentRunControl).GUID), manager.GetService(typeof(StartRecorder)));
                Assert.Null(manager.GetComponentByName("C", typeof(IComponentRunControl).GUID));
                // The manager serves itself as the IComponentLauncher, which is why each recorder
                // records "served".
                Assert.Same(manager, manager.GetService(typeof(IComponentLauncher)));
                Assert.True(((IDatasetsAvailability)manager.GetService(typeof(IDatasetsAvailability))).IsDatasetsAvailable);

                var created = manager.CreateComponent<IComponentRunControl>(Path.Combine(ApplicationProperties.ApplicationBinPath, "Lornevia.Tests.dll") + ";Lornevia.Tests.StartRecorder");
                Assert.IsType<StartRecorder>(created);
                // A class name with no assembly part yields null instead of an instance.
                Assert.Null(manager.CreateComponent<IComponentRunControl>("Lornevia.Tests.StartRecorder"));

                // Each component keeps its state under a key named after it.
                var persist = (IPersistStateDN)manager.GetService(typeof(IComponentIntegrator));
                var state = XmlStructuredStorage.CreateFromString("<State/>");
                int result;
                // Saving through the manager puts each component's value under a child key named
                // after it, so B's "Saved" is "B".
                persist.SaveState_r(state, 0, null, out result);
                Assert.Equal(0, result);
                Assert.Equal("B", ((IHierarchicalParameterStg)state).Clone("B").GetValue("Saved", ""));
                // Loading hands each component its own key back, so each reads its own Label.
                persist.LoadState_r(state, 0, null, out result);
                Assert.Equal(new[] { "A loaded A", "B loaded B" }, StartRecorder.Take());
                // A context that is not a parameter storage is refused with result -1.
                persist.LoadState_r("no storage", 0, null, out result);
                Assert.Equal(-1, result);
            }
            finally
            {
                // Runs even when an assert fails, so no component stays started into the next
                // test.
                manager.ShutdownComponents();
            }
            Assert.Equal(new[] { "B stopped", "A stopped", "B released", "A released" }, StartRecorder.Take());
        }

        [Fact]
        public void LaunchGroupsStartInTheirOrderAndWaitForAsyncStartsUntilTheTimeout()
        {
            const string async = "Lornevia.Tests.dll;Lornevia.Tests.AsyncStartRecorder";
            // Groups start by their own StartOrder, 1 to 4, whatever their order in the text.
            // Inside group 1, Early (2) comes before Slow, which has no StartOrder.
            string config = Configuration(
                "<LaunchGroup StartOrder=\"2\">" + Entry("Late", 1) + "</LaunchGroup>" +
                "<LaunchGroup StartOrder=\"1\"><Slow Type=\"" + async + "\"/>" + Entry("Early", 2) + "</LaunchGroup>" +
                "<LaunchGroup StartOrder=\"3\"><Hung Type=\"" + async + "\"/></LaunchGroup>" +
                "<LaunchGroup StartOrder=\"4\">" + Entry("Last", 1) + "</LaunchGroup>", "Late", "Slow", "Early", "Last");
            // Hung's settings node is added here; its Label "Hung never" keeps its StartAsync from
            // ever calling back.
            config = config.Replace("</ApplicationConfiguration>", "<Hung Label=\"Hung never\"/></ApplicationConfiguration>");
            ComponentManager manager = Manager(config);
            try
            {
                var watch = System.Diagnostics.Stopwatch.StartNew();
                Assert.True(manager.LaunchComponents(ApplicationProperties.ApplicationBinPath));
                // At least 10 s shows the launch waited for Hung until a timeout, and under 20 s
                // shows that wait is bounded.
                Assert.InRange(watch.ElapsedMilliseconds, 10000, 20000);
                // Each group configures, serves and starts its members before the next group
                // begins. Hung is served but never started, yet group 4 still runs and the launch
                // returns true.
                Assert.Equal(new[]
                {
                    "Early configured", "Slow configured", "Early served", "Slow served", "Early started", "Slow started",
                    "Late configured", "Late served", "Late started",
                    "Hung never configured", "Hung never served",
                    "Last configured", "Last served", "Last started"
                }, StartRecorder.Take());
                Assert.IsType<AsyncStartRecorder>(manager.GetComponentByName("Slow", typeof(IAsyncComponentStartup).GUID));
                Assert.NotNull(manager.GetService(typeof(AsyncStartRecorder)));
            }
            finally
            {
                manager.ShutdownComponents();
            }
            // Shutdown walks the groups in reverse and finishes each group's stops and releases
            // before the next. Inside group 1 the phases stay separate, Slow before Early.
            Assert.Equal(new[]
            {
                "Last stopped", "Last released", "Hung never stopped", "Hung never released", "Late stopped", "Late released",
                "Slow stopped", "Early stopped", "Slow released", "Early released"
            }, StartRecorder.Take());
        }
    }
}
