using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.ComponentManagement.ComponentManager;
using Lornevia.EquipmentManagement;
using Lornevia.SonarCoreStandIns;
using Xunit;

namespace Lornevia.Tests
{
    /// <summary>
    /// The fishing-gear manager as ComponentManager runs it: it builds the gear's Sensors from the
    /// saved sensor state and the sensor library, and turns the trawl-sensor telegrams (delivered
    /// through ISensorNotify, as the core's sensor data manager does) into sensor values with
    /// their alarms.
    /// </summary>
    public class FishingGearTests
    {
        /// <summary>
        /// Collects each status message the logger reports as new, in arrival order; acknowledged
        /// and deleted messages are ignored, so Raised only grows during a test.
        /// </summary>
        private sealed class LogClient : IStatusMessageEventSink2
        {
            public readonly List<IStatusMessage> Raised = new List<IStatusMessage>();

            public void NotifyNewMessage(IStatusMessage pIStatusMessage)
            {
                Raised.Add(pIStatusMessage);
            }

            public void NotifyMessageAcknowledged(IStatusMessage pIStatusMessage)
            {
            }

            public void NotifyMessageDeleted(IStatusMessage pIStatusMessage)
            {
            }

            /// <summary>
            /// Reads MsgIdentifier through IStatusMessage3 for each raised message, in order, so a
            /// test can compare against expected alarm codes such as AKE07.
            /// </summary>
            public List<string> Identifiers()
            {
                return Raised.ConvertAll(m => ((IStatusMessage3)m).MsgIdentifier);
            }
        }

        /// <summary>
        /// The library's Common element sets a queue size of 3, which is what limits the value
        /// histories (see TheHistoriesKeepTheLibrarysQueueSize). Quality runs 0..22, and the
        /// telegrams send 22 as good quality. PI Spread is the one sensor with a derived value,
        /// *TS, whose formula is S1+S3.
        /// </summary>
        private static string Library()
        {
            return
            "<SensorDefinition>" +
            "<Definition><Common " + EKText.MaxQueueSizeString + "=\"3\" " + EKText.MinAvailableMemoryLimitMbString + "=\"10\"/>" +
            "<Quality initialValue=\"0\" minimumValue=\"0\" maximumValue=\"22\" defaultValue=\"0\"/></Definition>" +
            "<Description Text=\"Library\"/>" +
            LibrarySensor("PI Depth", "D1", EKText.AnalogString, "500", "m") +
            LibrarySensor("PI Catch", "C1", EKText.DigitalString, "1", "") +
            LibrarySensor("PI Spread S3", "S3", EKText.AnalogString, "500", "m") +
            "<Sensor " + EKText.SensorNameString + "=\"PI Spread\" LabelId=\"1\" " + EKText.DerivedSensorValueTypeString + "=\"*TS\">" +
            LibraryValue("Spread", "S1", null) + LibraryValue("Depth", "D1", null) + LibraryValue("Total Spread", "*TS", "S1+S3") +
            "</Sensor>" +
            "</SensorDefinition>";
        }

        /// <summary>
        /// One analog value in metres with range 500 and measurement number 1; the Formula
        /// attribute is written only when a formula is given, so in this library only *TS carries
        /// one.
        /// </summary>
        private static string LibraryValue(string name, string type, string formula)
        {
            return
            "<" + EKText.SensorValueString + " " + EKText.SensorValueNameString + "=\"" + name + "\" " + EKText.SensorTypeString + "=\"" + type + "\" " +
            EKText.SensorGroupTypeString + "=\"" + EKText.AnalogString + "\" " + EKText.MaxRangeString + "=\"500\" " + EKText.MeasurementNoString + "=\"1\" " +
            EKText.MeasurementUnitString + "=\"m\" " + EKText.MeasurementTypeString + "=\"IntSensorVal\"" + (formula != null ? " Formula=\"" + formula + "\"" : "") + "/>";
        }

        /// <summary>
        /// A library sensor holding exactly one value, named after the sensor itself, with
        /// measurement number 1 and type IntSensorVal.
        /// </summary>
        private static string LibrarySensor(string name, string type, string group, string maxRange, string unit)
        {
            return
            "<Sensor " + EKText.SensorNameString + "=\"" + name + "\" LabelId=\"1\">" +
            "<" + EKText.SensorValueString + " " + EKText.SensorValueNameString + "=\"" + name + "\" " + EKText.SensorTypeString + "=\"" + type + "\" " +
            EKText.SensorGroupTypeString + "=\"" + group + "\" " + EKText.MaxRangeString + "=\"" + maxRange + "\" " +
            EKText.MeasurementNoString + "=\"1\" " + EKText.MeasurementUnitString + "=\"" + unit + "\" " + EKText.MeasurementTypeString + "=\"IntSensorVal\"/>" +
            "</Sensor>";
        }

