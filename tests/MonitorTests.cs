using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.ComponentManagement.ComponentManager;
using Lornevia.SonarCoreStandIns;
using Xunit;

namespace Lornevia.Tests
{
    /// <summary>
    /// The monitor components 014 (PerformanceMonitor), 026 (MemoryMonitor) and 053
    /// (StatusMessageEventLogRouter), launched by ComponentManager from a configuration beside the
    /// core's stand-ins.
    /// </summary>
    public class MonitorTests
    {
        /// <summary>
        /// Each entry's Type is the assembly file and the full type name joined by a semicolon;
        /// StartOrder 0 to 2 are the lowest values used here.
        /// </summary>
        private const string Core =
            "<StatusMessageLogger Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.StatusMessageLogger\" StartOrder=\"0\"/>" +
            "<ParameterServer Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.ParameterServer\" StartOrder=\"1\"/>" +
            "<OptionsManager Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.OptionsManager\" StartOrder=\"2\"/>";

        private const string MemoryMonitorEntry =
            "<MemoryMonitor Type=\"MemoryMonitor.dll;Lornevia.TestComponents.MemoryMonitor\" StartOrder=\"10\"/>";

        private const string PerformanceMonitorEntry =
            "<PerformanceMonitor Type=\"PerformanceMonitor.dll;Lornevia.TestComponents.PerformanceMonitor.PerformanceMonitor\" StartOrder=\"20\"/>";

        private const string RouterEntry =
            "<StatusMessageEventLogRouter Type=\"StatusMessageEventLogRouter.dll;Lornevia.StatusAndDebugMessageManagement.StatusMessageEventLogRouter.StatusMessageEventLogRouter\" StartOrder=\"5\"/>";

        /// <summary>
        /// Runs once, before any test of the class touches the parameter code.
        /// </summary>
        static MonitorTests()
        {
            ParameterAttributeKeys.Supply();
        }

        /// <summary>
        /// Collects the texts of the status messages of the types it was added for.
        /// </summary>
        private sealed class MessageTexts : IStatusMessageEventSink
        {
            /// <summary>
            /// Filled under a lock in NotifyNewMessage; only the message text is kept.
            /// </summary>
            public readonly List<string> Texts = new List<string>();

            public void NotifyNewMessage(IStatusMessage pIStatusMessage)
            {
                lock (Texts)
                {
                    Texts.Add(pIStatusMessage.MessageText);
                }
            }

            public void NotifyMessageAcknowledged(IStatusMessage pIStatusMessage)
            {
            }

            public void NotifyMessageDeleted(IStatusMessage pIStatusMessage)
            {
            }
        }

