/*
 * Exercises four parts of the program: the calculation manager's log intervals, the EK80
 * calibration report and transducer calibration file, the regions manager's depth layer channels,
 * and the transceiver installation page's save. The calculation and regions tests launch
 * components through ComponentManager from an XML configuration in which the test classes here
 * take core component names (PingSourceStandIn under the transceiver manager's name,
 * ProcessedDataPublisherStandIn as ProcessingMgr). Data goes in through those classes: Ping
 * publishes ping number and distance that drive the intervals, and Publish serializes ping data to
 * the layer channel's subscriptions. Results are read back from the NewLogInterval events, the
 * screen messages, the publisher's recorded subscription changes or the XML files written. Each
 * launch is wrapped in try/finally so components shut down even when an assertion fails, and
 * internal or private members are reached by reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Lornevia.Calibration.CalibrationEK80;
using Lornevia.CommonAndInterfaces.Interfaces;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.Interop.EsTopMenuManagement;
using Lornevia.CommonAndInterfaces.Interop.RegionManagement;
using Lornevia.CommonAndInterfaces.Interop.ScreenManagement;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Interop.ProcessingManagement;
using Lornevia.EchoSounderViews.RegionsManager.DepthLayer;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.ComponentManagement.ComponentManager;
using Lornevia.EchoSounderProcessing.CalculationMgr;
using Installation = Lornevia.FormsAndControls.CommonWpfForms;
using Lornevia.SonarCoreStandIns;
using Xunit;

namespace Lornevia.Tests
{
    /// <summary>
    /// Stands in for the core's transceiver manager (a host) as far as the calculation manager reads
    /// it: the ping number and the sailed distance, published once a ping.
    /// </summary>
    public class PingSourceStandIn : ParameterProviderComponent
    {
        /// <summary>
        /// Both parameters are registered by their EKText names; because Config() lists this
        /// component under the transceiver manager's component name, the calculation manager finds
        /// them there.
        /// </summary>
        public readonly IntParameter PingNumber = new IntParameter();
        public readonly DoubleParameter VesselDistance = new DoubleParameter();

        /// <summary>
        /// Each parameter starts at its default, ping 0 and distance 0.0, which is what a reader
        /// sees before the first Ping.
        /// </summary>
        public PingSourceStandIn()
        {
            ParameterAttributeKeys.Supply();
            Add(PingNumber.Initialize(EKText.PingNumberString, "Ping number", 0));
            Add(VesselDistance.Initialize(EKText.VesselDistanceString, "Sailed distance [nmi]", 0.0, 0.0, 100000.0, 0.0));
        }

        /// <summary> One ping: its number, the distance sailed and its time (100 ns ticks) </summary>
        public void Ping(int pingNo, double distance, ulong time)
        {
            // The number is updated before the distance. In the distance test the interval that a
            // distance opens is reported with that same ping's number. The time given to
            // TimedUpdate is the value the time-axis test places on multiples of its span.
            PingNumber.Update(pingNo);
            VesselDistance.TimedUpdate(distance, time);
        }
    }

    /// <summary>
    /// Stands in for the screen manager (a host): keeps the messages posted to it.
    /// </summary>
    public class ScreenManagerStandIn : IComponentRunControl, IScreenManager, ICommandTarget
    {
        /// <summary>
        /// Each posted message is kept as (message id, wParam), in posting order; lParam is not
        /// kept, and Posted compares only these two.
        /// </summary>
        public readonly List<Tuple<int, int>> Messages = new List<Tuple<int, int>>();

        /// <summary>
        /// Called by the calculation manager for every screen message; nothing is dispatched.
        /// </summary>
        public void SendMessage(int message, int wParam, int lParam)
        {
            Messages.Add(Tuple.Create(message, wParam));
        }

        /// <summary>
        /// The run-control steps do nothing and return true, so ComponentManager loads, starts and
        /// shuts this component down like any other.
        /// </summary>
        public bool LoadConfiguration(IHierarchicalParameterStg stg) { return true; }
        public bool AcquireServices(IServiceProvider integrator) { return true; }
        public bool Start() { return true; }
        public bool Stop() { return true; }
        public bool ReleaseServices() { return true; }
    }

    /// <summary>
    /// The calculation manager (004) launched by ComponentManager with the core's stand-ins and the
    /// two stand-ins above; pings and distance come through the parameter server.
    /// </summary>
    public class CalculationTests
    {
        /// <summary>
        /// One second in 100 ns ticks, 10,000,000: the unit of Ping's time and of the time span
        /// parameter.
        /// </summary>
        private const ulong Second = 10000000;

        /// <summary>
        /// StartOrder puts the calculation manager (20) after the log and parameter server (0 and
        /// 1) and after the two components it reads from (10). The ping source is listed under the
        /// transceiver manager's component name. The empty elements after Components give each
        /// listed component a configuration section of its own.
        /// </summary>
        private static string Config()
        {
            return
            "<ApplicationConfiguration><Components>" +
            "<StatusMessageLogger Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.StatusMessageLogger\" StartOrder=\"0\"/>" +
            "<ParameterServer Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.ParameterServer\" StartOrder=\"1\"/>" +
            "<" + EKText.TransceiverMgrString + " Type=\"Lornevia.Tests.dll;Lornevia.Tests.PingSourceStandIn\" StartOrder=\"10\"/>" +
            "<ScreenManager Type=\"Lornevia.Tests.dll;Lornevia.Tests.ScreenManagerStandIn\" StartOrder=\"10\"/>" +
            "<" + EKText.CalculationManagerString + " Type=\"CalculationMgr.dll;Lornevia.EchoSounderProcessing.CalculationMgr.CalculationManager\" StartOrder=\"20\"/>" +
            "</Components>" +
            "<" + EKText.TransceiverMgrString + "/><ScreenManager/><" + EKText.CalculationManagerString + "/>" +
            "</ApplicationConfiguration>";
        }

        /// <summary>
        /// What a launched test works with: the manager, the components fetched from it, and every
        /// LogIntervalEventArgs raised since the last Clear.
        /// </summary>
        internal sealed class Launched
        {
            public ComponentManager Manager;
            public PingSourceStandIn Pings;
            public ScreenManagerStandIn Screen;
            public ICalculationManager Calculation;
            public IParameterServerDN Server;
            /// <summary>
            /// Filled by the NewLogInterval handler that WithLaunchedCalculation attaches, axis
            /// changes included.
            /// </summary>
            public readonly List<LogIntervalEventArgs> Intervals = new List<LogIntervalEventArgs>();

            /// <summary>
            /// Sets a calculation manager parameter by its path, component name then parameter
            /// name, and fails the test unless the server's result is 0.
            /// </summary>
            public void Set(string name, object value)
            {
                int result = 0;
                Server.SetParameterNC_r(EKText.CalculationManagerString + "/" + name, value, ref result);
                Assert.Equal(0, result);
            }

            /// <summary> Forgets the intervals and messages so far </summary>
            public void Clear()
            {
                // Tests call this after their set-up, so events and screen messages caused by Set
                // (such as an axis change) do not reach the asserts that follow.
                Intervals.Clear();
                Screen.Messages.Clear();
            }

            /// <summary>
            /// The ping number of each recorded interval event, in order, leaving out axis changes;
            /// the axis-change test reads Intervals directly to see those.
            /// </summary>
            public List<int> NewIntervals()
            {
                var pings = new List<int>();
                foreach (var args in Intervals)
                {
                    if (!args.AxisChanged)
                    {
                        pings.Add(args.PingNumber);
                    }
                }
                return pings;
            }

            /// <summary>
            /// The wParam of each message posted with the given id, in posting order; for
            /// WM_NEW_LOG_INTERVALL that is the ping number, 1, 6 and 11 in the ping span test.
            /// </summary>
            public List<int> Posted(int message)
            {
                var values = new List<int>();
                foreach (var posted in Screen.Messages)
                {
                    if (posted.Item1 == message)
                    {
                        values.Add(posted.Item2);
                    }
                }
                return values;
            }
        }

        internal static void WithLaunchedCalculation(Action<Launched> test)
        {
            // MsgLog is initialized with null before the launch and again after shutdown, so each
            // test starts from the same MsgLog state.
            ParameterAttributeKeys.Supply();
            MsgLog.Initialize(null);
            var manager = new ComponentManager();
            // The temporary folder serves as installation root and the global storage is an empty
            // configuration, so only Config() decides what is launched.
            manager.InstallationRootCatalog = System.IO.Path.GetTempPath();
            manager.GlobalParameterStorage = (IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString("<ApplicationConfiguration/>");
            manager.ConfigurationParameterStorage = (IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString(Config());
            try
            {
                // If LaunchComponents returns false the test fails here, before any service is
                // fetched.
                Assert.True(manager.LaunchComponents(ApplicationProperties.ApplicationBinPath));
                var launched = new Launched
                {
                    Manager = manager,
                    Pings = (PingSourceStandIn)manager.GetService(typeof(PingSourceStandIn)),
                    Screen = (ScreenManagerStandIn)manager.GetService(typeof(ScreenManagerStandIn)),
                    Calculation = (ICalculationManager)manager.GetService(typeof(ICalculationManager)),
                    Server = (IParameterServerDN)manager.GetService(typeof(IParameterServerDN)),
                };
                ((ICalculationManager2)launched.Calculation).NewLogInterval += (sender, args) => launched.Intervals.Add(args);
                // The NewLogInterval handler is attached before the test body runs, so every
                // interval and axis change the test causes is recorded.
                test(launched);
            }
            finally
            {
                // Shutdown runs even when the test throws, so a failed assertion does not leave
                // components running into the next test.
                manager.ShutdownComponents();
                MsgLog.Initialize(null);
            }
        }

        /// <summary>
        /// Reads the calculation manager's NewLogInterval parameter from the component itself, not
        /// through the parameter server; in both interval tests it reads 3 after three intervals
        /// have been opened.
        /// </summary>
        private static int LogInterval(Launched launched)
        {
            object value;
            int result;
            ((IParameterProviderDN)launched.Calculation).GetParameter_r("NewLogInterval", out value, out result);
            Assert.Equal(0, result);
            return (int)value;
        }

        /// <summary>
        /// Finds a form's control by its field name, walking from the runtime type up through the
        /// base types, because Type.GetField does not return private fields declared on a base
        /// class. No field in the chain gives MissingFieldException; a field that is not a T gives
        /// InvalidCastException.
        /// </summary>
        internal static T Control<T>(object form, string name)
        {
            for (Type type = form.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
                if (field != null)
                {
                    return (T)field.GetValue(form);
                }
            }
            throw new MissingFieldException(form.GetType().Name, name);
        }

        [Fact]
        public void PingsAdvanceTheIntervalByThePingSpan()
        {
            WithLaunchedCalculation(c =>
            {
                c.Set(EKText.HorizontalAxisString, (int)enumViewAxis.axisPingNumber);
                c.Set(EKText.PingSpanString, 5);
                c.Clear();
                // With 0 as the second argument the one grid recalculation posted is MasterTerm,
                // whereas the last-ping tests, which pass 4, see MasterRun.
                c.Calculation.SetLogInterval(0, 0, 11);

                for (int ping = 1; ping <= 12; ping++)
                {
                    // Each ping moves 0.01 and one second on; on the ping axis neither decides
                    // when an interval opens.
                    c.Pings.Ping(ping, 0.01 * ping, (ulong)ping * Second);
                }

                // Ping 1 opens the first interval, then every fifth ping does: 1 + 5 = 6, 6 + 5 =
                // 11; ping 12 is four short of 16. Each opened interval is also posted to the
                // screen with its ping number.
                Assert.Equal(new[] { 1, 6, 11 }, c.NewIntervals());
                Assert.Equal(new[] { 1, 6, 11 }, c.Posted(EKMessages.WM_NEW_LOG_INTERVALL));
                Assert.Equal(new[] { (int)enumRegGridMessages.Grid_Data_MasterTerm }, c.Posted(EKMessages.WM_GRID_RECALCULATION));
                Assert.Equal(3, LogInterval(c));
            });
        }

        [Fact]
        public void SailedDistanceAdvancesTheIntervalByTheDistanceSpan()
        {
            WithLaunchedCalculation(c =>
            {
                c.Set(EKText.HorizontalAxisString, (int)enumViewAxis.axisVesselDistance);
                c.Set(EKText.DistanceSpanString, 0.5);
                c.Clear();
                // The axis start: the next distance tick is the next multiple of the span.
                c.Calculation.SetLogInterval((int)enumViewAxis.axisVesselDistance, 0.0, 3);

                // With ticks at multiples of 0.5 from the axis start: ping 1 (0.1) opens the first
                // interval, ping 3 reaches the 0.5 tick, and ping 6 (1.05) passes 1.0; ping 7
                // (1.2) is short of 1.5, and pings 2, 4 and 5 lie between ticks.
                double[] distances = { 0.1, 0.3, 0.5, 0.7, 0.9, 1.05, 1.2 };
                for (int i = 0; i < distances.Length; i++)
                {
                    c.Pings.Ping(i + 1, distances[i], (ulong)(i + 1) * Second);
                }

                Assert.Equal(new[] { 1, 3, 6 }, c.NewIntervals());
                Assert.Equal(3, LogInterval(c));
            });
        }

        /// <summary>
        /// A distance jump of more than one span realigns the tick to the span after the new
        /// distance without opening an interval; the next tick crossed opens one.
        /// </summary>
        [Fact]
        public void ADistanceJumpRealignsTheTickWithoutOpeningAnInterval()
        {
            WithLaunchedCalculation(c =>
            {
                c.Set(EKText.HorizontalAxisString, (int)enumViewAxis.axisVesselDistance);
                // No span is set, so the default distance span applies, which the form test shows
                // as 1.0. Ping 1 at 0.2 comes before Clear, so its interval is not asserted.
                c.Calculation.SetLogInterval((int)enumViewAxis.axisVesselDistance, 0.0, 3);
                c.Pings.Ping(1, 0.2, Second);
                c.Clear();

                // From 0.2 to 3.4 is more than one span of 1.0, so the tick moves to 4.0 without
                // an interval; ping 3 at 3.9 is still short of it.
                c.Pings.Ping(2, 3.4, 2 * Second);
                c.Pings.Ping(3, 3.9, 3 * Second);
                Assert.Empty(c.NewIntervals());

                // 4.0 reaches the realigned tick and opens the one interval.
                c.Pings.Ping(4, 4.0, 4 * Second);
                Assert.Equal(new[] { 4 }, c.NewIntervals());
            });
        }

        /// <summary>
        /// On the time axis a gap of several spans opens one interval, not one per span, and the
        /// ticks stay on whole multiples of the span.
        /// </summary>
        [Fact]
        public void ATimeGapOfSeveralSpansOpensOneInterval()
        {
            WithLaunchedCalculation(c =>
            {
                // A 60 s span in ticks, set as an unsigned 64-bit value.
                const ulong span = 60 * Second;
                c.Set(EKText.HorizontalAxisString, (int)enumViewAxis.axisTime);
                c.Set(EKText.TimeSpanString, span);
                c.Clear();
                c.Calculation.SetLogInterval(0, 0, 11);

                // Ticks lie on whole multiples of 60 s. Ping 1 opens the first interval; ping 3 at
                // 101 spans + 1 s passes the 101 tick; ping 4, after a gap to 105 spans + 1 s,
                // opens one interval and moves the tick to 106 spans, which ping 6 passes. Pings 2
                // and 5 stay inside a span. Unlike the distance jump, this gap does open an
                // interval.
                c.Pings.Ping(1, 0.1, 100 * span + Second);
                c.Pings.Ping(2, 0.2, 100 * span + 30 * Second);
                c.Pings.Ping(3, 0.3, 101 * span + Second);
                c.Pings.Ping(4, 0.4, 105 * span + Second);
                c.Pings.Ping(5, 0.5, 105 * span + 30 * Second);
                c.Pings.Ping(6, 0.6, 106 * span + Second);

                Assert.Equal(new[] { 1, 3, 4, 6 }, c.NewIntervals());
            });
        }

        /// <summary>
        /// A new axis is announced to the subscribers as an axis change, not as an interval, and
        /// only its own span is shown.
        /// </summary>
        [Fact]
        public void ChangingTheAxisAnnouncesTheAxisAndShowsOnlyItsSpan()
        {
            WithLaunchedCalculation(c =>
            {
                // Clear comes before the axis is set, so the only recorded event is the one the
                // change raises, and Single shows that no interval event comes with it.
                c.Clear();
                c.Set(EKText.HorizontalAxisString, (int)enumViewAxis.axisTime);

                Assert.Single(c.Intervals);
                Assert.True(c.Intervals[0].AxisChanged);
                Assert.Equal((int)enumViewAxis.axisTime, c.Intervals[0].IntervalAxis);
                Assert.Equal((int)enumViewAxis.axisTime, ((ICalculationManager2)c.Calculation).IntervalAxis);
            });
        }

        /// <summary>
        /// The last ping of a replay sends MasterRun once; the limit then goes back to its default.
        /// </summary>
        [Fact]
        public void TheLastPingSendsMasterRunOnce()
        {
            WithLaunchedCalculation(c =>
            {
                c.Set(EKText.HorizontalAxisString, (int)enumViewAxis.axisPingNumber);
                // Five pings with 4 as the second argument. Posted must equal a single MasterRun,
                // so neither MasterTerm nor a second MasterRun is posted.
                c.Calculation.SetLogInterval(0, 4, 13);
                for (int ping = 1; ping <= 5; ping++)
                {
                    c.Pings.Ping(ping, 0.01 * ping, (ulong)ping * Second);
                }

                Assert.Equal(new[] { (int)enumRegGridMessages.Grid_Data_MasterRun }, c.Posted(EKMessages.WM_GRID_RECALCULATION));
            });
        }

        /// <summary>
        /// A ping span of 0 opens no interval, and the last ping still sends MasterRun.
        /// </summary>
        [Fact]
        public void APingSpanOfZeroOpensNoIntervalAndTheLastPingStillSendsMasterRun()
        {
            WithLaunchedCalculation(c =>
            {
                c.Set(EKText.HorizontalAxisString, (int)enumViewAxis.axisPingNumber);
                c.Set(EKText.PingSpanString, 0);
                c.Calculation.SetLogInterval(0, 4, 13);
                for (int ping = 1; ping <= 5; ping++)
                {
                    c.Pings.Ping(ping, 0.01 * ping, (ulong)ping * Second);
                }

                // Empty even for ping 1, which opens the first interval when the span is 5.
                Assert.Empty(c.NewIntervals());
                Assert.Equal(new[] { (int)enumRegGridMessages.Grid_Data_MasterRun }, c.Posted(EKMessages.WM_GRID_RECALCULATION));
            });
        }

        /// <summary>
        /// CalculationIntervalForm (WinForms, under Xvfb) on the launched manager: it shows the
        /// current axis and span; choosing pings and a new span, OK sets both parameters.
        /// </summary>
        [Fact]
        public void CalculationIntervalFormShowsTheIntervalAndOkSetsTheNewOne()
        {
            WithLaunchedCalculation(c =>
            {
                c.Set(EKText.HorizontalAxisString, (int)enumViewAxis.axisVesselDistance);
                // Initialize takes the component manager as its only argument; the asserts below
                // show the form reading the launched calculation manager's axis and span.
                var form = new CalculationIntervalForm();
                ((IFormControl)form).Initialize(new object[] { c.Manager });
                form.Show();
                // DoEvents processes the window messages queued by Show before the controls are
                // read.
                Application.DoEvents();
                Assert.True(Control<RadioButton>(form, "radioDistance").Checked);
                // 1.0 is the distance span in effect, since this test sets none.
                Assert.Equal(1.0m, Control<NumericUpDown>(form, "distanceUpDown").Value);

                Control<RadioButton>(form, "radioPing").Checked = true;
                Control<NumericUpDown>(form, "pingUpDown").Value = 50;
                // PerformClick runs the OK button's Click handler as a click would, and DoEvents
                // then processes what that queued.
                Control<Button>(form, "ButtonOk").PerformClick();
                Application.DoEvents();

                Assert.Equal((int)enumViewAxis.axisPingNumber, ((ICalculationManager2)c.Calculation).IntervalAxis);
                object span;
                // The span comes back boxed as an object; for the ping axis it is the int 50
                // chosen on the form.
                c.Calculation.GetLogInterval((int)enumViewAxis.axisPingNumber, out span, 1);
                Assert.Equal(50, span);
            });
        }
    }
    /// <summary>
    /// The EK80 calibration's files (005): the calibration report and the transducer calibration
    /// file with the gains a calibration found.
    /// </summary>
    public class CalibrationEK80Tests
    {
        /// <summary> The calibration dialog's view model as the report writer sees it </summary>
        private sealed class CalibrationViewModel : ICalibrationFormControlViewModel
        {
            /// <summary>
            /// Each value the report writer sets as Progress, in order; the getter returns the
            /// latest, or 0 before any.
            /// </summary>
            public readonly List<int> Reported = new List<int>();

            public int Progress
            {
                get { return Reported.Count == 0 ? 0 : Reported[Reported.Count - 1]; }
                set { Reported.Add(value); }
            }
        }

        /// <summary> A broadband calibration of a 90-160 kHz channel against a 38.1 mm sphere </summary>
        private static CalibrationParameters Parameters()
        {
            // The nominal gains 26.5, 27.0 and 27.25 at 100, 130 and 160 kHz are the base to which
            // a result's GainAdjust is added, in the report and in the calibration file.
            // ValidFrequencyBands holds the start and end of each band in pairs.
            return new CalibrationParameters
            {
                FileName = "Calibration-ES120-7C-117.xml",
                Description = "Harbour calibration",
                ApplicationName = "Sounder",
                ApplicationVersion = "2.1.0",
                TransducerName = "ES120-7C",
                TransducerSerialNo = "117",
                BeamType = 1,
                FrequencyArray = new[] { 100000, 130000, 160000 },
                FrequencyStart = 100000,
                NominalGainArray = new[] { 26.5, 27.0, 27.25 },
                BeamWidthAlongshipArray = new[] { 7.1, 6.9, 6.7 },
                BeamWidthAthwartshipArray = new[] { 7.0, 6.8, 6.6 },
                BeamOffsetAlongshipArray = new[] { 0.0, 0.0, 0.0 },
                BeamOffsetAthwartshipArray = new[] { 0.0, 0.0, 0.0 },
                NominalEquivalentBeamAngleArray = new[] { -21.0, -21.3, -21.6 },
                NominalEquivalentBeamAngle = -21.0,
                AngleSensitivityAlongshipArray = new[] { 23.0, 23.0, 23.0 },
                AngleSensitivityAthwartshipArray = new[] { 23.0, 23.0, 23.0 },
                ImpedanceArray = new[] { 75.0, 75.0, 75.0 },
                PhaseArray = new[] { 0.0, 0.0, 0.0 },
                SaCorrection = 0.0,
                ChannelName = "WBT 1-1 ES120-7C",
                TransceiverType = 0,
                TransceiverSerialNo = "400001",
                TransceiverSoftwareVersion = "1.12",
                ChannelFrequencyStart = 90000,
                ChannelFrequencyEnd = 160000,
                MainOperation = "Calibration",
                SoundVelocity = 1494.5,
                AbsorptionCoefficient = 0.038,
                Temperature = 10.0,
                Salinity = 35,
                Acidity = 8.0,
                PulseForm = 1,
                PulseLength = 0.001024,
                TransmitPower = 250,
                SampleInterval = 0.000008,
                TsDeviation = 5,
                TsDetectionStartRange = 5,
                TsDetectionRange = 15,
                TsDetectionMinValue = -50,
                ReferenceTargetSphereName = "WC38.1",
                ReferenceTargetSphereValues = new[] { -39.5, -40.1, -39.8, -40.4 },
                StartFrequency = 100000,
                EndFrequency = 160000,
                ValidFrequencyBands = new[] { 95000, 125000, 135000, 160000 },
                LongitudinalSoundSpeed = 6853,
                TransversalSoundSpeed = 4171,
                Diameter = 38.1,
                Density = 14900,
            };
        }

        /// <summary>
        /// The frequency responses are derived from tsComp: compensated tsComp, +0.25 and -0.25,
        /// uncompensated each 0.5 lower. Hit 2 at -39.9 gives -39.90;-39.65;-40.15 in the report.
        /// RawTime grows by 10,000,000 per hit number.
        /// </summary>
        private static SingleTargetData Hit(int number, double range, double tsComp)
        {
            return new SingleTargetData
            {
                Number = number,
                RawTime = 131000000000000000 + (ulong)number * 10000000,
                Range = range,
                TsComp = tsComp,
                TsUncomp = tsComp - 0.5,
                FrequencyResponseAvailable = true,
                FrequencyMin = 100000,
                FrequencyMax = 160000,
                CompensatedFrequencyResponse = new[] { tsComp, tsComp + 0.25, tsComp - 0.25 },
                UncompensatedFrequencyResponse = new[] { tsComp - 0.5, tsComp - 0.25, tsComp - 0.75 },
                WithinMaxBeamCompensation = new[] { 1, 1, 0 },
            };
        }

        /// <summary>
        /// Results for the first two of the three frequencies: index 0 lowers the 100 kHz gain by
        /// 0.32 and index 1 raises the 130 kHz gain by 0.18; 160 kHz has no result.
        /// </summary>
        private static List<WBTCalibrationResult> Results()
        {
            return new List<WBTCalibrationResult>
            {
                new WBTCalibrationResult { Frequency = 100000, FrequencyIndex = 0, GainAdjust = -0.32, TsRmsError = 0.1234, AlongBeamwidth = 7.2, AthwartBeamwidth = 7.05, AlongOffset = 0.1, AthwartOffset = -0.2, Impedance = 74.0, Phase = 1.5, SaCorrection = -0.04 },
                new WBTCalibrationResult { Frequency = 130000, FrequencyIndex = 1, GainAdjust = 0.18, TsRmsError = 0.2345, AlongBeamwidth = 6.95, AthwartBeamwidth = 6.85, AlongOffset = 0.05, AthwartOffset = -0.1, Impedance = 73.0, Phase = 2.5, SaCorrection = -0.02 },
            };
        }

        [Fact]
        public void TheCalibrationReportHoldsTheSettingsTheHitsAndTheNewGains()
        {
            ParameterAttributeKeys.Supply();
            using (var folder = new TempFolder())
            {
                var viewModel = new CalibrationViewModel();
                // The storage is given the view model, through which it reports progress.
                var storage = new XmlDataStorage(viewModel);

                Assert.True(storage.GenerateCalibrationReport(folder.Path, "report.xml", Parameters(), new[] { Hit(1, 10.2, -40.3), Hit(2, 10.4, -39.9) }, Results()));

                var report = new XmlDocument();
                report.Load(folder.File("report.xml"));
                XmlNode calibration = report.SelectSingleNode("Root/Calibration");
                Assert.Equal("Harbour calibration", calibration.SelectSingleNode("Description").InnerText);
                XmlNode common = calibration.SelectSingleNode("Common");
                Assert.Equal("ES120-7C", common.SelectSingleNode(EKText.TransducerString + "/Name").InnerText);
                // Numbers are written with two decimals (1494.5 as 1494.50, and the previous gains
                // as 26.50;27.00;27.25), except the pulse length, written as 0.001024.
                Assert.Equal("1494.50", common.SelectSingleNode(EKText.EnvironmentDataString + "/" + EKText.SoundVelocityString).InnerText);
                Assert.Equal("0.001024", common.SelectSingleNode("TransceiverSetting/" + EKText.PulseLengthString).InnerText);
                Assert.Equal("26.50;27.00;27.25", common.SelectSingleNode("PreviousModelParameters/" + EKText.GainString).InnerText);
                // The four band limits are written as pairs: a comma inside a band, a semicolon
                // between bands.
                Assert.Equal("95000,125000;135000,160000", calibration.SelectSingleNode("TargetReference/ValidFrequencyBands").InnerText);

                XmlNodeList hits = calibration.SelectNodes("TargetHits/HitData");
                Assert.Equal(2, hits.Count);
                Assert.Equal("-39.90;-39.65;-40.15", hits[1].SelectSingleNode("CompensatedFrequencyResponse").InnerText);
                Assert.Equal("1;1;0", hits[1].SelectSingleNode("WithinMaxBeamCompensation").InnerText);
                // With two hits the view model is given 50, then 100.
                Assert.Equal(new[] { 50, 100 }, viewModel.Reported);

                XmlNode results = calibration.SelectSingleNode("CalibrationResults");
                Assert.Equal("100000;130000", results.SelectSingleNode(EKText.FrequencyString).InnerText);
                // The new gains are nominal plus adjustment: 26.5 - 0.32 = 26.18 and 27.0 + 0.18 =
                // 27.18; only the two frequencies with results appear.
                Assert.Equal("26.18;27.18", results.SelectSingleNode(EKText.GainString).InnerText);
                Assert.Equal("0.10;0.05", results.SelectSingleNode(EKText.AngleOffsetAlongshipString).InnerText);
                Assert.Equal("7.20;6.95", results.SelectSingleNode(EKText.BeamWidthAlongshipString).InnerText);
            }
        }

        /// <summary>
        /// A report kept in memory gets only its results replaced on a results-only save; the hits
        /// stay.
        /// </summary>
        [Fact]
        public void AResultsOnlySaveReplacesTheResultsAndKeepsTheHits()
        {
            ParameterAttributeKeys.Supply();
            using (var folder = new TempFolder())
            {
                // The same storage saves both times, so the second save works on the report the
                // first one kept.
                var storage = new XmlDataStorage(new CalibrationViewModel());
                var hits = new[] { Hit(1, 10.2, -40.3) };
                Assert.True(storage.GenerateCalibrationReport(folder.Path, "report.xml", Parameters(), hits, Results()));
                var second = Results();
                second.RemoveAt(1);
                // The second list keeps only the 100 kHz result, now adjusted by +0.5.
                second[0].GainAdjust = 0.5;

                // The trailing true selects the results-only save; the hits are passed again but
                // are not written a second time.
                Assert.True(storage.GenerateCalibrationReport(folder.Path, "report.xml", Parameters(), hits, second, true));

                var report = new XmlDocument();
                report.Load(folder.File("report.xml"));
                Assert.Single(report.SelectNodes("Root/Calibration/TargetHits/HitData").Cast<XmlNode>());
                Assert.Single(report.SelectNodes("Root/Calibration/CalibrationResults").Cast<XmlNode>());
                // 26.5 + 0.5 = 27.00, and the single CalibrationResults node shows that the first
                // results were replaced, not added to.
                Assert.Equal("27.00", report.SelectSingleNode("Root/Calibration/CalibrationResults/" + EKText.GainString).InnerText);
            }
        }

        /// <summary>
        /// MethodInfo.Invoke needs every argument, so the optional flag is passed explicitly; an
        /// exception thrown inside the handler reaches the caller wrapped in
        /// TargetInvocationException.
        /// </summary>
        private static bool UpdateTrListCalibration(string calFile, CalibrationParameters parameters, List<WBTCalibrationResult> results, bool clearOldParameters = false)
        {
            // TrListCalibrationHandler is internal to the calibration assembly.
            Type handler = typeof(XmlDataStorage).Assembly.GetType("Lornevia.Calibration.CalibrationEK80.TrListCalibrationHandler");
            object instance = Activator.CreateInstance(handler);
            return (bool)handler.GetMethod("UpdateTrListCalibration").Invoke(instance, new object[] { calFile, parameters, results, clearOldParameters });
        }

        /// <summary>
        /// A calibration file that already holds this transducer: the entry at a calibrated
        /// frequency takes the nominal gain plus the adjustment, a new frequency gets its own
        /// entry, the other entries and transducers stay, and the report is referenced.
        /// </summary>
        [Fact]
        public void TheCalibrationFileTakesTheNewGainsOfTheTransducer()
        {
            ParameterAttributeKeys.Supply();
            using (var folder = new TempFolder())
            {
                // The attribute names come from EKText, so the file written below uses the same
                // names the handler reads.
                string f = EKText.FrequencyString, g = EKText.GainString, n = EKText.TransducerNameString;
                string calFile = folder.File("TransducerCalibration.xml");
                // Before the update: ES120-7C has entries at 100 kHz (gain 26.40) and 160 kHz
                // (27.30), both with reference 1; ES38-7 has none; one calibration reference
                // exists.
                System.IO.File.WriteAllText(calFile,
                    "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Root><TransducerData>" +
                    "<Transducer " + n + "=\"ES120-7C\" TransducerSerialNumber=\"117\">" +
                    "<FrequencyPar " + f + "=\"100000\" " + g + "=\"26.40\" " + EKText.SaCorrectionString + "=\"0.00\" " +
                    EKText.BeamWidthAlongshipString + "=\"7.00\" " + EKText.BeamWidthAthwartshipString + "=\"7.00\" " +
                    EKText.AngleOffsetAlongshipString + "=\"0.00\" " + EKText.AngleOffsetAthwartshipString + "=\"0.00\" " +
                    EKText.ImpedanceString + "=\"75.00\" " + EKText.PhaseString + "=\"0.00\" RefNo=\"1\"/>" +
                    "<FrequencyPar " + f + "=\"160000\" " + g + "=\"27.30\" RefNo=\"1\"/>" +
                    "</Transducer>" +
                    "<Transducer " + n + "=\"ES38-7\" TransducerSerialNumber=\"30\"/>" +
                    "</TransducerData><CalibrationReferences>" +
                    "<CalibrationReference Number=\"1\" File=\"Calibration-old.xml\"/>" +
                    "</CalibrationReferences></Root>");

                Assert.True(UpdateTrListCalibration(calFile, Parameters(), Results()));

                var file = new XmlDocument();
                file.Load(calFile);
                XmlNodeList transducers = file.SelectNodes("Root/TransducerData/Transducer");
                Assert.Equal(2, transducers.Count);
                var gains = new List<string>();
                foreach (XmlNode entry in transducers[0].SelectNodes("FrequencyPar"))
                {
                    gains.Add(entry.Attributes[f].Value + "=" + entry.Attributes[g].Value + " ref " + entry.Attributes["RefNo"].Value);
                }
                // 100 kHz becomes 26.5 - 0.32 = 26.18, from the nominal gain and not the file's
                // 26.40, and points to the new reference 2. 160 kHz, with no result, keeps 27.30
                // and reference 1. 130 kHz is appended last with 27.0 + 0.18 = 27.18.
                Assert.Equal(new[] { "100000=26.18 ref 2", "160000=27.30 ref 1", "130000=27.18 ref 2" }, gains);
                // The updated entry also takes the result's impedance, 74.0, written as 74.00.
                Assert.Equal("74.00", transducers[0].SelectSingleNode("FrequencyPar").Attributes[EKText.ImpedanceString].Value);
                // The new report's reference is added beside the old one, giving two.
                Assert.Equal(2, file.SelectNodes("Root/CalibrationReferences/*").Count);
            }
        }
    }
    /// <summary>
    /// Stands in for the core's processing manager (a host) as a processed-data publisher: it keeps
    /// the subscriptions the layers open and publishes a ping's data to those of one kind (the
    /// first field of the subscription string).
    /// </summary>
    public class ProcessedDataPublisherStandIn : IComponentRunControl, IProcessingManager, IProcessedDataPublisher
    {
        /// <summary>
        /// Subscription strings by cookie; the first comma-separated field is the kind that Open
        /// and Publish match on.
        /// </summary>
        public readonly Dictionary<int, string> Subscriptions = new Dictionary<int, string>();
        /// <summary>
        /// Each change is kept as kind:new string, with the kind taken from the string the
        /// subscription was opened with.
        /// </summary>
        public readonly List<string> Changes = new List<string>();
        private readonly Dictionary<int, IProcessedDataSubscriber> _subscribers = new Dictionary<int, IProcessedDataSubscriber>();
        private int _lastCookie;

        public void OpenSubscription(string bstrSubscription, IProcessedDataSubscriber pSubscriber, out int plCookie)
        {
            // Cookies start at 1 and grow by one per opening; a closed cookie is not given out
            // again.
            plCookie = ++_lastCookie;
            Subscriptions[plCookie] = bstrSubscription;
            _subscribers[plCookie] = pSubscriber;
        }

        public void ChangeDataSubscription(int lCookie, string bstrSubscription)
        {
            // The stored subscription string is not replaced, so later changes keep the kind it
            // was opened with. An unknown cookie makes the Dictionary indexer throw
            // KeyNotFoundException.
            Changes.Add(Subscriptions[lCookie].Split(',')[0] + ":" + bstrSubscription);
        }

        public void CloseDataSubscription(int lCookie)
        {
            Subscriptions.Remove(lCookie);
            _subscribers.Remove(lCookie);
        }

        /// <summary> The open subscriptions of one kind </summary>
        public List<string> Open(string kind)
        {
            return Subscriptions.Values.Where(subscription => subscription.Split(',')[0] == kind).ToList();
        }

        /// <summary> One ping's data to every subscription of the kind </summary>
        public void Publish(string kind, object data)
        {
            // The data is serialized once, and the same buffer goes to each matching subscriber
            // with its cookie and length.
            byte[] buffer = RawSerializing.Serialize(data);
            // ToList takes a copy first, so a subscriber that opens or closes a subscription while
            // being notified does not change the dictionary during its enumeration.
            foreach (var subscription in Subscriptions.Where(s => s.Value.Split(',')[0] == kind).ToList())
            {
                _subscribers[subscription.Key].NotifyDataChanged(subscription.Key, buffer.Length, buffer);
            }
        }

        public bool LoadConfiguration(IHierarchicalParameterStg stg) { return true; }
        public bool AcquireServices(IServiceProvider integrator) { return true; }
        public bool Start() { return true; }
        public bool Stop() { return true; }
        public bool ReleaseServices() { return true; }
    }

    /// <summary>
    /// The regions manager (041) launched by ComponentManager with the core's stand-ins, the
    /// calculation manager and the stand-ins above: an integration layer's channel integrates the
    /// pings the processing manager publishes.
    /// </summary>
    public class RegionsTests
    {
        private const ulong Second = 10000000;

        /// <summary>
        /// As for the calculation tests, plus the processed-data publisher as ProcessingMgr at
        /// StartOrder 5 and the regions manager last at 30; no screen manager is listed.
        /// </summary>
        private static string Config()
        {
            return
            "<ApplicationConfiguration><Components>" +
            "<StatusMessageLogger Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.StatusMessageLogger\" StartOrder=\"0\"/>" +
            "<ParameterServer Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.ParameterServer\" StartOrder=\"1\"/>" +
            "<ProcessingMgr Type=\"Lornevia.Tests.dll;Lornevia.Tests.ProcessedDataPublisherStandIn\" StartOrder=\"5\"/>" +
            "<" + EKText.TransceiverMgrString + " Type=\"Lornevia.Tests.dll;Lornevia.Tests.PingSourceStandIn\" StartOrder=\"10\"/>" +
            "<" + EKText.CalculationManagerString + " Type=\"CalculationMgr.dll;Lornevia.EchoSounderProcessing.CalculationMgr.CalculationManager\" StartOrder=\"20\"/>" +
            "<RegionsManager Type=\"RegionsManager.dll;Lornevia.EchoSounderViews.RegionsManager.RegionsManager\" StartOrder=\"30\"/>" +
            "</Components>" +
            "<ProcessingMgr/><" + EKText.TransceiverMgrString + "/><" + EKText.CalculationManagerString + "/><RegionsManager/>" +
            "</ApplicationConfiguration>";
        }

        /// <summary>
        /// A pelagic layer from 10 m, 40 m deep, added as the layer dialog adds it, with a channel
        /// started for one transceiver channel as the echogram starts it.
        /// </summary>
        internal static void WithLayerChannel(Action<ComponentManager, ProcessedDataPublisherStandIn, IDepthLayer, DepthLayerChannel> test)
        {
            ParameterAttributeKeys.Supply();
            MsgLog.Initialize(null);
            var manager = new ComponentManager();
            manager.InstallationRootCatalog = System.IO.Path.GetTempPath();
            manager.GlobalParameterStorage = (IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString("<ApplicationConfiguration/>");
            manager.ConfigurationParameterStorage = (IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString(Config());
            DepthLayerChannel channel = null;
            try
            {
                Assert.True(manager.LaunchComponents(ApplicationProperties.ApplicationBinPath));
                var publisher = (ProcessedDataPublisherStandIn)manager.GetService(typeof(ProcessedDataPublisherStandIn));
                var regions = (IRegionsManager)manager.GetService(typeof(IRegionsManager));
                // Range is the layer's thickness, so the layer spans 10 m to 50 m; the targets in
                // the counting test all lie inside it.
                IDepthLayer layer = regions.AddRegion(new StructIntegrationLayer
                {
                    LayerType = EKText.PelagicString,
                    StartRange = 10.0,
                    Range = 40.0,
                    SvThreshold = -70.0,
                    BottomMargin = 0.5,
                    SvfEnabled = false,
                });
                // No component creates this channel: the test runs its AcquireServices and Start
                // itself, and must therefore stop it itself, in finally.
                channel = new DepthLayerChannel(layer) { ChannelId = "WBT 1-1 ES38" };
                ((IComponentRunControl)channel).AcquireServices(manager);
                ((IComponentRunControl)channel).Start();
                test(manager, publisher, layer, channel);
            }
            finally
            {
                // channel stays null when the launch or AddRegion fails, and then only the manager
                // is shut down; otherwise the channel is stopped before the components it acquired
                // are shut down.
                if (channel != null)
                {
                    ((IComponentRunControl)channel).Stop();
                }
                manager.ShutdownComponents();
                MsgLog.Initialize(null);
            }
        }

        /// <summary>
        /// Every ping carries the same time and distance; only sA differs.
        /// </summary>
        private static StructIntegrationData Ping(double sA)
        {
            return new StructIntegrationData { Time = 131000000000000000, Sa = sA, Distance = 0.01 };
        }

        [Fact]
        public void ALayersChannelIntegratesThePublishedPingsOverTheLayersRange()
        {
            WithLayerChannel((manager, publisher, layer, channel) =>
            {
                Assert.Contains(channel, layer.ChannelList);
                string integration = EKText.IntegrationString;
                // Exactly one integration subscription is open, and it carries the channel's id.
                string subscription = Assert.Single(publisher.Open(integration));
                Assert.Contains(EKText.ChannelIDString + "=WBT 1-1 ES38", subscription);
                // The layer's type and range reach the core's integration once the channel has
                // joined the layer.
                Assert.Contains(integration + ":" + EKText.LayerTypeString + "=" + EKText.PelagicString, publisher.Changes);
                // Ranges are written with two decimals, 10.00 and 40.00.
                Assert.Contains(integration + ":" + EKText.RangeStartString + "=10.00," + EKText.RangeString + "=40.00", publisher.Changes);

                int updates = 0;
                channel.BiomassUpdated += (sender, args) => updates++;
                publisher.Publish(integration, Ping(180.0));
                publisher.Publish(integration, Ping(240.5));

                Assert.Equal(2, updates);
                // CurrentBiomass is the last ping's sA, 240.5, not the sum 420.5; each published
                // ping raises BiomassUpdated once.
                Assert.Equal(240.5, channel.CurrentBiomass);
            });
        }

        /// <summary> One ping's wideband single targets (TS compensated, depth) </summary>
        private static StructTSDataWBT Targets(params double[][] targets)
        {
            // NoOfEchoTraces counts the targets given, while all 100 elements are filled, arrays
            // included; elements past the targets hold zeros. Each target is {compensated TS,
            // depth}, and its uncompensated TS is 1 lower.
            var data = new StructTSDataWBT { Time = 131000000000000000, NoOfEchoTraces = (ushort)targets.Length, EchoTraceElement = new StructEchoTraceWBT[100] };
            for (int i = 0; i < data.EchoTraceElement.Length; i++)
            {
                data.EchoTraceElement[i] = new StructEchoTraceWBT
                {
                    TSComp = i < targets.Length ? targets[i][0] : 0.0,
                    TSUncomp = i < targets.Length ? targets[i][0] - 1.0 : 0.0,
                    Depth = i < targets.Length ? targets[i][1] : 0.0,
                    frequencyLimits = new float[2],
                    uncompensatedFrequencyResponse = new float[1000],
                    compensatedFrequencyResponse = new float[1000],
                    withinMaxBeamCompensation = new int[1000],
                };
            }
            return data;
        }

        /// <summary>
        /// The single targets the core detects in the layer are counted over the pings, and the
        /// strongest of the last ping and of the interval are kept.
        /// </summary>
        [Fact]
        public void ALayersChannelCountsTheSingleTargetsOfThePings()
        {
            WithLayerChannel((manager, publisher, layer, channel) =>
            {
                string targets = EKText.TSDetectionChirpString;
                Assert.Single(publisher.Open(targets));

                // Ping 1 has two targets (-42 at 21.5 m, -38.5 at 30 m) and ping 2 one (-45 at 25
                // m): 3 targets in all.
                publisher.Publish(targets, Targets(new[] { -42.0, 21.5 }, new[] { -38.5, 30.0 }));
                publisher.Publish(targets, Targets(new[] { -45.0, 25.0 }));

                Assert.Equal(3, channel.NumberOfTargets);
                int result;
                // Index 0 gives the last ping's strongest target, its only one at -45; index 1
                // gives the interval's, -38.5 at 30 m from ping 1.
                Assert.Equal(-45.0, channel.GetMaxTs(0, out result).TSComp);
                SingleTarget intervalMax = channel.GetMaxTs(1, out result);
                Assert.Equal(-38.5, intervalMax.TSComp);
                Assert.Equal(30.0, intervalMax.Depth);
            });
        }

        /// <summary>
        /// New layer properties reach the channel: a new range changes the integration, as the
        /// layer dialog's Apply does.
        /// </summary>
        [Fact]
        public void NewLayerPropertiesMoveTheIntegrationRange()
        {
            WithLayerChannel((manager, publisher, layer, channel) =>
            {
                // The properties are read, changed and set back as a whole; setting them is what
                // the layer passes on to its channel.
                StructIntegrationLayer properties = layer.LayerProperties;
                properties.StartRange = 20.0;
                properties.Range = 15.0;
                layer.LayerProperties = properties;

                Assert.Contains(EKText.IntegrationString + ":" + EKText.RangeStartString + "=20.00," + EKText.RangeString + "=15.00", publisher.Changes);
                // LowerRange is start plus range: 20 + 15 = 35.
                Assert.Equal(35.0, ((DepthLayerChannel)layer.ChannelList[0]).LowerRange);
            });
        }

        /// <summary>
        /// Each new log interval of the calculation manager restarts the layer's integration (stop,
        /// then start); an axis change does not.
        /// </summary>
        [Fact]
        public void ANewLogIntervalRestartsTheLayersIntegration()
        {
            WithLayerChannel((manager, publisher, layer, channel) =>
            {
                var calculation = (ICalculationManager)manager.GetService(typeof(ICalculationManager));
                var pings = (PingSourceStandIn)manager.GetService(typeof(PingSourceStandIn));
                // The span of 2 is set before the ping axis, and Changes is cleared after both, so
                // only the changes that the pings cause are compared.
                int result = 0;
                ((IParameterServerDN)manager.GetService(typeof(IParameterServerDN))).SetParameterNC_r(
                    EKText.CalculationManagerString + "/" + EKText.PingSpanString, 2, ref result);
                ((IParameterServerDN)manager.GetService(typeof(IParameterServerDN))).SetParameterNC_r(
                    EKText.CalculationManagerString + "/" + EKText.HorizontalAxisString, (int)enumViewAxis.axisPingNumber, ref result);
                publisher.Changes.Clear();
                calculation.SetLogInterval(0, 0, 11);

                for (int ping = 1; ping <= 4; ping++)
                {
                    pings.Ping(ping, 0.01 * ping, (ulong)ping * Second);
                }

                string restart = EKText.IntegrationString + ":" + EKText.StateString + "=";
                // Pings 1 to 4 with a span of 2 open intervals at pings 1 and 3; each gives Stop,
                // then Start, four state changes in that order.
                Assert.Equal(new[] { restart + EKText.StopString, restart + EKText.StartString, restart + EKText.StopString, restart + EKText.StartString },
                    publisher.Changes.Where(change => change.StartsWith(restart)));
            });
        }
    }

    /// <summary>
    /// The transceiver installation page's save (008's DataStorage) into the installation storage
    /// of the core's transceiver manager (stand-in): a GPT whose 38 kHz channel is read from the
    /// transceiver's channel parameters as the page reads it.
    /// </summary>
    public class TransceiverInstallationStorageTests
    {
        /// <summary> A licensed GPT as the transceiver manager lists it, with its channels. </summary>
        private sealed class GptStandIn : Lornevia.CommonAndInterfaces.Interop.TransceiverManagement.ITransceiverAvailable
        {
            /// <summary>
            /// The channels EnumChannels lists, in the order given.
            /// </summary>
            private readonly object[] _channels;
            public GptStandIn(params object[] channels) { _channels = channels; }
            public string TransceiverType { get { return EKText.GPTString; } }
            public string EthernetAddress { get { return "009072012345"; } }
            public string IPAddress { get { return "127.0.0.1"; } }
            public string Version { get { return "1"; } }
            public string SoftwareVersion { get { return "1"; } }
            public int SerialNumber { get { return 12345; } }
            public string MarketSegment { get { return string.Empty; } }
            public string Status { get { return string.Empty; } }
            /// <summary>
            /// Fixed values: a licensed, available GPT without multiplexing.
            /// </summary>
            public bool Licenced { get { return true; } }
            public bool Available { get { return true; } }
            public bool SupportMux { get { return false; } }
            public bool MuxActivated { get { return false; } }
            public string TransducerArticleNumber { get { return string.Empty; } }
            public string TransducerSerialNumber { get { return string.Empty; } }
            public void EnumChannels(out object ppIUnkEnum) { ppIUnkEnum = new ObjectEnumerator(_channels); }
        }

        /// <summary>
        /// The transducer's CW calibration holds 1.024 ms, which the 38 kHz channel offers (its third
        /// pulse duration), and 0.128 ms, which it does not: the save stores the first gain and skips
        /// the second.
        /// </summary>
        [Fact]
        public void ACalibrationAtAPulseDurationTheChannelLacksSetsNoGain()
        {
            ParameterAttributeKeys.Supply();
            // Gain and SaCorrection have five slots, all 0; the save fills them by the channel's
            // pulse durations.
            var beam = new Installation.TransducerParameters { Frequency = 38000, Beamtype = "Single", Gain = new double[5], SaCorrection = new double[5] };
            beam.FrequencyParametersCw.Add(new Installation.FrequencyParameterCw { Frequency = 38000, PulseLength = 0.001024, Gain = 26.5 });
            beam.FrequencyParametersCw.Add(new Installation.FrequencyParameterCw { Frequency = 38000, PulseLength = 0.000128, Gain = 25.0 });
            var transducer = new Installation.TransducerDescription { Name = "ES38B", CustomName = "ES38B", ArticleNumber = string.Empty, TransducerType = "Single" };
            transducer.TransducerParametersList.Add(beam);
            var transducers = new List<Installation.TransducerDescription> { transducer };
            // The transceiver gets one ES38B channel; the remaining arguments are passed empty or
            // null.
            var gpt = new Installation.Transceiver(new GptStandIn(new ChannelStandIn("ES38B")), null, null, transducers, new Dictionary<string, string>(), null);
            object storage;
            // A fresh TransceiverManager gives its in-memory installation storage, still empty, to
            // save into.
            new TransceiverManager().InstalledTransceivers(out storage);

            // SaveConfiguration is a private static method of an internal class, so it is reached
            // by reflection, in the assembly that holds Transceiver.
            var save = typeof(Installation.Transceiver).Assembly.GetType("Lornevia.FormsAndControls.CommonWpfForms.DataStorage")
                .GetMethod("SaveConfiguration", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
            Assert.True((bool)save.Invoke(null, new object[] { storage, transducers, new[] { gpt }, null }));

            var saved = new XmlDocument();
            saved.LoadXml(((XmlStructuredStorage)storage).Save());
            // The third slot, 1.024 ms, takes 26.5. The 0.128 ms gain of 25.0 appears nowhere, and
            // the other slots keep 0.
            Assert.Equal("0;0;26.5;0;0", ((XmlElement)saved.SelectSingleNode("//" + EKText.TransducerString)).GetAttribute(EKText.GainString));
        }
    }
}