        /// <summary>
        /// The saved choice: depth sensor 1 on channel 3 with alarm limits 20..100 m, catch sensor 2
        /// on channel 4 (no limits).
        /// </summary>
        private static string SensorState()
        {
            return
            "<SensorDefinition><Description Text=\"Gear\"/>" +
            StateSensor("PI Depth", 1, "D1", 3, "100", "20") +
            StateSensor("PI Catch", 2, "C1", 4, "0", "0") +
            "</SensorDefinition>";
        }

        /// <summary>
        /// A saved sensor entry with update rate N, zero offset, alarm message on and audio off.
        /// The tests find sensor number 1 under key "01" and its D1 value under "011_D1", that is,
        /// number, measurement number and type.
        /// </summary>
        private static string StateSensor(string name, int number, string type, int channel, string hi, string lo)
        {
            return
            "<Sensor " + EKText.SensorNameString + "=\"" + name + "\" " + EKText.SensorNumberString + "=\"" + number + "\" " + EKText.DataUpdateRateString + "=\"N\">" +
            "<" + EKText.SensorValueString + " " + EKText.SensorTypeString + "=\"" + type + "\" " + EKText.MeasurementTypeString + "=\"IntSensorVal\" " +
            EKText.ChannelString + "=\"" + channel + "\" " + EKText.OffsetString + "=\"0.0\" " + EKText.AlarmLimitHiString + "=\"" + hi + "\" " +
            EKText.AlarmLimitLoString + "=\"" + lo + "\" " + EKText.AlarmAudioString + "=\"0\" " + EKText.AlarmMessageString + "=\"1\" " +
            EKText.InstallationSideString + "=\"Port\"/>" +
            "</Sensor>";
        }

        /// <summary>
        /// Start orders put the logger (0) and parameter server (1) before the gear manager (10),
        /// so the manager is launched last.
        /// </summary>
        private static string Config(string libraryFile)
        {
            var document = new System.Xml.XmlDocument();
            var root = document.AppendChild(document.CreateElement("ApplicationConfiguration"));
            root.InnerXml =
                "<Components>" +
                "<StatusMessageLogger Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.StatusMessageLogger\" StartOrder=\"0\"/>" +
                "<ParameterServer Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.ParameterServer\" StartOrder=\"1\"/>" +
                "<" + EKText.FishingGearManagerString + " Type=\"FishingGearManager.dll;Lornevia.EquipmentManagement.FishingGearManager\" StartOrder=\"10\"/>" +
                "</Components>";
            // The manager's own settings sit in an element named like the component, beside
            // Components. SetAttribute escapes the sensor-state XML so it travels as attribute
            // text.
            var manager = (System.Xml.XmlElement)root.AppendChild(document.CreateElement(EKText.FishingGearManagerString));
            manager.SetAttribute("FishingGearType", "Pelagic");
            manager.SetAttribute("SensorLibraryFileName", libraryFile);
            manager.SetAttribute("SensorState", SensorState());
            return document.OuterXml;
        }

        /// <summary>
        /// Overload for tests that do not need the parameter server.
        /// </summary>
        private static void WithManager(Action<IFishingGearMgr, LogClient> test)
        {
            WithManager((gear, log, server) => test(gear, log));
        }