        private static void WithLaunched(string components, string settings, Action<ComponentManager> test)
        {
            MsgLog.Initialize(null);
            var manager = new ComponentManager();
            manager.InstallationRootCatalog = Path.GetTempPath();
            manager.GlobalParameterStorage = (IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString("<ApplicationConfiguration/>");
            // Settings sit beside Components, for example a PerformanceMonitor element with its
            // Loggers.
            manager.ConfigurationParameterStorage = (IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString(
                "<ApplicationConfiguration><Components>" + Core + components + "</Components>" + settings + "</ApplicationConfiguration>");
            try
            {
                // A failed launch fails the test before its body runs, and ShutdownComponents
                // still runs in finally.
                Assert.True(manager.LaunchComponents(ApplicationProperties.ApplicationBinPath));
                test(manager);
            }
            finally
            {
                manager.ShutdownComponents();
                MsgLog.Initialize(null);
            }
        }

        private static MessageTexts FollowDebugMessages(ComponentManager manager)
        {
            var texts = new MessageTexts();
            ((IStatusMessageLogger)manager.GetService(typeof(IStatusMessageLogger))).AddEventClient(texts, (uint)MessageType.Debug, null);
            return texts;
        }

        private static void Set(ComponentManager manager, string path, object value)
        {
            int result = 0;
            ((IParameterServerDN)manager.GetService(typeof(IParameterServer))).SetParameterNC_r(path, value, ref result);
            Assert.Equal(0, result);
        }

        [Fact]
        public void PerformanceMonitorLogsEachChangeOfItsLoggersAndOfItsOwnLogPoints()
        {
            const string settings =
                "<PerformanceMonitor><Loggers>" +
                "<Logger Name=\"Period\" Path=\"MemoryMonitor/Period\" Source=\"Local\" Description=\"ms\"/>" +
                "<Logger Name=\"MemoryType\" Path=\"MemoryMonitor/MemoryType\" Source=\"Local\" Description=\"index\"/>" +
                "</Loggers></PerformanceMonitor>";
            WithLaunched(MemoryMonitorEntry + PerformanceMonitorEntry, settings, manager =>
            {
                MessageTexts log = FollowDebugMessages(manager);

                // Switching logging on first writes the header: an empty field, Time, then the
                // logger names in configured order.
                Set(manager, "PerformanceMonitor/Logging", 1);
                Assert.Equal(";Time;Period;MemoryType;", log.Texts[0]);

                // Each change gives a line of every logger's value and a line of their previous
                // values, in which the unchanged loggers keep their current value.
                Set(manager, "MemoryMonitor/Period", 1000);
                Assert.StartsWith("This Output: ", log.Texts[log.Texts.Count - 2]);
                // MemoryType has not been set yet, so its initial value 8 is logged beside the new
                // Period.
                Assert.Equal("1000;8;", Values(log.Texts[log.Texts.Count - 2]));
                Assert.StartsWith("Previous Output: ", log.Texts[log.Texts.Count - 1]);
                Assert.EndsWith(";8;", log.Texts[log.Texts.Count - 1]);
                // Index of the first line the next change will add, since each change appends a
                // current and a previous line.
                int next = log.Texts.Count;
                Set(manager, "MemoryMonitor/MemoryType", 3);
                Assert.Equal("1000;3;", Values(log.Texts[next]));
                // Period did not change this time, so the previous line carries its current value
                // 1000.
                Assert.StartsWith("1000;", Values(log.Texts[next + 1]));

                var monitor = (IPerformanceMonitor)manager.GetService(typeof(IPerformanceMonitor));
                // Adding a log point appends a column and writes the header again.
                Assert.True(monitor.AddLogPoint("Pings", "count", "Changes"));
                Assert.Equal(";Time;Period;MemoryType;Pings;", log.Texts.Last());
                Assert.True(monitor.UpdateLogPoint("Pings", 0, 42));
                Assert.Equal("1000;3;42;", Values(log.Texts.Last(t => t.StartsWith("This Output: "))));
                Assert.True(monitor.RemoveLogPoint("Pings"));
                // After removal the name is unknown, so both the update and a second remove report
                // false.
                Assert.False(monitor.UpdateLogPoint("Pings", 0, 43));
                Assert.False(monitor.RemoveLogPoint("Pings"));
            });
        }

        [Fact]
        public void APerformanceLoggerOnAMissingParameterLogsInvalidBesideTheOthers()
        {
            const string settings =
                "<PerformanceMonitor><Loggers>" +
                "<Logger Name=\"Period\" Path=\"MemoryMonitor/Period\" Source=\"Local\"/>" +
                "<Logger Name=\"Gone\" Path=\"MemoryMonitor/NoSuchParameter\" Source=\"Local\"/>" +
                "</Loggers></PerformanceMonitor>";
            WithLaunched(MemoryMonitorEntry + PerformanceMonitorEntry, settings, manager =>
            {
                MessageTexts log = FollowDebugMessages(manager);

                Set(manager, "PerformanceMonitor/Logging", 1);
                Set(manager, "MemoryMonitor/Period", 2000);

                // The missing parameter's column reads Invalid while Period's value is still
                // logged.
                Assert.Equal("2000;Invalid;", Values(log.Texts.Last(t => t.StartsWith("This Output: "))));
                // The failed subscription is reported as its own debug message, ending with the
                // parameter path.
                Assert.Contains(log.Texts, t => t.StartsWith("Subscription failed") && t.EndsWith("MemoryMonitor/NoSuchParameter"));
            });
        }

        /// <summary>
        /// The logged values of a change line "...: ParameterChange;time;v1;v2;...".
        /// </summary>
        private static string Values(string line)
        {
            // For "This Output: ParameterChange;t;1000;8;" the fields are the prefix, t, 1000, 8
            // and an empty last one; skipping two gives 1000;8;.
            string[] fields = line.Split(';');
            return string.Join(";", fields.Skip(2));
        }

        /// <summary>
        /// The log folders that MemoryMonitor starts under the common application data folder.
        /// </summary>
        private static string MemoryLogRoot(string applicationName)
        {
            // MemoryMonitor writes its .MemLog files below this folder; the tests afterwards
            // delete its parent, the per-application folder.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Lornevia", applicationName, "Log");
        }

        [Fact]
        public void MemoryMonitorPublishesReadingsOnItsTimerAndWritesTheLogFile()
        {
            string previousName = ApplicationProperties.ApplicationName;
            // A unique name gives a fresh log folder, so exactly one log file can be found later.
            ApplicationProperties.ApplicationName = "MonitorTests" + Guid.NewGuid().ToString("N");
            string logRoot = MemoryLogRoot(ApplicationProperties.ApplicationName);
            try
            {
                WithLaunched(MemoryMonitorEntry, string.Empty, manager =>
                {
                    var current = new DoubleParameterProxy();
                    var delta = new DoubleParameterProxy();
                    var readings = new List<double>();
                    // Every change of the current-usage value is recorded, in the order it
                    // arrives.
                    current.ValueChangeEvent += (sender, args) => { lock (readings) { readings.Add((double)args.parameterValue); } };
                    var set = new ParameterProxySet(manager.GetService(typeof(IParameterServer)));
                    set.Add(current.Initialize("MemoryMonitor/CurrentMemoryUsage"));
                    set.Add(delta.Initialize("MemoryMonitor/DeltaMemoryUsage"));
                    set.Subscribe("Local");

                    // A 20 ms period with Debug 1 makes the monitor read on its timer and write
                    // the log file.
                    Set(manager, "MemoryMonitor/Period", 20);
                    Set(manager, "MemoryMonitor/Debug", 1);
                    var stopwatch = Stopwatch.StartNew();
                    var held = new List<byte[]>();
                    // Waits at most 20 seconds for more than three readings and a nonzero delta.
                    while (stopwatch.ElapsedMilliseconds < 20000 && !(readings.Count > 3 && delta.GetValue() != 0))
                    {
                        // Touched memory makes the working set grow between readings (at most 200 MB).
                        if (held.Count < 50)
                        {
                            // 4 << 20 is 4,194,304 bytes; writing one byte per 4096-byte page
                            // brings every page into the working set.
                            var block = new byte[4 << 20];
                            for (int i = 0; i < block.Length; i += 4096)
                            {
                                block[i] = 1;
                            }
                            held.Add(block);
                        }
                        Thread.Sleep(30);
                    }
                    // Debug 0 stops the readings, which the end of the test checks.
                    Set(manager, "MemoryMonitor/Debug", 0);
                    // Keeps the blocks reachable until the readings are done.
                    GC.KeepAlive(held);

                    Assert.True(current.GetValue() > 0);
                    Assert.NotEqual(0.0, delta.GetValue());
                    Assert.Equal(current.GetValue() - readings[1], delta.GetValue());
                    // Single fails if the folder holds no log file or more than one.
                    string file = Directory.GetFiles(logRoot, "*.MemLog", SearchOption.AllDirectories).Single();
                    Assert.StartsWith(Environment.MachineName + ".", Path.GetFileName(file));
                    string[] lines = File.ReadAllLines(file);
                    Assert.Equal("Time;MemoryType;CurrentMemorySize;DeltaMemorySize", lines[0]);
                    Assert.True(lines.Length > 3);
                    Assert.All(lines.Skip(1), line => Assert.Equal("WorkingSet64", line.Split(';')[1]));
                    // The last line's CurrentMemorySize equals the proxy's final value, printed in
                    // invariant culture.
                    Assert.Equal(current.GetValue().ToString(System.Globalization.CultureInfo.InvariantCulture), lines.Last().Split(';')[2]);

                    // Stopped: no further readings.
                    int count = readings.Count;
                    // 100 ms is five 20 ms periods, long enough for a reading to appear if the
                    // timer still ran.
                    Thread.Sleep(100);
                    Assert.Equal(count, readings.Count);
                    set.Terminate();
                });
            }
            finally
            {
                ApplicationProperties.ApplicationName = previousName;
                if (Directory.Exists(Path.GetDirectoryName(logRoot)))
                {
                    Directory.Delete(Path.GetDirectoryName(logRoot), true);
                }
            }
        }

        /// <summary>
        /// The workspace's ping controller, served as a component: Ping raises PingExecuted as
        /// each executed ping does.
        /// </summary>
        public class PingWorkspace : IComponentRunControl, IWorkspaceDataModel, IServiceRepository, IPingInfoController
        {
            /// <summary>
            /// Set by the constructor so the test can reach the instance that ComponentManager
            /// creates from the configuration.
            /// </summary>
            public static PingWorkspace Current;

            public PingWorkspace()
            {
                Current = this;
            }

            public event EventHandler ConfigurationLoaded;
            public event EventHandler ServicesAcquired;
            public event EventHandler ServicesRelease;
            public event ActiveSourceApplicationChangedHandler ActiveSourceApplicationChanged;
            public event EventHandler<PaletteEventArgs> PaletteEvent;
            public event EventHandler<OperationEventArgs> OperationEvent;
            public event EventHandler<PingInfoEventArgs> PingInfoEvent;
            public event EventHandler PingExecuted;

            public IServiceProvider Integrator { get; private set; }
            public IServiceRepository ServiceRepository { get { return this; } }
            public System.Windows.Threading.Dispatcher Dispatcher { get { return null; } }
            public IPingInfoController PingInfoController { get { return this; } }
            public Lornevia.TopsideApiInterfaces.OwnShip.INavigationAndMotion Nav { get { return null; } }
            public Lornevia.TopsideApiInterfaces.OwnShip.IPhysicalConfiguration PhysConf { get { return null; } }

            public void Ping()
            {
                PingExecuted?.Invoke(this, EventArgs.Empty);
            }

            public void EmitPaletteEvent()
            {
            }

            public OperationMode GetOperationMode()
            {
                return default(OperationMode);
            }

            public void Register<T>(T service)
            {
                throw new NotSupportedException();
            }

            public T Resolve<T>()
            {
                // Serves only itself: each interface this class implements yields this object, and
                // every other type yields its default.
                return this is T ? (T)(object)this : default(T);
            }

            public bool LoadConfiguration(IHierarchicalParameterStg stg) { return true; }
            /// <summary>
            /// Keeps the integrator it receives; the other lifecycle steps just report success.
            /// </summary>
            public bool AcquireServices(IServiceProvider integrator) { Integrator = integrator; return true; }
            public bool Start() { return true; }
            public bool Stop() { return true; }
            public bool ReleaseServices() { return true; }
        }

        [Fact]
        public void MemoryMonitorStartedPingBasedReadsOncePerPingAndNotOnItsTimer()
        {
            string previousName = ApplicationProperties.ApplicationName;
            ApplicationProperties.ApplicationName = "MonitorTests" + Guid.NewGuid().ToString("N");
            string logRoot = MemoryLogRoot(ApplicationProperties.ApplicationName);
            // The + separates the nested class from its outer class in the full type name;
            // StartOrder 3 is below MemoryMonitor's 10.
            const string workspace = "<Workspace Type=\"Lornevia.Tests.dll;Lornevia.Tests.MonitorTests+PingWorkspace\" StartOrder=\"3\"/>";
            try
            {
                WithLaunched(workspace + MemoryMonitorEntry, string.Empty, manager =>
                {
                    Set(manager, "MemoryMonitor/Period", 10);
                    // With Debug 2 readings follow pings; the 100 ms wait covers ten 10 ms periods
                    // in which no timer reading may appear.
                    Set(manager, "MemoryMonitor/Debug", 2);
                    Thread.Sleep(100);
                    PingWorkspace.Current.Ping();
                    PingWorkspace.Current.Ping();
                    PingWorkspace.Current.Ping();
                    Set(manager, "MemoryMonitor/Debug", 0);
                    // Comes after Debug was switched off, so it must not add a line.
                    PingWorkspace.Current.Ping();

                    string file = Directory.GetFiles(logRoot, "*.MemLog", SearchOption.AllDirectories).Single();
                    string[] lines = File.ReadAllLines(file);
                    // The header plus one line for each of the three pings made while Debug was 2.
                    Assert.Equal(4, lines.Length);
                    // Field 3 is DeltaMemorySize, which is 0 on the first ping-based reading.
                    Assert.Equal("0", lines[1].Split(';')[3]);
                });
            }
            finally
            {
                ApplicationProperties.ApplicationName = previousName;
                if (Directory.Exists(Path.GetDirectoryName(logRoot)))
                {
                    Directory.Delete(Path.GetDirectoryName(logRoot), true);
                }
            }
        }

        [Fact]
        public void MemoryMonitorSavesAndLoadsPeriodAndMemoryType()
        {
            WithLaunched(MemoryMonitorEntry, string.Empty, manager =>
            {
                // The component integrator service is what persists component state here.
                var persist = (IPersistStateDN)manager.GetService(typeof(IComponentIntegrator));
                var state = XmlStructuredStorage.CreateFromString("<State/>");
                int result;
                Set(manager, "MemoryMonitor/Period", 250);
                Set(manager, "MemoryMonitor/MemoryType", 6);
                persist.SaveState_r(state, 0, null, out result);
                Assert.Equal(0, result);
                // The saved values sit under a MemoryMonitor element of the state document.
                IHierarchicalParameterStg saved = ((IHierarchicalParameterStg)state).Clone("MemoryMonitor");
                Assert.Equal(250, saved.GetValue("Period", 0));
                Assert.Equal(6, saved.GetValue("MemoryType", 0));

                Set(manager, "MemoryMonitor/Period", 900);
                Set(manager, "MemoryMonitor/MemoryType", 1);
                // Loading the saved state must bring back 250 and 6 over the 900 and 1 just set.
                persist.LoadState_r(state, 0, null, out result);
                var period = new IntParameterProxy();
                var memoryType = new IntParameterProxy();
                var set = new ParameterProxySet(manager.GetService(typeof(IParameterServer)));
                set.Add(period.Initialize("MemoryMonitor/Period"));
                set.Add(memoryType.Initialize("MemoryMonitor/MemoryType"));
                set.Subscribe("Local");
                Assert.Equal(250, period.GetValue());
                Assert.Equal(6, memoryType.GetValue());
                set.Terminate();
            });
        }

        /// <summary>
        /// Mono's EventLog keeps a local log in the folder named by MONO_EVENTLOG_TYPE (read at each
        /// use): "local:&lt;folder&gt;".
        /// </summary>
        private static void WithLocalEventLog(Action<string> test)
        {
            // Kept so the finally block can restore it; restoring null removes the variable again.
            string previous = Environment.GetEnvironmentVariable("MONO_EVENTLOG_TYPE");
            string folder = Path.Combine(Path.GetTempPath(), "lornevia-eventlog-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + folder);
            try
            {
                test(folder);
            }
            finally
            {
                Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", previous);
                if (Directory.Exists(folder))
                {
                    Directory.Delete(folder, true);
                }
            }
        }

        private static List<EventLogEntry> EntriesOf(string source)
        {
            // Opens the Application log of the store that MONO_EVENTLOG_TYPE selects and keeps
            // entries of one source.
            using (var log = new EventLog("Application"))
            {
                return log.Entries.Cast<EventLogEntry>().Where(e => e.Source == source).ToList();
            }
        }

        /// <summary>
        /// The source the router logs under is read as ProductGroupId, " - " and ProductName, so G7
        /// and P7 give "G7 - P7".
        /// </summary>
        private const string Product = "<OptionsManager ProductName=\"P7\" ProductGroupId=\"G7\" MarketSegment=\"\"/>";

        [Fact]
        public void StatusMessageEventLogRouterWritesAWarningButNoDebugMessageToTheEventLog()
        {
            WithLocalEventLog(folder => WithLaunched(RouterEntry, Product, manager =>
            {
                // Without a MessageCodes2Route setting the warning is written and the debug
                // message is not.
                MsgLog.LogWarningMessage("transducer warm");
                MsgLog.LogDebugMessage("ping 12 done");

                List<EventLogEntry> entries = EntriesOf("G7 - P7");
                Assert.Equal(new[] { "transducer warm" }, entries.Select(e => e.Message));
                Assert.Equal(EventLogEntryType.Warning, entries[0].EntryType);
            }));
        }

        [Fact]
        public void StatusMessageEventLogRouterRoutesOnlyTheConfiguredMessageCodes()
        {
            // With MessageCodes2Route set, the warning that the previous test saw written must
            // stay out, while the error is written.
            const string settings = Product + "<StatusMessageEventLogRouter MessageCodes2Route=\"2\"/>";
            WithLocalEventLog(folder => WithLaunched(RouterEntry, settings, manager =>
            {
                MsgLog.LogWarningMessage("transducer warm");
                MsgLog.LogErrorMessage("no transducer");

                List<EventLogEntry> entries = EntriesOf("G7 - P7");
                Assert.Equal(new[] { "no transducer" }, entries.Select(e => e.Message));
                Assert.Equal(EventLogEntryType.Error, entries[0].EntryType);
            }));
        }
    }
}
