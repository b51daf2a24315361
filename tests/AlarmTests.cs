/*
 * Launches the alarm manager and the bottom alarm client through ComponentManager from an XML
 * configuration, then drives them from outside: pings fed to the bottom alarm manager, parameter
 * writes through the parameter server, and parameter changes on CraneAndWinchControllerStandIn.
 * WithLaunchedAlarms builds the manager, registers a LogClient for operational alarms, runs the
 * test body, and in a finally block shuts the components down and restores the product group and
 * message log. Each test reads the outcome back as the client's bottom alarm state, the
 * LogClient's open messages, or events raised by an alarm operation.
 * ApplicationProperties.ProductGroupId and MsgLog are process-wide, so every run sets them and
 * resets them afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.ComponentManagement.ComponentManager;
using Lornevia.TargetsAndMarkers.AlarmManager;
using Lornevia.SonarCoreStandIns;
using Xunit;
using ParameterText = Lornevia.CommonAndInterfaces.Interop.ParameterText;

namespace Lornevia.Tests
{
    /// <summary>
    /// Stands in for the crane and winch controller (not in the tree): publishes the cable
    /// parameters the winch alarm operation follows, the alarm ones in its sub component
    /// AlarmMonitor.
    /// </summary>
    public class CraneAndWinchControllerStandIn : ParameterProviderComponent, ICraneAndWinchController
    {
        /// <summary>
        /// Public so the tests can call Set on these parameters directly. The first two are added
        /// to the controller itself; the last three go to the AlarmMonitor child.
        /// </summary>
        public readonly IntParameter RunningState = new IntParameter();
        public readonly DoubleParameter CableLengthParameter = new DoubleParameter();
        public readonly IntParameter AlarmState = new IntParameter();
        public readonly BoolParameter ClearAlarmState = new BoolParameter();
        public readonly BoolParameter EnableMessageSound = new BoolParameter();
        /// <summary>
        /// A separate child component that holds the alarm parameters. GetChildren returns it, so
        /// they sit one level below the controller.
        /// </summary>
        private readonly ParameterProviderComponent _alarmMonitor = new ParameterProviderComponent();

        /// <summary>
        /// Calls Supply once, before the first instance is built, so it runs ahead of every
        /// Initialize call in the constructor.
        /// </summary>
        static CraneAndWinchControllerStandIn()
        {
            ParameterAttributeKeys.Supply();
        }

        public CraneAndWinchControllerStandIn()
        {
            Add(RunningState.Initialize("CraneAndWinchCableRunningState", "Running state", 0, 0, 10, 0));
            Add(CableLengthParameter.Initialize("CableLength", "Cable length", 0.0, 0.0, 10000.0, 0.0));
            ((IComponentInfo)_alarmMonitor).Name = "AlarmMonitor";
            _alarmMonitor.Add(AlarmState.Initialize("CraneAndWinchCableAlarmState", "Alarm state", 0, 0, 10, 0));
            _alarmMonitor.Add(ClearAlarmState.Initialize("ClearCraneAndWinchCableAlarmState", "Clear alarm", false));
            _alarmMonitor.Add(EnableMessageSound.Initialize("EnableMessageSound", "Sound", false));
        }

        /// <summary>
        /// The AlarmMonitor component is the only child.
        /// </summary>
        protected override IEnumerable GetChildren()
        {
            return new object[] { _alarmMonitor };
        }

        /// <summary>
        /// The remaining ICraneAndWinchController members carry no data. Setters ignore their
        /// argument, the events drop their handlers, and the getters return fixed values. Only the
        /// parameters above change during a test.
        /// </summary>
        public void SetSendSimulatedDepthEverySecond(bool sendSimulatedDepthEverySecond) { }
        public void SetCurrentDepth(double currentDepth) { }
        public void SetAdcEnabled(bool adcEnabled) { }
        public event AdcStatusChangedHandler AdcStatusChanged { add { } remove { } }
        public bool AdcEnabled { get { return false; } }
        public bool AdcAvailable { get { return false; } }
        public void SetAdcTolerance(double adcTolerance) { }
        public double AdcTolerance { get { return 0; } }
        public event AdcDepthChangedHandler AdcDepthChanged { add { } remove { } }
        public int AdcDepth { get { return 0; } }
        public void SetWinchSpeedFull(bool winchSpeedFull) { }
        public event WinchSpeedStatusChangedHandler WinchSpeedStatusChanged { add { } remove { } }
        public bool WinchSpeedFull { get { return false; } }
        public void SetHeatingElementOn(bool heatingElementOn) { }
        public event HeatingElementStatusChangedHandler HeatingElementStatusChanged { add { } remove { } }
        public bool HeatingElementOn { get { return false; } }
        public void SetCraneAndWinchTypeNormal() { }
        public void SetCraneAndWinchTypeReplay() { }
        public void SetCraneAndWinchTypeSimulation() { }
        public event CraneAndWinchStatusChangedHandler CraneAndWinchStatusChanged { add { } remove { } }
        public CraneAndWinchStatus CaWStatus { get { return CraneAndWinchStatus.Contact; } }
        public CraneAndWinchType CaWType { get { return CraneAndWinchType.Simulation; } }
        public void RunWinch(RunWinchCommand runWinch) { }
        public event RunWinchCommandStatusChangedHandler RunWinchCommandStatusChanged { add { } remove { } }
        public RunWinchCommand RunWinchCommandStatus { get { return default(RunWinchCommand); } }
        public ICraneAndWinchCommunication Communication { get { return null; } }
        public event CommunicationChangedHandler CommunicationChanged { add { } remove { } }
        public event ParameterChangedHandler CableLengthChanged { add { } remove { } }
        /// <summary>
        /// The double parameter is truncated toward zero, so 350.5 reads as 350 here. The crane and
        /// winch test checks the alarm operation's event instead, which reports 350.5.
        /// </summary>
        public int CableLength { get { return (int)CableLengthParameter.Value; } }
        public int HydraulicOilTemperature { get { return 0; } }
    }

    /// <summary>
    /// The alarm manager (001) and the bottom alarm client (003) launched by ComponentManager with
    /// the core's stand-ins (stubs/SonarCore, its bottom alarm module with the profiles PV1 and PV2)
    /// and the crane and winch controller stand-in above.
    /// </summary>
    public class AlarmTests
    {
        /// <summary> Follows the status-message log: new and acknowledged operational alarms </summary>
        private sealed class LogClient : IStatusMessageEventSink2
        {
            /// <summary>
            /// Both lists keep messages in arrival order. A message that is raised again shows up
            /// as a new entry in Raised.
            /// </summary>
            public readonly List<IStatusMessage> Raised = new List<IStatusMessage>();
            public readonly List<IStatusMessage> Acknowledged = new List<IStatusMessage>();

            public void NotifyNewMessage(IStatusMessage pIStatusMessage)
            {
                Raised.Add(pIStatusMessage);
            }

            public void NotifyMessageAcknowledged(IStatusMessage pIStatusMessage)
            {
                Acknowledged.Add(pIStatusMessage);
            }

            /// <summary>
            /// Deletions are ignored. A deleted message counts as open until it is acknowledged.
            /// </summary>
            public void NotifyMessageDeleted(IStatusMessage pIStatusMessage)
            {
            }

            /// <summary>
            /// Walks Raised in order and keeps the text of each message that is not in
            /// Acknowledged. The match uses List.Contains, so it depends on the message object's
            /// Equals. For example, after raise A, raise B and acknowledge A, Open returns only B's
            /// text.
            /// </summary>
            public List<string> Open()
            {
                var open = new List<string>();
                foreach (var message in Raised)
                {
                    if (!Acknowledged.Contains(message))
                    {
                        open.Add(message.MessageText);
                    }
                }
                return open;
            }
        }

        /// <summary>
        /// Cast to int because State returns the client's parameter value as an int.
        /// </summary>
        private const int StateOff = (int)EnBottomAlarmState.enBottomAlarmStateNotActive;
        private const int StateOn = (int)EnBottomAlarmState.enBottomAlarmStateOn;

        /// <summary> The bottom alarm manager's name (an opaque key of the core stand-in), its component name too </summary>
        private static string ManagerKey => ParameterText.BottomProfiling.BottomAlarmManagerString;
        /// <summary>
        /// Used both in the configured OptionsManager settings and as the process-wide product
        /// group while components run.
        /// </summary>
        private static string SonarKey => ParameterText.OptionsManagerProductGroupIds.ProductGroupSonarString;

        /// <summary>
        /// The core's stand-ins (the bottom alarm module under the given component name), the stand-in
        /// above, the bottom alarm client and the alarm manager.
        /// </summary>
        private static string Config(string managerName)
        {
            // The StartOrder values rank the logger, parameter server and options manager (0 to 2)
            // ahead of the bottom alarm module and controller (10), then the client (20) and the
            // alarm manager (30). The settings give a VerticalAlarmLimit of 50 and two profiles,
            // PV1 and PV2. In the tests a depth of 60 stays quiet and 40 raises the alarm.
            return
            "<ApplicationConfiguration><Components>" +
            "<StatusMessageLogger Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.StatusMessageLogger\" StartOrder=\"0\"/>" +
            "<ParameterServer Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.ParameterServer\" StartOrder=\"1\"/>" +
            "<OptionsManager Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.OptionsManager\" StartOrder=\"2\"/>" +
            "<" + managerName + " Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.BottomAlarmManager\" StartOrder=\"10\"/>" +
            "<CraneAndWinchController Type=\"Lornevia.Tests.dll;Lornevia.Tests.CraneAndWinchControllerStandIn\" StartOrder=\"10\"/>" +
            "<BottomAlarmClient Type=\"BottomAlarmManager.dll;Lornevia.TargetsAndMarkers.BottomAlarmManager.BottomAlarmClient\" StartOrder=\"20\"/>" +
            "<AlarmManager Type=\"AlarmManager.dll;Lornevia.TargetsAndMarkers.AlarmManager.AlarmManager\" StartOrder=\"30\"/>" +
            "</Components>" +
            "<" + managerName + " VerticalAlarmLimit=\"50\"><Profile Name=\"PV1\"/><Profile Name=\"PV2\"/></" + managerName + ">" +
            "<CraneAndWinchController/><BottomAlarmClient/><AlarmManager/>" +
            "<OptionsManager ProductName=\"Sonar\" ProductGroupId=\"" + SonarKey + "\" MarketSegment=\"\"/>" +
            "</ApplicationConfiguration>";
        }

        /// <summary>
        /// Packs a profile id, range and depth into the tuple form that Ping takes, one tuple per
        /// profile in a ping.
        /// </summary>
        private static Tuple<string, double, double> Profile(string id, double range, double depth)
        {
            return Tuple.Create(id, range, depth);
        }

        /// <summary>
        /// Uses ManagerKey as the element name of the bottom alarm module in the configuration.
        /// </summary>
        private static void WithLaunchedAlarms(Action<ComponentManager, BottomAlarmManager, IParameterServerDN, LogClient> test)
        {
            ParameterAttributeKeys.Supply();
            WithLaunchedAlarms(ManagerKey, test);
        }

        /// <summary>
        /// The managerName argument becomes both the component element name and the settings
        /// element name in Config.
        /// </summary>
        private static void WithLaunchedAlarms(string managerName, Action<ComponentManager, BottomAlarmManager, IParameterServerDN, LogClient> test)
        {
            ParameterAttributeKeys.Supply();
            // Saves the current product group so the finally block can put it back after the run.
            string productGroup = ApplicationProperties.ProductGroupId;
            ApplicationProperties.ProductGroupId = SonarKey;
            // Resets the message log before launch and again after shutdown, so runs do not share
            // logging state.
            MsgLog.Initialize(null);
            var manager = new ComponentManager();
            // Points the installation root at the temporary directory.
            manager.InstallationRootCatalog = System.IO.Path.GetTempPath();
            // Global storage starts empty; all component settings come from the configuration
            // storage built by Config.
            manager.GlobalParameterStorage = (IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString("<ApplicationConfiguration/>");
            manager.ConfigurationParameterStorage = (IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString(Config(managerName));
            try
            {
                // If the launch fails, the assert throws and the finally block still shuts down
                // whatever was started.
                Assert.True(manager.LaunchComponents(ApplicationProperties.ApplicationBinPath));
                // Cast to the concrete type because the tests call Ping, which is not reached
                // through IBottomAlarmManager.
                var bottom = (BottomAlarmManager)manager.GetService(typeof(IBottomAlarmManager));
                var server = (IParameterServerDN)manager.GetService(typeof(IParameterServerDN));
                // The log is registered only after launch and only for operational alarms.
                // Messages raised during startup or of other types never reach it.
                var log = new LogClient();
                ((IStatusMessageLogger)manager.GetService(typeof(IStatusMessageLogger))).AddEventClient(log, (uint)MessageType.OperationalAlarm, null);
                test(manager, bottom, server, log);
            }
            finally
            {
                manager.ShutdownComponents();
                MsgLog.Initialize(null);
                ApplicationProperties.ProductGroupId = productGroup;
            }
        }

        /// <summary>
        /// Reads the client's bottom alarm state through IParameterProviderDN. It asserts a zero
        /// result code before casting the value to int.
        /// </summary>
        private static int State(ComponentManager manager)
        {
            object value;
            int result;
            ((IParameterProviderDN)manager.GetService(typeof(IBottomAlarmClient))).GetParameter_r(ParameterText.BottomProfiling.BottomAlarmStateString, out value, out result);
            Assert.Equal(0, result);
            return (int)value;
        }

        /// <summary>
        /// Writes through the parameter server under the BottomAlarmClient component path. A
        /// non-zero result code fails the test.
        /// </summary>
        private static void Set(IParameterServerDN server, string name, object value)
        {
            int result = 0;
            server.SetParameterNC_r("BottomAlarmClient/" + name, value, ref result);
            Assert.Equal(0, result);
        }

        [Fact]
        public void ABottomDepthCrossingTheLimitRaisesTheAlarmAndAcknowledgingClearsTheMessage()
        {
            WithLaunchedAlarms((manager, bottom, server, log) =>
            {
                // Depth 60 is above the limit of 50, so ping 1 leaves the state off and raises
                // nothing.
                bottom.Ping(1, Profile("PV1", 12.0, 60.0));
                Assert.Equal(StateOff, State(manager));
                Assert.Empty(log.Raised);

                // Depth 40 is below the limit of 50, so ping 2 turns the state on. The message
                // quotes the range, depth, profile id and ping number.
                bottom.Ping(2, Profile("PV1", 12.0, 40.0));
                Assert.Equal(StateOn, State(manager));
                Assert.Equal(new[] { "Bottom Alarm:  Range: 12m, Depth: 40m, Source: PV1, PingNo: 2" }, log.Open());
                // The message identifier is read through IStatusMessage3 and compared as a fixed
                // string.
                Assert.Equal("BCJ1", ((IStatusMessage3)log.Raised[0]).MsgIdentifier);

                // The operator silences the alarm: its message is acknowledged.
                Set(server, ParameterText.BottomProfiling.EnableMessageSoundString, 0);
                // The message is acknowledged but not raised again: Raised still holds one entry
                // while Open is empty.
                Assert.Empty(log.Open());
                Assert.Single(log.Raised);
            });
        }

        [Fact]
        public void AWinchCableStateChangeReachesTheCraneAndWinchAlarmOperationsEvents()
        {
            WithLaunchedAlarms((manager, bottom, server, log) =>
            {
                var controller = (CraneAndWinchControllerStandIn)manager.GetService(typeof(ICraneAndWinchController));
                var alarmManager = (AlarmManager)manager.GetService(typeof(IAlarmManager));
                // GetCraneAndWinchAlarmOperation returns the concrete AlarmManager's operation,
                // hence the cast above.
                ICraneAndWinchAlarmOperation operation = alarmManager.GetCraneAndWinchAlarmOperation();
                var events = new List<string>();
                operation.OnCraneAndWinchAlarmState += state => events.Add("alarm " + (int)state);
                operation.OnCraneAndWinchRunningState += state => events.Add("running " + (int)state);
                operation.OnCraneAndWinchCableLength += length => events.Add("length " + length.ToString(CultureInfo.InvariantCulture));
                operation.OnCraneAndWinchAlarmAudioOn += on => events.Add("audio " + on);

                // One change per parameter, in this order. ClearAlarmState has no subscribed event
                // here, so the expected list has four entries in the same order as the Set calls.
                controller.RunningState.Set(2);
                controller.AlarmState.Set(1);
                controller.CableLengthParameter.Set(350.5);
                controller.EnableMessageSound.Set(true);
                controller.ClearAlarmState.Set(true);

                Assert.Equal(new[] { "running 2", "alarm 1", "length 350.5", "audio True" }, events);
            });
        }

        [Fact]
        public void EachBottomAlarmTypeGetsItsOwnOperationBoundToTheBottomAlarmManagersLimit()
        {
            // Here the bottom alarm module is configured under the name BottomAlarmManager instead
            // of ManagerKey.
            WithLaunchedAlarms("BottomAlarmManager", (manager, bottom, server, log) =>
            {
                var alarmManager = (IAlarmManager)manager.GetService(typeof(IAlarmManager));
                IAlarmOperation depthAlarm = alarmManager.GetAlarmOperation(AlarmType.BottomDepthAlarm);
                IAlarmOperation profileAlarm = alarmManager.GetAlarmOperation(AlarmType.BottomProfileAlarm);
                // Asking twice for the same alarm type gives the same object, while different
                // bottom alarm types get different objects. The track alarm type gets none.
                Assert.Same(depthAlarm, alarmManager.GetAlarmOperation(AlarmType.BottomDepthAlarm));
                Assert.NotSame(depthAlarm, profileAlarm);
                Assert.Null(alarmManager.GetAlarmOperation(AlarmType.TrackAlarm));
                var limits = new List<double>();
                // Collects every limit the profile alarm reports, to show how many notifications a
                // single write produces.
                profileAlarm.OnFirstLimit += limits.Add;

                // Writing the depth alarm's limit is expected to change the module's
                // VerticalAlarmLimit to 30. It should also notify the profile alarm exactly once
                // and make that alarm read 30.
                depthAlarm.FirstLimit = 30.0;
                object limit;
                int result;
                ((IParameterProviderDN)bottom).GetParameter_r("VerticalAlarmLimit", out limit, out result);
                Assert.Equal(30.0, limit);
                Assert.Equal(new[] { 30.0 }, limits);
                Assert.Equal(30.0, profileAlarm.FirstLimit);
            });
        }

        [Fact]
        public void AnActiveAlarmIsRaisedAgainOnlyWhenDepthOrRangeMovesMoreThanTwoMetres()
        {
            WithLaunchedAlarms((manager, bottom, server, log) =>
            {
                // Ping 1 at depth 40 raises. Ping 2 moves range and depth by 1.5 m each (12 to
                // 13.5, 40 to 41.5), within two metres, so nothing new is raised.
                bottom.Ping(1, Profile("PV1", 12.0, 40.0));
                bottom.Ping(2, Profile("PV1", 13.5, 41.5));
                Assert.Single(log.Raised);

                // Depth 42.5 is 2.5 m from the 40 of the last raised message, so ping 3 raises
                // again. Only the new message stays open, which shows the earlier one was
                // acknowledged.
                bottom.Ping(3, Profile("PV1", 12.0, 42.5));
                Assert.Equal(2, log.Raised.Count);
                Assert.Equal(new[] { "Bottom Alarm:  Range: 12m, Depth: 42.5m, Source: PV1, PingNo: 3" }, log.Open());

                // Range 14.6 is 2.6 m from 12 while depth is unchanged, so ping 4 raises again and
                // replaces the open message.
                bottom.Ping(4, Profile("PV1", 14.6, 42.5));
                Assert.Equal(new[] { "Bottom Alarm:  Range: 14.6m, Depth: 42.5m, Source: PV1, PingNo: 4" }, log.Open());
                Assert.Equal(StateOn, State(manager));
            });
        }

        [Fact]
        public void AProfileLeavingTheAlarmIsAcknowledgedAfterAFullPingAndAPingWithoutAlarmsTurnsTheStateOff()
        {
            WithLaunchedAlarms((manager, bottom, server, log) =>
            {
                // Both profiles are below the limit of 50 (40 and 45), so ping 1 opens one message
                // for each.
                bottom.Ping(1, Profile("PV1", 12.0, 40.0), Profile("PV2", 20.0, 45.0));
                Assert.Equal(2, log.Open().Count);

                // PV2 is judged missing once the ping without it is complete, at the next ping.
                bottom.Ping(2, Profile("PV1", 12.0, 40.0), Profile("PV2", 20.0, 55.0));
                Assert.Equal(2, log.Open().Count);
                // By ping 3, ping 2 has completed with PV2 at 55, above the limit, so PV2's
                // message is acknowledged. PV1 never moved and keeps its message from ping 1, so
                // the state stays on.
                bottom.Ping(3, Profile("PV1", 12.0, 40.0), Profile("PV2", 20.0, 55.0));
                Assert.Equal(new[] { "Bottom Alarm:  Range: 12m, Depth: 40m, Source: PV1, PingNo: 1" }, log.Open());
                Assert.Equal(StateOn, State(manager));

                // With PV1 at 60 and PV2 at 55, no profile alarms, so the state goes off and the
                // remaining message is acknowledged. No new message is raised in this test: Raised
                // counts the two from ping 1.
                bottom.Ping(4, Profile("PV1", 12.0, 60.0), Profile("PV2", 20.0, 55.0));
                Assert.Equal(StateOff, State(manager));
                Assert.Empty(log.Open());
                Assert.Equal(2, log.Raised.Count);
            });
        }

        [Fact]
        public void TheOperatorTurningTheStateOffAcknowledgesAndADisabledProfileRaisesNoAlarm()
        {
            WithLaunchedAlarms((manager, bottom, server, log) =>
            {
                bottom.Ping(1, Profile("PV1", 12.0, 40.0));
                // The operator writes the off state through the parameter server, which
                // acknowledges the open message.
                Set(server, ParameterText.BottomProfiling.BottomAlarmStateString, StateOff);
                Assert.Empty(log.Open());

                // The activation string switches PV1 off and leaves PV2 on. PV1 at depth 30, below
                // the limit, then raises nothing, and Raised keeps only the message from ping 1.
                Set(server, ParameterText.BottomProfiling.BottomProfileAlarmActivationString, "PV1:0;PV2:1");
                bottom.Ping(2, Profile("PV1", 12.0, 30.0));
                Assert.Equal(StateOff, State(manager));
                Assert.Single(log.Raised);
            });
        }
    }
}
