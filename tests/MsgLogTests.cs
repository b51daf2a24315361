/*
 * Launches a ComponentManager from an in-memory XML configuration holding the core components plus
 * the message-log entries a test chooses. Status messages are posted through the manager's
 * IStatusMessageSink3 service, and the test then polls the static Received list of
 * MessageLoggerService for them. WithLaunched owns the manager's lifetime and resets MsgLog around
 * each launch. Each test uses a fresh scope and source, so filtering by source isolates its
 * messages. One test configures the service from the start; the other opens it later through
 * ServiceManager under the same scope and expects the queued messages to follow.
 */
extern alias MsgLogStandIns;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.ComponentManagement.ComponentManager;
using Lornevia.WcfUtilities.Server;
using Xunit;
using MessageLoggerService = MsgLogStandIns::Lornevia.MsgLogStandIns.MessageLoggerService;

namespace Lornevia.Tests
{
    /// <summary>
    /// The message-log mediator (035) and producer (034), launched by ComponentManager from a
    /// configuration beside the core's stand-ins: status messages reach the stand-in message-log
    /// service that they discover. The stand-ins' assembly is referenced under an alias, so its
    /// namespace MsgLog does not hide the MsgLog logger class here.
    /// </summary>
    public class MsgLogTests
    {
        /// <summary>
        /// StartOrder 0 to 2 puts these ahead of the service (5) and mediator (10) entries that the
        /// tests append after them.
        /// </summary>
        private const string Core =
            "<StatusMessageLogger Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.StatusMessageLogger\" StartOrder=\"0\"/>" +
            "<ParameterServer Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.ParameterServer\" StartOrder=\"1\"/>" +
            "<OptionsManager Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.OptionsManager\" StartOrder=\"2\"/>";

        private const string ServiceEntry =
            "<MessageLogService Type=\"MsgLogStandIns.dll;Lornevia.MsgLogStandIns.MessageLogServiceHost\" StartOrder=\"5\"/>";

        private const string MediatorEntry =
            "<MessageLoggerMediator Type=\"MsgLogMediator.dll;MsgLogMediator.MessageLoggerMediator\" StartOrder=\"10\"/>";

        private static void WithLaunched(string components, string settings, Action<ComponentManager> test)
        {
            // Resets the static logger so a launch does not inherit logging state from an earlier
            // test; the finally block resets it again.
            MsgLog.Initialize(null);
            var manager = new ComponentManager();
            manager.InstallationRootCatalog = Path.GetTempPath();
            manager.GlobalParameterStorage = (IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString("<ApplicationConfiguration/>");
            // Settings are placed as siblings of Components under ApplicationConfiguration, for
            // example a MessageLoggerMediator element carrying the Scope attribute.
            manager.ConfigurationParameterStorage = (IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString(
                "<ApplicationConfiguration><Components>" + Core + components + "</Components>" + settings + "</ApplicationConfiguration>");
            try
            {
                // The test body runs only if LaunchComponents reports success.
                Assert.True(manager.LaunchComponents(ApplicationProperties.ApplicationBinPath));
                test(manager);
            }
            finally
            {
                // Shutdown runs even when the test body throws, so launched components do not
                // outlive the test.
                manager.ShutdownComponents();
                MsgLog.Initialize(null);
            }
        }

        /// <summary>
        /// texts needs at least three entries, and only the first three are sent. Their types are
        /// Warning, Error and Information in that order, which the first test checks.
        /// </summary>
        private static void Post(ComponentManager manager, string source, params string[] texts)
        {
            var sink = (IStatusMessageSink3)manager.GetService(typeof(IStatusMessageSink3));
            sink.NotifyNewMessage(texts[0], source, (int)MessageType.Warning, 0);
            sink.NotifyNewMessage(texts[1], source, (int)MessageType.Error, 0);
            sink.NotifyNewMessage(texts[2], source, (int)MessageType.Information, 0);
        }

        /// <summary>
        /// The texts of the source that the stand-in service has received, waiting up to ten
        /// seconds for the count.
        /// </summary>
        private static List<string> ReceivedTexts(string source, int count)
        {
            // The deadline is ten seconds from the first call, and the list is rechecked every 100
            // ms.
            DateTime until = DateTime.Now.AddSeconds(10);
            List<string> texts;
            do
            {
                // Received is static and shared by every test, so only this source's entries are
                // taken.
                texts = MessageLoggerService.Received.Where(m => m.Source == source).Select(m => m.Text).ToList();
                // With count 0 this returns the first snapshot without waiting, which is how the
                // second test reads what has arrived so far.
                if (texts.Count >= count) break;
                Thread.Sleep(100);
            }
            while (DateTime.Now < until);
            // On timeout the partial list is returned, so the caller's Assert.Equal shows which
            // messages are missing.
            return texts;
        }

        private static string Scope()
        {
            // Gives 19 characters: the 11-letter prefix plus the first 8 hex digits of a new GUID.
            return "msglogtests" + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        [Fact]
        public void ThreeStatusMessagesReachTheDiscoveredMessageLogServiceInOrder()
        {
            string scope = Scope();
            string source = "MsgLogTests-" + scope;
            // The service and the mediator get the same scope; this test uses port 22140 and the
            // other test uses 22141.
            string settings = "<MessageLogService BaseAddress=\"127.0.0.1:22140\" Scope=\"" + scope + "\"/>" +
                "<MessageLoggerMediator Scope=\"" + scope + "\"/>";
            WithLaunched(ServiceEntry + MediatorEntry, settings, manager =>
            {
                Post(manager, source, "transducer warm", "no transducer", "survey started");

                // Equality on the sequence checks arrival order as well as content.
                Assert.Equal(new[] { "transducer warm", "no transducer", "survey started" }, ReceivedTexts(source, 3));
                var types = MessageLoggerService.Received.Where(m => m.Source == source).Select(m => m.MessageType.ToString());
                Assert.Equal(new[] { "Warning", "Error", "Information" }, types);
            });
        }

        [Fact]
        public void TheQueueIsKeptWhileTheMessageLogServiceIsAbsentAndSentWhenItComes()
        {
            string scope = Scope();
            string source = "MsgLogTests-" + scope;
            WithLaunched(MediatorEntry, "<MessageLoggerMediator Scope=\"" + scope + "\"/>", manager =>
            {
                Post(manager, source, "one", "two", "three");
                // Gives the mediator a second to deliver, so the empty check that follows is
                // meaningful.
                Thread.Sleep(1000);
                Assert.Empty(ReceivedTexts(source, 0));

                var service = new ServiceManager();
                service.OpenServices("127.0.0.1:22141", new[] { "MsgLogStandIns.dll" }, new Uri("net.tcp://" + scope));
                try
                {
                    Assert.Equal(new[] { "one", "two", "three" }, ReceivedTexts(source, 3));
                }
                finally
                {
                    // Closed in finally so the host does not outlive the test.
                    service.CloseServices();
                }
            });
        }
    }
}
