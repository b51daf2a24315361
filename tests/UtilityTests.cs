/*
 * Exercises the shared utility code. XmlStructuredStorage is tested for loading, merging a static
 * configuration with a dynamic one under MergeRules, navigating and writing keys, and saving.
 * MsgLog is tested for delivering messages to a status sink both directly and through an NLog
 * target. CyclicTimer must call subscribers at their own periods, and Instantiator must create a
 * class from an assembly file. MsgLog's sink and NLog's configuration are process-wide, so tests
 * that set either restore it in finally.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Timers;
using NLog;
using NLog.Config;
using Xunit;

namespace Lornevia.Tests
{
    public class UtilityTests
    {
        /// <summary>Records what reaches the status-message sink.</summary>
        private sealed class RecordingStatusSink : IStatusMessageSink3
        {
            /// <summary>
            /// Entries read "Type: text" for plain messages and "Type id flags: text+info" for
            /// identified ones, so tests can assert the whole formatted line.
            /// </summary>
            public readonly List<string> Messages = new List<string>();

            public void NotifyNewMessage(string bstrMessage, string bstrSource, int messageType, int flags)
            {
                lock (Messages)
                    Messages.Add((MessageType)messageType + ": " + bstrMessage);
            }

            public void NotifyNewMessageByID(string bstrMsgIdentifier, string bstrSource, int messageType, string bstrMessage, string bstrAdditionalInfo, int flags)
            {
                lock (Messages)
                    Messages.Add((MessageType)messageType + " " + bstrMsgIdentifier + " " + flags + ": " + bstrMessage + bstrAdditionalInfo);
            }
        }

        /// <summary>An integrator that serves only the status-message sink.</summary>
        private sealed class SinkIntegrator : IServiceProvider
        {
            private readonly object _sink;

            public SinkIntegrator(object sink)
            {
                _sink = sink;
            }

            /// <summary>
            /// Lets MsgLog.Initialize take a service provider instead of the sink itself; any other
            /// service request gets null.
            /// </summary>
            public object GetService(Type serviceType)
            {
                return serviceType == typeof(IStatusMessageSink3) ? _sink : null;
            }
        }

        /// <summary>
        /// Backslash-separated key path of the parent whose License children a rule pairs by their
        /// Code attribute.
        /// </summary>
        private const string OptionsPath = @"ApplicationConfiguration\OptionsManager\InstalledOptions";

        /// <summary>
        /// Reads the file afresh from disk, so asserts see what was saved rather than what is in
        /// memory.
        /// </summary>
        private static XmlDocument LoadXml(string file)
        {
            var doc = new XmlDocument();
            doc.Load(file);
            return doc;
        }

        [Fact]
        public void ConfigurationIsMergedWithTheDynamicOneWhichKeepsTheChanges()
        {
            using (var dir = new TempFolder())
            {
                File.WriteAllText(dir.File("static.xml"),
                    "<ApplicationConfiguration><OptionsManager><InstalledOptions><License Code=\"A\"/></InstalledOptions></OptionsManager>" +
                    "<Sounder Range=\"100\"/></ApplicationConfiguration>");
                File.WriteAllText(dir.File("dynamic.xml"),
                    "<ApplicationConfiguration><OptionsManager><InstalledOptions><License Code=\"B\"/></InstalledOptions></OptionsManager></ApplicationConfiguration>");
                string error;
                XmlStructuredStorage config = XmlStructuredStorage.CreateFromFile(dir.File("static.xml"), out error);
                XmlStructuredStorage dynamic = XmlStructuredStorage.CreateFromFile(dir.File("dynamic.xml"), out error);

                // Append with Code as identity keeps License A from the static file and License B
                // from the dynamic one side by side.
                var rules = new List<MergeRule> { new MergeRule(OptionsPath, "License", "Code", NodeMergeModeEnum.Append) };
                Assert.True(config.Merge(dynamic, rules, out error), error);
                // From here on, with AutoSaveChanges set, each change is also written into the
                // dynamic storage and at once to dynamic.xml.
                config.SetAssociatedWriteOnlyStorage(dynamic);
                ((IXmlStorageControl)config).AutoSaveChanges = 1;

                // Navigate, read and write.
                Assert.True(config.EnterKey("Sounder"));
                Assert.Equal(100, config.GetLongValue("Range", 0));
                // Range came from static.xml, yet the new value 250 shows up in dynamic.xml below.
                config.SetLongValue("Range", 250);
                Assert.Equal(250, config.GetLongValue("Range", 0));
                config.LeaveKey();

                config.EnterKey("OptionsManager");
                config.EnterKey("InstalledOptions");
                var licences = new List<XmlStructuredStorage>();
                // GetFirstKey and GetNextKey walk the children of the current key and end with
                // null or an empty name.
                for (string key = config.GetFirstKey(); !string.IsNullOrEmpty(key); key = config.GetNextKey())
                    licences.Add((XmlStructuredStorage)config.OpenKey(key));
                // After the merge the static entries come first, then the appended dynamic ones.
                Assert.Equal(new[] { "A", "B" }, licences.Select(l => l.GetStrValue("Code", null)));

                // A change to the licence that came from the dynamic configuration is saved into its file.
                licences[1].SetStrValue("Expires", "2030");

                XmlDocument dynamicFile = LoadXml(dir.File("dynamic.xml"));
                Assert.Equal("2030", dynamicFile.SelectSingleNode("//License[@Code='B']/@Expires").Value);
                Assert.Equal("250", dynamicFile.SelectSingleNode("/ApplicationConfiguration/Sounder/@Range").Value);
                Assert.DoesNotContain("Expires", File.ReadAllText(dir.File("static.xml")));

                // A storage made from a string or empty is saved only when asked.
                XmlStructuredStorage global = XmlStructuredStorage.CreateFromString("<ApplicationConfiguration/>");
                global.SetStrValue("AppName", "Server");
                // Save with no argument returns the XML as text, including the value just set.
                Assert.Contains("AppName=\"Server\"", global.Save());
                XmlStructuredStorage empty = XmlStructuredStorage.CreateEmpty();
                // Writes the file once. The value set next is not in it until SaveNow, which
                // writes to the same file.
                empty.Save(dir.File("empty.xml"));
                empty.SetStrValue("Kept", "1");
                Assert.Null(LoadXml(dir.File("empty.xml")).DocumentElement.Attributes["Kept"]);
                string saveError;
                ((IXmlStorageControl)empty).SaveNow(out saveError);
                Assert.Equal("1", LoadXml(dir.File("empty.xml")).DocumentElement.Attributes["Kept"].Value);
            }
        }

        [Fact]
        public void MergeOfChildrenThatCannotBeToldApartFailsWithoutARule()
        {
            const string twoLicences = "<ApplicationConfiguration><OptionsManager><InstalledOptions><License Code=\"A\"/><License Code=\"B\"/>" +
                                       "</InstalledOptions></OptionsManager></ApplicationConfiguration>";
            XmlStructuredStorage config = XmlStructuredStorage.CreateFromString(twoLicences);
            string error;
            // Without a rule, the two License children cannot be paired with the other side's. The
            // merge fails, and the error names the element.
            Assert.False(config.Merge(XmlStructuredStorage.CreateFromString(twoLicences), null, out error));
            Assert.Contains("License", error);

            var rules = new List<MergeRule> { new MergeRule(OptionsPath, "License", "Code", NodeMergeModeEnum.Append) };
            config = XmlStructuredStorage.CreateFromString(twoLicences);
            // With Code as identity, A meets A and B meets B, so the count stays 2 instead of
            // doubling.
            Assert.True(config.Merge(XmlStructuredStorage.CreateFromString(twoLicences), rules, out error), error);
            Assert.Equal(2, config.Document.SelectNodes("//License").Count);

            // A child added whole through its MergeOperation leaves the rules in force for the children after it.
            const string sensorsFirst = "<ApplicationConfiguration><Sensors MergeOperation=\"AddNodeTree\"><Gps/></Sensors><OptionsManager><InstalledOptions>" +
                                        "<License Code=\"A\"/><License Code=\"B\"/></InstalledOptions></OptionsManager></ApplicationConfiguration>";
            config = XmlStructuredStorage.CreateFromString(sensorsFirst);
            // Sensors is added whole and comes before OptionsManager, so the License rule must
            // still hold after it, keeping the count at 2.
            Assert.True(config.Merge(XmlStructuredStorage.CreateFromString(sensorsFirst), rules, out error), error);
            Assert.Equal(2, config.Document.SelectNodes("//License").Count);
        }

        [Fact]
        public void WildcardRuleMergesChildrenWithTheSameIdentityAndAppendsTheOthers()
        {
            XmlStructuredStorage config = XmlStructuredStorage.CreateFromString(
                "<ApplicationConfiguration><TransceiverMgr><InstalledTransceivers><GPT1><FrequencyPar Frequency=\"38000\" Power=\"2000\"/>" +
                "</GPT1></InstalledTransceivers></TransceiverMgr></ApplicationConfiguration>");
            XmlStructuredStorage dynamic = XmlStructuredStorage.CreateFromString(
                "<ApplicationConfiguration><TransceiverMgr><InstalledTransceivers><GPT1><FrequencyPar Frequency=\"38000\" Gain=\"25\"/>" +
                "<FrequencyPar Frequency=\"120000\"/></GPT1></InstalledTransceivers></TransceiverMgr></ApplicationConfiguration>");
            var rules = new List<MergeRule>
            {
                new MergeRule(@"ApplicationConfiguration\TransceiverMgr\InstalledTransceivers\*", "FrequencyPar", "Frequency", NodeMergeModeEnum.Append)
            };

            string error;
            Assert.True(config.Merge(dynamic, rules, out error), error);

            // The two 38000 entries share their Frequency and merge: Power stays from the static
            // side and Gain comes from the dynamic one. The 120000 entry has no match and is
            // appended second.
            XmlNodeList pars = config.Document.SelectNodes("//GPT1/FrequencyPar");
            Assert.Equal(2, pars.Count);
            Assert.Equal("2000", pars[0].Attributes["Power"].Value);
            Assert.Equal("25", pars[0].Attributes["Gain"].Value);
            Assert.Equal("120000", pars[1].Attributes["Frequency"].Value);
        }

        [Fact]
        public void CorruptedConfigurationFileReportsItsErrors()
        {
            var sink = new RecordingStatusSink();
            using (var dir = new TempFolder())
            {
                MsgLog.Initialize(sink);
                try
                {
                    // Sounder is never closed, so the file is not well-formed.
                    File.WriteAllText(dir.File("broken.xml"), "<ApplicationConfiguration><Sounder Range=\"1\"></ApplicationConfiguration>");
                    string error;
                    Assert.Null(XmlStructuredStorage.CreateFromFile(dir.File("broken.xml"), out error));
                    Assert.Contains("broken.xml", error);
                    // Besides returning the error, the failure is logged as an Error that names
                    // LoadFile and the XmlException.
                    Assert.Contains(sink.Messages, m => m.StartsWith("Error: Exception during LoadFile(") && m.Contains("XmlException"));
                    Assert.Null(XmlStructuredStorage.CreateFromString(File.ReadAllText(dir.File("broken.xml"))));
                    Assert.Contains(sink.Messages, m => m.Contains("Failed to load xml string"));

                    // A missing file also gives null, with an error that names it.
                    Assert.Null(XmlStructuredStorage.CreateFromFile(dir.File("absent.xml"), out error));
                    Assert.Contains("absent.xml", error);
                }
                finally
                {
                    // Removes this sink from MsgLog so later tests do not write into it.
                    MsgLog.Initialize(null);
                }
            }
        }

        [Fact]
        public void ASaveThatFailsIsReportedToTheCaller()
        {
            using (var dir = new TempFolder())
            {
                XmlStructuredStorage config = XmlStructuredStorage.CreateFromString("<ApplicationConfiguration><Sounder Range=\"1\"/></ApplicationConfiguration>");
                // Saving into a folder that does not exist returns false instead of throwing.
                Assert.False(config.Save(Path.Combine(dir.File("absent"), "config.xml")));
                Assert.True(config.Save(dir.File("config.xml")));
            }
        }

        [Fact]
        public void MessagesReachTheStatusSinkDirectlyAndThroughTheNLogTarget()
        {
            var sink = new RecordingStatusSink();
            MsgLog.Initialize(new SinkIntegrator(sink));
            LoggingConfiguration previous = LogManager.Configuration;
            try
            {
                Assert.True(MsgLog.IsOk);
                var config = new LoggingConfiguration();
                // One rule for all levels sends every NLog event to MsgLogTarget, which passes it
                // on to MsgLog.
                config.AddRuleForAllLevels(new MsgLogTarget());
                LogManager.Configuration = config;

                LogManager.GetLogger("Library").Info("from NLog");
                MsgLog.LogWarningMessage("direct");
                MsgLog.LogWarningMessageByID("AAA1", "Error reading configuration file", ": x.xml");
                // The arguments true, false arrive as flags 1, and the sink joins the two texts
                // into "Bottom Alarm: 12 m".
                MsgLog.LogOperationalAlarmMessageByID("BCJ1", "Bottom Alarm: ", "12 m", true, false);

                // NLog's Info arrives as Information; identified messages show type, identifier
                // and flags before the joined text.
                Assert.Equal(new[]
                {
                    "Information: from NLog", "Warning: direct", "Warning AAA1 0: Error reading configuration file: x.xml",
                    "OperationalAlarm BCJ1 1: Bottom Alarm: 12 m"
                }, sink.Messages);
            }
            finally
            {
                LogManager.Configuration = previous;
                MsgLog.Initialize(null);
            }
        }

        [Fact]
        public void NLogLevelsWithoutAMessageTypeOfTheirOwnAreMapped()
        {
            var sink = new RecordingStatusSink();
            MsgLog.Initialize(sink);
            LoggingConfiguration previous = LogManager.Configuration;
            try
            {
                var config = new LoggingConfiguration();
                config.AddRuleForAllLevels(new MsgLogTarget());
                LogManager.Configuration = config;

                Logger logger = LogManager.GetLogger("Library");
                logger.Fatal("fatal");
                logger.Trace("trace");

                // Fatal is mapped to Error and Trace to Maintenance.
                Assert.Equal(new[] { "Error: fatal", "Maintenance: trace" }, sink.Messages);
            }
            finally
            {
                LogManager.Configuration = previous;
                MsgLog.Initialize(null);
            }
            // After Initialize(null) MsgLog reports not OK, and logging still returns without a
            // sink.
            Assert.False(MsgLog.IsOk);
            MsgLog.LogErrorMessage("without a sink");
        }

        private sealed class CountingCallback : ICallback<int>
        {
            /// <summary>
            /// Filled from the timer's thread and read by the test after Dispose.
            /// </summary>
            public readonly List<int> Received = new List<int>();

            public void Callback(int data)
            {
                lock (Received)
                    Received.Add(data);
            }
        }

        [Fact]
        public void CyclicTimerCallsEachCallbackAtItsPeriod()
        {
            // The base tick is 100 ms, and each callback added below fires at its own period, a
            // multiple of the tick.
            var timer = new CyclicTimer<int>(TimeSpan.FromMilliseconds(100));
            var fast = new CountingCallback();
            var slow = new CountingCallback();
            timer.AddCallback(TimeSpan.FromMilliseconds(100), fast);
            timer.AddCallback(TimeSpan.FromMilliseconds(400), slow);
            // Sets the value every callback receives, 7 here.
            timer.ReceiveData(7);
            timer.Start();
            Thread.Sleep(1050);
            timer.Dispose();

            // Both are called at the start, then every 100 ms and every 400 ms.
            Assert.InRange(fast.Received.Count, 6, 12);
            Assert.InRange(slow.Received.Count, 2, 4);
            Assert.All(fast.Received, data => Assert.Equal(7, data));
        }

        private sealed class ThrowingOnceCallback : ICallback<int>
        {
            public int Calls;

            public void Callback(int data)
            {
                // Throws on the second call only; later calls keep counting.
                if (++Calls == 2)
                    throw new InvalidOperationException("subscriber gone");
            }
        }

        [Fact]
        public void CyclicTimerGoesOnAfterACallbackThrows()
        {
            var timer = new CyclicTimer<int>(TimeSpan.FromMilliseconds(100));
            var failing = new ThrowingOnceCallback();
            var counting = new CountingCallback();
            timer.AddCallback(TimeSpan.FromMilliseconds(100), failing);
            timer.AddCallback(TimeSpan.FromMilliseconds(100), counting);
            timer.Start();
            Thread.Sleep(1050);
            timer.Dispose();

            // The first timed update throws; the following ones still reach both callbacks.
            Assert.InRange(failing.Calls, 5, 12);
            Assert.InRange(counting.Received.Count, 4, 12);
        }

        [Fact]
        public void InstantiatorCreatesAClassFromAnAssemblyFile()
        {
            // Location of the assembly that holds StringCollection, used as the file to load from.
            string file = typeof(StringCollection).Assembly.Location;
            var created = Instantiator.CreateInstance<StringCollection>(file, "System.Collections.Specialized.StringCollection");
            Assert.NotNull(created);
            // An unknown class name yields null.
            Assert.Null(Instantiator.CreateInstance<StringCollection>(file, "System.Collections.Specialized.NoSuchClass"));
        }

        [Fact]
        public void InstantiatorLogsAClassOfTheWrongTypeAndReturnsNull()
        {
            var sink = new RecordingStatusSink();
            MsgLog.Initialize(sink);
            try
            {
                string file = typeof(StringCollection).Assembly.Location;
                // StringCollection does not implement IServiceProvider, so null comes back, and a
                // warning names the file and the InvalidCastException.
                Assert.Null(Instantiator.CreateInstance<IServiceProvider>(file, "System.Collections.Specialized.StringCollection"));
                Assert.Contains(sink.Messages, m => m.StartsWith("Warning: CreateInstance failed: " + file) && m.Contains("InvalidCastException"));
            }
            finally
            {
                MsgLog.Initialize(null);
            }
        }
    }
}