        private static void WithManager(Action<IFishingGearMgr, LogClient, IParameterServerDN> test)
        {
            ParameterAttributeKeys.Supply();
            using (var folder = new TempFolder())
            {
                // The library lives in a temporary folder; because the using block encloses the
                // finally, the folder is disposed only after the components are shut down.
                string libraryFile = folder.File("FishingGearSensorLibrary.xml");
                File.WriteAllText(libraryFile, Library());
                // MsgLog is initialized both before the run and in finally, so each test starts
                // and ends with the log in the same state.
                MsgLog.Initialize(null);
                var manager = new ComponentManager();
                manager.InstallationRootCatalog = Path.GetTempPath();
                // The global storage is left empty; everything the gear manager reads comes from
                // the configuration storage.
                manager.GlobalParameterStorage = (IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString("<ApplicationConfiguration/>");
                manager.ConfigurationParameterStorage = (IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString(Config(libraryFile));
                try
                {
                    // If launching fails, the assertion throws and the finally still shuts down
                    // whatever was started.
                    Assert.True(manager.LaunchComponents(ApplicationProperties.ApplicationBinPath));
                    // The client is registered after launch and only for OperationalAlarm
                    // messages, so anything raised during start-up or of other types never reaches
                    // Raised.
                    var log = new LogClient();
                    ((IStatusMessageLogger)manager.GetService(typeof(IStatusMessageLogger))).AddEventClient(log, (uint)MessageType.OperationalAlarm, null);
                    test((IFishingGearMgr)manager.GetService(typeof(IFishingGearMgr)), log, (IParameterServerDN)manager.GetService(typeof(IParameterServerDN)));
                }
                finally
                {
                    // Runs even when an assertion inside the test throws, so a failing test does
                    // not leave components running.
                    manager.ShutdownComponents();
                    MsgLog.Initialize(null);
                }
            }
        }

        /// <summary>
        /// A data telegram (DataTelegram layout) of the receiver.
        /// </summary>
        private static void Send(IFishingGearMgr gear, string type, int sensorNo, int channel, double value, int quality)
        {
            // Slots are filled by DataTelegram index. The loop zeroes every slot from Interference
            // through Error, which relies on those members being consecutive. The measurement
            // number is always 1 and the rate 0.
            var telegram = new object[(int)DataTelegram.NoOfMessages];
            telegram[(int)DataTelegram.SensorType] = type;
            telegram[(int)DataTelegram.SensorNo] = sensorNo;
            telegram[(int)DataTelegram.MeasurementNo] = 1;
            telegram[(int)DataTelegram.Channel] = channel;
            telegram[(int)DataTelegram.SensorValue] = value;
            telegram[(int)DataTelegram.RateValue] = 0.0;
            telegram[(int)DataTelegram.Quality] = quality;
            for (int i = (int)DataTelegram.Interference; i <= (int)DataTelegram.Error; i++)
            {
                telegram[i] = 0;
            }
            // DataReceived takes the telegram by ref as object, so the array is boxed into a local
            // first.
            object data = telegram;
            gear.DataReceived(ref data, 0);
        }

        private static SensorValueBase Value(IFishingGearMgr gear, string sensor, string key)
        {
            return gear.SensorDictionarySorted[sensor].sensorValueDictionarySorted[key];
        }

        /// <summary>
        /// Sensor 1 has alarm limits 20..100 m: 45.5 is inside and raises nothing, while 12.0 is
        /// below 20 and raises AKE07. The history keeps both readings in order.
        /// </summary>
        [Fact]
        public void DepthTelegramsBecomeTheSensorValueAndADepthOutsideTheLimitsRaisesTheAlarm()
        {
            WithManager((gear, log) =>
            {
                Assert.Equal(new[] { "01", "02" }, gear.SensorDictionarySorted.Keys);

                Send(gear, "D1", 1, 3, 45.5, 22);
                SensorValueBase depth = Value(gear, "01", "011_D1");
                Assert.Equal(45.5, depth.sensorValue.Value);
                Assert.Equal(22, depth.quality.Value);
                Assert.Empty(log.Raised);

                Send(gear, "D1", 1, 3, 12.0, 22);
                Assert.Equal(12.0, depth.sensorValue.Value);
                Assert.Equal(new[] { 45.5, 12.0 }, (double[])depth.historyValues.GetValue());
                Assert.Equal(new[] { "AKE07" }, log.Identifiers());
            });
        }

        /// <summary>
        /// The telegram on channel 5 does not match the configured channel 3 and leaves no trace.
        /// The quality-10 telegram of 130.0 does enter the history even though it exceeds the 100 m
        /// upper limit, yet it raises no alarm.
        /// </summary>
        [Fact]
        public void ATelegramOnAnotherChannelOrOfPoorQualityChangesNoValueAndRaisesNoAlarm()
        {
            WithManager((gear, log) =>
            {
                Send(gear, "D1", 1, 3, 45.5, 22);
                Send(gear, "D1", 1, 5, 12.0, 22);
                Send(gear, "D1", 1, 3, 130.0, 10);

                SensorValueBase depth = Value(gear, "01", "011_D1");
                Assert.Equal(new[] { 45.5, 130.0 }, (double[])depth.historyValues.GetValue());
                Assert.Empty(log.Raised);
            });
        }

        /// <summary>
        /// The catch sensor has no limits: a value of 0 raises nothing, and switching to 1 raises
        /// AKE03.
        /// </summary>
        [Fact]
        public void TheCatchSensorClosingRaisesTheCatchAlarm()
        {
            WithManager((gear, log) =>
            {
                Send(gear, "C1", 2, 4, 0, 22);
                Assert.Empty(log.Raised);

                Send(gear, "C1", 2, 4, 1, 22);
                Assert.Equal(1.0, Value(gear, "02", "021_C1").sensorValue.Value);
                Assert.Equal(new[] { "AKE03" }, log.Identifiers());
            });
        }

        /// <summary>
        /// Five readings (41..45) against a queue size of 3 leave only the last three, 43, 44 and
        /// 45.
        /// </summary>
        [Fact]
        public void TheHistoriesKeepTheLibrarysQueueSize()
        {
            WithManager((gear, log) =>
            {
                for (int i = 1; i <= 5; i++)
                {
                    Send(gear, "D1", 1, 3, 40.0 + i, 22);
                }
                Assert.Equal(new[] { 43.0, 44.0, 45.0 }, (double[])Value(gear, "01", "011_D1").historyValues.GetValue());
            });
        }

        /// <summary>
        /// Writing the state through the parameter server replaces the whole sensor set, so only
        /// sensor "03" remains. A result of 0 is taken as success. 55.0 lies above the new 50 m
        /// upper limit and raises AKE07.
        /// </summary>
        [Fact]
        public void ANewSensorStateFromTheConfigurationFormMakesTheSensorsAgain()
        {
            WithManager((gear, log, server) =>
            {
                string state = "<SensorDefinition><Description Text=\"Gear\"/>" + StateSensor("PI Depth", 3, "D1", 6, "50", "10") + "</SensorDefinition>";
                int result = 0;
                server.SetParameterNC_r("Local/" + EKText.FishingGearManagerString + "/" + EKText.SensorStateXMLString, state, ref result);
                Assert.Equal(0, result);
                Assert.Equal(new[] { "03" }, gear.SensorDictionarySorted.Keys);

                Send(gear, "D1", 3, 6, 55.0, 22);
                Assert.Equal(55.0, Value(gear, "03", "031_D1").sensorValue.Value);
                Assert.Equal(new[] { "AKE07" }, log.Identifiers());
            });
        }

        /// <summary>
        /// Sensor 1 carries S1 on channel 3, D1 on channel 4 and a *TS value linked to sensor 3's
        /// "031_S3". *TS becomes S1 30 + S3 40 = 70; the D1 reading of 50 plays no part in the sum.
        /// </summary>
        [Fact]
        public void TheTotalSpreadOfASpreadSensorLinkedToAnotherAddsItsOwnSpreadToTheLinkedOne()
        {
            WithManager((gear, log, server) =>
            {
                string spread = StateSensor("PI Spread", 1, "S1", 3, "0", "0").Replace("</Sensor>",
                    "<" + EKText.SensorValueString + " " + EKText.SensorTypeString + "=\"D1\" " + EKText.MeasurementTypeString + "=\"IntSensorVal\" " +
                    EKText.ChannelString + "=\"4\" " + EKText.OffsetString + "=\"0.0\"/>" +
                    "<" + EKText.SensorValueString + " " + EKText.SensorTypeString + "=\"*TS\" " + EKText.MeasurementTypeString + "=\"ExtSensorVal\" " +
                    EKText.ExtSensorValString + "=\"031_S3\"/></Sensor>");
                string state = "<SensorDefinition><Description Text=\"Gear\"/>" + spread + StateSensor("PI Spread S3", 3, "S3", 6, "0", "0") + "</SensorDefinition>";
                int result = 0;
                server.SetParameterNC_r("Local/" + EKText.FishingGearManagerString + "/" + EKText.SensorStateXMLString, state, ref result);
                Assert.Equal(0, result);

                Send(gear, "S3", 3, 6, 40.0, 22);
                Send(gear, "D1", 1, 4, 50.0, 22);
                Send(gear, "S1", 1, 3, 30.0, 22);
                Assert.Equal(70.0, Value(gear, "01", "011_*TS").sensorValue.Value);
            });
        }

        /// <summary>
        /// A definition telegram for an unknown sensor number 5 with a single D1 measurement on
        /// channel 7. Afterwards sensor "05" exists with value key "051_D1" and accepts data on
        /// that channel.
        /// </summary>
        [Fact]
        public void TheDefinitionTelegramOfANewSensorMakesItFromTheLibrary()
        {
            WithManager((gear, log) =>
            {
                var definition = new object[(int)DefinitionTelegram.NoOfMessages];
                definition[(int)DefinitionTelegram.SensorNumber] = 5;
                definition[(int)DefinitionTelegram.DataUpdateRate] = "N";
                definition[(int)DefinitionTelegram.Measurement1Type] = "D1";
                definition[(int)DefinitionTelegram.Measurement1Channel] = 7;
                definition[(int)DefinitionTelegram.Measurement1Offset] = 0.0;
                object data = definition;
                gear.DataReceived(ref data, 0);

                Send(gear, "D1", 5, 7, 33.0, 22);
                Assert.Equal(33.0, Value(gear, "05", "051_D1").sensorValue.Value);
            });
        }
    }
}
