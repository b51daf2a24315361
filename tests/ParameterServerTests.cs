/*
 * Launches the SonarCoreStandIns parameter server, status-message logger and options manager
 * through ComponentManager, together with a test provider, and drives them from xunit tests. Each
 * test runs inside WithLaunchedCore, which builds the manager from the Config XML, launches the
 * components, hands the manager to the test body and shuts everything down afterwards. The
 * provider's parameters are reached either through its own fields or through proxies and direct
 * server calls. Those calls use slash-separated paths such as "Sounder/Channel1/Mode", whose first
 * segment is the component's element name in Config. The log test sends MsgLog calls into the
 * launched logger and watches them through an event client.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.ComponentManagement.ComponentManager;
using Lornevia.SonarCoreStandIns;
using Xunit;

namespace Lornevia.Tests
{
    /// <summary>
    /// A component publishing parameters, as the ParameterProviderComponents of the parts do: Gain,
    /// Range and Enabled itself, Mode in its sub component Channel1.
    /// </summary>
    public class SounderTestProvider : ParameterProviderComponent
    {
        /// <summary>
        /// Gain, Range and Enabled are added to the component itself, so they are addressed as
        /// "Sounder/&lt;name&gt;".
        /// </summary>
        public readonly IntParameter Gain = new IntParameter();
        public readonly DoubleParameter Range = new DoubleParameter();
        public readonly BoolParameter Enabled = new BoolParameter();
        public readonly StringParameter Mode = new StringParameter();
        /// <summary>
        /// Child component holding Mode. The tests reach Mode only through this child, under the
        /// path "Sounder/Channel1/Mode".
        /// </summary>
        public readonly ParameterProviderComponent Channel = new ParameterProviderComponent();
        /// <summary>
        /// Each write that raises ParameterChanged, stored as "name=value" for the component's own
        /// parameters and as "Channel1/name=value" for the child's. The tests expect provider-side
        /// Set calls not to appear here, only writes arriving through the server; a bool arrives as
        /// "Enabled=1".
        /// </summary>
        public readonly List<string> Changed = new List<string>();

        /// <summary>
        /// The static constructor runs once, before the first instance is built, so Supply has been
        /// called before any Initialize call in the instance constructor.
        /// </summary>
        static SounderTestProvider()
        {
            ParameterAttributeKeys.Supply();
        }

        public SounderTestProvider()
        {
            Add(Gain.Initialize("Gain", "Receiver gain", 5, 0, 10, 5));
            Add(Range.Initialize("Range", "Display range", 100.0, 0.0, 1000.0, 100.0));
            Add(Enabled.Initialize("Enabled", "Output enabled", false));
            ((IComponentInfo)Channel).Name = "Channel1";
            Channel.Add(Mode.Initialize("Mode", "Operation mode", "Auto"));
            // There are two handlers so that the Changed record shows which component a write
            // landed on.
            ParameterChanged += (sender, args) => Changed.Add(args.Name + "=" + args.Value);
            Channel.ParameterChanged += (sender, args) => Changed.Add("Channel1/" + args.Name + "=" + args.Value);
        }

        /// <summary>
        /// Channel is the only child returned, and it is the way the tests reach Mode.
        /// </summary>
        protected override IEnumerable GetChildren()
        {
            return new object[] { Channel };
        }
    }

    /// <summary>
    /// The core's stand-ins (stubs/SonarCore) launched by ComponentManager from a configuration
    /// and served through it: the parameter server between providers and proxies, and the options
    /// manager and the status-message log.
    /// </summary>
    public class ParameterServerTests
    {
        /// <summary>
        /// Records each notification as "new", "acked" or "deleted" followed by the message text.
        /// It also keeps the delivered message objects so they can be acknowledged and compared
        /// later.
        /// </summary>
        private sealed class LogClient : IStatusMessageEventSink2
        {
            public readonly List<string> Events = new List<string>();
            public readonly List<IStatusMessage> Messages = new List<IStatusMessage>();

            public void NotifyNewMessage(IStatusMessage pIStatusMessage)
            {
                Messages.Add(pIStatusMessage);
                Events.Add("new " + pIStatusMessage.MessageText);
            }

            public void NotifyMessageAcknowledged(IStatusMessage pIStatusMessage)
            {
                Events.Add("acked " + pIStatusMessage.MessageText);
            }

            public void NotifyMessageDeleted(IStatusMessage pIStatusMessage)
            {
                Events.Add("deleted " + pIStatusMessage.MessageText);
            }
        }

        /// <summary>
        /// Each component element gives an "assembly;type" pair and a StartOrder, and its element
        /// name ("Sounder") is the first path segment. The OptionsManager element after Components
        /// carries the product name, group and market segment that the options test reads back.
        /// </summary>
        private const string Config =
            "<ApplicationConfiguration><Components>" +
            "<ParameterServer Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.ParameterServer\" StartOrder=\"1\"/>" +
            "<StatusMessageLogger Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.StatusMessageLogger\" StartOrder=\"0\"/>" +
            "<OptionsManager Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.OptionsManager\" StartOrder=\"2\"/>" +
            "<Sounder Type=\"Lornevia.Tests.dll;Lornevia.Tests.SounderTestProvider\" StartOrder=\"10\"/>" +
            "</Components>" +
            "<OptionsManager ProductName=\"Sounder\" ProductGroupId=\"Group1\" MarketSegment=\"Fishery\"/>" +
            "</ApplicationConfiguration>";

        /// <summary>
        /// Builds a fresh ComponentManager for each test from empty global storage and the Config
        /// storage, asserts that the launch succeeded and runs the body. The finally block shuts
        /// the components down and re-initialises MsgLog even when the body throws, so a failing
        /// test leaves no launched components for the next one.
        /// </summary>
        private static void WithLaunchedCore(Action<ComponentManager> test)
        {
            MsgLog.Initialize(null);
            var manager = new ComponentManager();
            manager.InstallationRootCatalog = System.IO.Path.GetTempPath();
            manager.GlobalParameterStorage = (IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString("<ApplicationConfiguration/>");
            manager.ConfigurationParameterStorage = (IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString(Config);
            try
            {
                Assert.True(manager.LaunchComponents(ApplicationProperties.ApplicationBinPath));
                test(manager);
            }
            finally
            {
                manager.ShutdownComponents();
                MsgLog.Initialize(null);
            }
        }

        [Fact]
        public void ProxiesFollowALaunchedProviderThroughTheServerStandInAndSetReachesIt()
        {
            WithLaunchedCore(manager =>
            {
                var sounder = (SounderTestProvider)manager.GetService(typeof(SounderTestProvider));
                object server = manager.GetService(typeof(IParameterServer));
                // Both interfaces resolve to the same server object, so either one can be handed
                // to a proxy set.
                Assert.Same(server, manager.GetService(typeof(IParameterServerDN)));

                var gain = new IntParameterProxy();
                var range = new DoubleParameterProxy();
                var enabled = new BoolParameterProxy();
                var mode = new StringParameterProxy();
                // Proxies join the set with their full paths; nothing is connected until
                // Subscribe.
                var set = new ParameterProxySet(server);
                set.Add(gain.Initialize("Sounder/Gain"));
                set.Add(range.Initialize("Sounder/Range"));
                set.Add(enabled.Initialize("Sounder/Enabled"));
                set.Add(mode.Initialize("Sounder/Channel1/Mode"));
                var rangeAttributes = new List<AttributeChangeEventArgs>();
                range.AttributeChangeEvent += (sender, args) => rangeAttributes.Add(args);

                // Subscribe with the "Local" prefix connects every proxy and fills in the current
                // provider values that are checked below.
                set.Subscribe("Local");

                Assert.True(set.IsValid());
                Assert.Equal(5, gain.GetValue());
                Assert.Equal(100.0, range.GetValue());
                Assert.False(enabled.GetValue());
                Assert.Equal("Auto", mode.GetValue());

                // Provider-side changes reach the subscribed proxies before Set returns, as the
                // immediate asserts require. A changed maximum arrives as an attribute event named
                // ParamAttributes.Maximum, not as a value change.
                sounder.Gain.Set(7);
                sounder.Mode.Set("Manual");
                sounder.Range.MaxValue = 500.0;
                Assert.Equal(7, gain.GetValue());
                Assert.Equal("Manual", mode.GetValue());
                Assert.Equal(ParamAttributes.Maximum, rangeAttributes[0].Name);
                Assert.Equal(500.0, rangeAttributes[0].attributeValue);

                // Proxy writes are checked only after AcceptChanges. Changed then holds exactly
                // these two writes, in this order.
                enabled.SetValue(true);
                mode.SetValue("Survey");
                set.AcceptChanges();
                Assert.True(sounder.Enabled.Value);
                Assert.Equal("Survey", sounder.Mode.Value);
                Assert.Equal(new[] { "Enabled=1", "Channel1/Mode=Survey" }, sounder.Changed);

                // Terminate drops the subscriptions, so the subscriber count of each provider
                // parameter falls back to 0.
                set.Terminate();
                Assert.Equal(0, sounder.Gain.SubscriberCount);
                Assert.Equal(0, sounder.Mode.SubscriberCount);
            });
        }

        [Fact]
        public void UnknownPathsFailAndTimedSetsAttributesAndPollsReachTheProvider()
        {
            WithLaunchedCore(manager =>
            {
                var sounder = (SounderTestProvider)manager.GetService(typeof(SounderTestProvider));
                var server = (IParameterServerDN)manager.GetService(typeof(IParameterServer));

                // One path names a parameter the Sounder lacks and the other a component that was
                // never launched. Both proxies stay invalid after Subscribe instead of throwing.
                var missing = new IntParameterProxy();
                var noComponent = new IntParameterProxy();
                var set = new ParameterProxySet(server);
                set.Add(missing.Initialize("Sounder/Missing"));
                set.Add(noComponent.Initialize("Echo/Gain"));
                set.Subscribe("Local");
                Assert.False(missing.IsValid());
                Assert.False(noComponent.IsValid());

                int result = 0;
                // A direct set on an unknown path reports -1 through result; the known paths below
                // report 0.
                server.SetParameterNC_r("Echo/Gain", 3, ref result);
                Assert.Equal(-1, result);
                // The timed set takes the "Local/"-prefixed path and stores both the value 6 and
                // the timestamp 1234 on the provider parameter.
                server.SetParameterByTime_r("Local/Sounder/Gain", 6, 1234UL, out result);
                Assert.Equal(0, result);
                Assert.Equal(6, sounder.Gain.Value);
                Assert.Equal(1234UL, sounder.Gain.TimeStamp);
                // Attributes are free-form name/value pairs: "Colour" is not defined by the
                // provider, yet it is stored and read back.
                server.SetAttributeNC_r("Sounder/Channel1/Mode", "Colour", "Red", out result);
                Assert.Equal(0, result);
                object colour;
                sounder.Mode.GetAttribute("Colour", out colour);
                Assert.Equal("Red", colour);

                // A proxy outside any set is given the server directly. PollValue reads once (6),
                // so the later Set(8) does not reach it and no subscriber is registered.
                var polled = new IntParameterProxy();
                polled.Server = server;
                polled.PollValue("Sounder/Gain");
                Assert.Equal(6, polled.GetValue());
                sounder.Gain.Set(8);
                Assert.Equal(6, polled.GetValue());
                Assert.Equal(0, sounder.Gain.SubscriberCount);
            });
        }

        [Fact]
        public void TheOptionsManagerStandInHasEveryOptionOffAndRefusesLicences()
        {
            WithLaunchedCore(manager =>
            {
                // The options manager is fetched as IOptionsManager and used as IOptionsManager3.
                // Its product fields come from the OptionsManager element in Config.
                var options = (IOptionsManager3)manager.GetService(typeof(IOptionsManager));
                Assert.Equal("Sounder", options.ProductName);
                Assert.Equal("Group1", options.ProductGroupId);
                Assert.Equal("Fishery", options.MarketSegment);

                // Every option reads as off and both AddLicenseString overloads refuse the string,
                // the two-argument one returning 2 here. EnableOption still leaves the option off.
                Assert.False(options.RequestOptionState("Multiplexing"));
                Assert.False(((IOptionsManager)options).AddLicenseString("TUlTQ0VMTEFORU9VUw=="));
                Assert.Equal(2, options.AddLicenseString("TUlTQ0VMTEFORU9VUw==", false));
                options.EnableOption("Multiplexing", true);
                Assert.False(options.RequestOptionState("Multiplexing"));
            });
        }

        [Fact]
        public void MsgLogReachesTheStatusMessageLogAndItsClientsOfThoseTypes()
        {
            WithLaunchedCore(manager =>
            {
                // The logger is also served as IStatusMessageSink3, the same object, and that is
                // where MsgLog's calls end up.
                var log = (IStatusMessageLogger)manager.GetService(typeof(IStatusMessageLogger));
                Assert.Same(log, manager.GetService(typeof(IStatusMessageSink3)));
                var client = new LogClient();
                // The filter is a bit mask: only Error and OperationalAlarm messages reach the
                // client, so the debug message below produces no event.
                log.AddEventClient(client, (uint)(MessageType.Error | MessageType.OperationalAlarm), null);

                MsgLog.LogDebugMessage("ping started");
                // The alarm's text is the heading and the detail joined with a space, "Bottom
                // Alarm: Range: 20m". The identifier "BCJ1" is kept on the message as
                // MsgIdentifier.
                MsgLog.LogOperationalAlarmMessageByID("BCJ1", "Bottom Alarm:", "Range: 20m", true, false);
                MsgLog.LogErrorMessage("no bottom");
                Assert.Equal(new[] { "new Bottom Alarm: Range: 20m", "new no bottom" }, client.Events);
                Assert.Equal("BCJ1", ((IStatusMessage3)client.Messages[0]).MsgIdentifier);

                int count = 0;
                // The all-types count is only bounded from below, because it also includes the
                // debug message and any other message in the log. The same count variable is
                // reused as the ref output of each query.
                log.GetMessageCountNotAcknowledged((uint)MessageType.AllFilter, null, ref count);
                Assert.True(count >= 3);
                log.GetMessageCountNotAcknowledged((uint)MessageType.OperationalAlarm, null, ref count);
                Assert.Equal(1, count);
                // Acknowledging the same message twice yields a single "acked" event; the event
                // list ends with exactly four entries.
                log.AcknowledgeMessage(client.Messages[0]);
                log.AcknowledgeMessage(client.Messages[0]);
                log.GetMessageCountNotAcknowledged((uint)MessageType.OperationalAlarm, null, ref count);
                Assert.Equal(0, count);

                // Deleting all Error messages removes "no bottom" and leaves the acknowledged
                // alarm as the only Error or OperationalAlarm message.
                log.DeleteAllMessages((uint)MessageType.Error, null);
                object messages;
                log.EnumMessages((uint)(MessageType.Error | MessageType.OperationalAlarm), null, out messages);
                var left = new List<object>();
                // EnumMessages returns a COM enumerator object; ComEnumUnknown wraps it so that
                // foreach can walk it.
                foreach (object message in new ComEnumUnknown(messages))
                {
                    left.Add(message);
                }
                Assert.Equal(new object[] { client.Messages[0] }, left);
                Assert.Equal(new[] { "acked Bottom Alarm: Range: 20m", "deleted no bottom" }, client.Events.GetRange(2, 2));

                // Once removed, the client gets no further events, so the count stays at four.
                log.RemoveEventClient(client);
                MsgLog.LogErrorMessage("no sounder");
                Assert.Equal(4, client.Events.Count);
            });
        }
    }
}
