/*
 * Exercises own-ship calculations directly on their classes, with no component manager. It covers
 * the sound speed formula, dead reckoning from a timed fix, lever-arm rotation, and the choice of
 * value among prioritised or manually set sensors. It also covers remote-control commands written
 * through a recording parameter server, adding and removing configured sensors on a telegram map,
 * and writing and reading CTD profile files. Services and RecordingParameterServer are the service
 * provider and parameter server handed to the classes under test. TempFolder holds the files of
 * each file test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Lornevia.CommonAndInterfaces.Interop.NotifySensor;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.ShipAndEnvironmentData.OwnShipManager;
using Lornevia.ShipAndEnvironmentData.OwnShipManager.BackEnd.Controllers;
using Lornevia.SonarCoreStandIns;
using Xunit;
using Environment = Lornevia.ShipAndEnvironmentData.OwnShipManager.Environment;

namespace Lornevia.Tests
{
    /// <summary>
    /// Own ship (038): sound speed, dead reckoning, the choice among prioritised sensors and the
    /// CTD / sound velocity profile files.
    /// </summary>
    public class OwnShipTests
    {
        /// <summary>
        /// The attribute names come from the native text table, a host, whose symbols stay null here.
        /// The tests stand in for it: each symbol the parameters read gets a distinct opaque key (no text).
        /// </summary>
        static unsafe OwnShipTests()
        {
            // Runs once before any test in the class, so every parameter constructed here finds
            // its attribute keys.
            ParameterAttributeKeys.Supply();
        }

        /// <summary> FILETIME ticks of 2026-01-01 00:00 UTC </summary>
        private static readonly ulong T0 = (ulong)new DateTime(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc).ToFileTimeUtc();

        /// <summary>
        /// FILETIME counts 100 ns ticks, so one second is 10^7 ticks.
        /// </summary>
        private const ulong TicksPerSecond = 10000000;

        [Fact]
        public void SoundSpeedOfSeaWaterAtTheSurfaceFollowsTheUnescoPolynomial()
        {
            // Chen and Millero at 10 degC, 35 PSU, 0 bar, by hand:
            // C00 = 1447.27995, A0 = 1.271653, B0 = -0.019662, D = 0.001727
            // c = 1447.27995 + 35 * 1.271653 - 0.019662 * 35^1.5 + 0.001727 * 35^2 = 1489.832
            var environment = new Environment();

            // The arguments are read as: sea water or not, salinity 35, pressure 0 and temperature
            // 10; switching the first to false gives the fresh-water result.
            Assert.Equal(1489.832, environment.CalculateSoundSpeed(true, 35, 0, 10), 3);
            // Fresh water: 1402.388 + 50.3711 - 5.80852 + 0.3342 - 0.01478 + 0.000315 = 1447.270
            Assert.Equal(1447.270, environment.CalculateSoundSpeed(false, 35, 0, 10), 3);
        }

        [Fact]
        public void DeadReckoningRunsOnFromTheLastFixAlongTheCourse()
        {
            // Speeds of 8 and 6 m/s combine to sqrt(64 + 36) = 10 m/s over ground, and the test
            // expects that speed run along the 90-degree course.
            var deadReckoning = new DeadReckoning
            {
                SpeedAlong = 8,
                SpeedAthwart = 6,
                Course = 90
            };
            // The fix is taken at T0, and dead reckoning measures elapsed time from the fix's
            // timestamp.
            deadReckoning.Latitude.TimedUpdate(60.0, T0);
            deadReckoning.Longitude.TimedUpdate(5.0, T0);

            double lat, lon;
            // Asked 100 s after the fix, so the position has run 10 m/s * 100 s = 1000 m.
            Assert.True(deadReckoning.CalculatePosition(T0 + 100 * TicksPerSecond, out lat, out lon));

            // 10 m/s over ground for 100 s due east at 60 N: 1000 m = 1000 / (6371000 * cos 60) rad.
            Assert.Equal(60.0, lat, 9);
            // 1000 / (6371000 * 0.5) is about 3.14e-4 rad, or about 0.01799 degrees, so the
            // longitude is about 5.01799.
            Assert.Equal(5.0 + 1000.0 / (6371000.0 * 0.5) * 180.0 / Math.PI, lon, 9);
        }

        [Fact]
        public void DeadReckoningWithoutAFixKeepsThePosition()
        {
            var deadReckoning = new DeadReckoning { SpeedAlong = 10, Course = 0 };

            double lat, lon;
            // With no timed latitude or longitude the calculation reports false and leaves both
            // outputs at 0.
            Assert.False(deadReckoning.CalculatePosition(T0, out lat, out lon));
            Assert.Equal(0.0, lat);
            Assert.Equal(0.0, lon);
        }

        [Fact]
        public void LeverArmIsTurnedByRollBeforePitch()
        {
            // A sensor 1 m to starboard of the origo, the vessel rolled and pitched 90 degrees:
            // roll turns the arm into the vertical, pitch then turns it along the ship (X). Pitch
            // first would leave it athwartships and roll would then make it vertical (Z).
            var sensor = new Point();
            // The sensor is 1 m along Y, which the test treats as starboard, from the origin at
            // the other point.
            sensor.Installation.OffsetY.Set(1.0);
            PositionInformation relative;

            // Roll and pitch are both pi / 2. Only |X| is checked, so either sign of the turned
            // arm passes.
            new PositionTransform().RelativePositionBetweenPoints(new Point(), sensor, Math.PI / 2, Math.PI / 2, out relative);

            Assert.Equal(1.0, Math.Abs(relative.RelativeX), 9);
            Assert.Equal(0.0, relative.RelativeY, 9);
            Assert.Equal(0.0, relative.RelativeZ, 9);
        }

        [Fact]
        public void PositionFallsBackToTheNextSensorWhenThePreferredOneTimesOut()
        {
            var gps1 = new TelegramValue<double>("Lat", 1, "GGA1") { InstrumentPosition = "Gps1@GPS" };
            var gps2 = new TelegramValue<double>("Lat", 2, "GGA2") { InstrumentPosition = "Gps2@GPS" };
            gps1.DataReceived(60.1, T0);
            gps2.DataReceived(60.2, T0);
            // Listed with the priority-2 sensor first, so the result shows that priority, not list
            // order, decides.
            var sources = new List<ITelegramValue> { gps2, gps1 };
            var latitude = new DoubleParameterValue("Lat");
            var deriver = new NavigationValueDeriver();

            string instrument;
            // "Auto" picks the available sensor with the lowest priority number. The instrument
            // comes from InstrumentPosition up to the '@', so "Gps1@GPS" gives "Gps1".
            Assert.Equal(0, deriver.DeriveBestPosition(sources, latitude, out instrument, "Auto"));
            Assert.Equal(60.1, latitude.UnCorrectedBestValue);
            Assert.Equal("GGA1", latitude.TelegramType);
            Assert.Equal("Gps1", instrument);

            // The preferred sensor times out: the second one takes over.
            gps1.InputStatus = InputStatus.Missing;
            Assert.Equal(0, deriver.DeriveBestPosition(sources, latitude, out instrument, "Auto"));
            Assert.Equal(60.2, latitude.UnCorrectedBestValue);
            Assert.Equal("GGA2", latitude.TelegramType);
            Assert.Equal("Gps2", instrument);

            // A sensor chosen by name is used alone, even with a lower priority.
            gps1.DataReceived(60.3, T0 + TicksPerSecond);
            // Naming the telegram type "GGA2" selects that sensor, although gps1 is fresh again
            // and has priority 1.
            Assert.Equal(0, deriver.DeriveBestPosition(sources, latitude, out instrument, "GGA2"));
            Assert.Equal("GGA2", latitude.TelegramType);

            // Both lost: the position is reported missing.
            gps1.InputStatus = InputStatus.Missing;
            gps2.InputStatus = InputStatus.Missing;
            // A negative result means no sensor could be used, and the parameter's own input
            // status is set to missing.
            Assert.True(deriver.DeriveBestPosition(sources, latitude, out instrument, "Auto") < 0);
            Assert.Equal(InputStatus.Missing, latitude.InputStatus);
        }

        [Fact]
        public void ManualValueIsNotOverwrittenBySensors()
        {
            var log = new TelegramValue<double>("Speed", 1, "VTG") { InstrumentPosition = "Log@LOG" };
            log.DataReceived(5.0, T0);
            // IsManual makes ManualValue the reported value, so the log's 5.0 must not become the
            // value or the uncorrected best value.
            var speed = new DoubleParameterValue("Speed", "Speed [m/s]", 0, -10, 1000, 0) { IsManual = true, ManualValue = 3.0 };

            string instrument;
            new NavigationValueDeriver().DeriveSpeeds(new List<ITelegramValue> { log }, null, null, speed, out instrument, "Auto");

            Assert.Equal(3.0, speed.Value);
            Assert.NotEqual(5.0, speed.UnCorrectedBestValue);
        }

        [Fact]
        public void RemoteCommandTelegramSwitchesLogging()
        {
            // The telegram set-up as the own ship configuration gives it, the command as the
            // core's sensor data manager delivers it.
            var telegrams = new TelegramUsageMap(null);
            // A single Remote telegram carrying a string Command value, subscribed as CMD.
            telegrams.LoadConfiguration((IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString(
                "<Telegrams><Telegram Name='CMD' SensorType='Remote' SubscriptionPath='CmsInput.1.CMD' InstallationPoint='Cms'>" +
                "<Value Name='Command' Type='string' Priority='1'/></Telegram></Telegrams>"));
            var server = new RecordingParameterServer();
            var remoteControl = new RemoteControl(telegrams, null);
            remoteControl.AcquireServices(new Services(server));
            remoteControl.Start();
            // The telegram is also the sensor-notify sink, so commands are delivered straight into
            // it, as the sensor data manager would.
            var telegram = (ISensorNotify2)telegrams.GetTelegrams()[0];

            // Raw data saving on and output synchronised with the recording (the same writes may
            // come more than once per telegram).
            object command = "STARTLOGGING";
            telegram.SensorDataReceivedTagedNamed(ref command, 0, null, 1, 0, "Remote");
            Assert.NotEmpty(server.Values);
            // Every value written for STARTLOGGING must be 1, however many writes the command
            // makes.
            Assert.All(server.Values, value => Assert.Equal(1, value));

            command = "STOPLOGGING";
            telegram.SensorDataReceivedTagedNamed(ref command, 0, null, 2, 0, "Remote");
            // Only the last write is checked, since one command may write several parameters.
            Assert.Equal(0, server.Values[server.Values.Count - 1]);
            Assert.Equal("STOPLOGGING", remoteControl.RemoteControlValue);

            // Stopped: commands are no longer followed.
            remoteControl.Stop();
            var written = server.Values.Count;
            command = "STARTLOGGING";
            telegram.SensorDataReceivedTagedNamed(ref command, 0, null, 3, 0, "Remote");
            Assert.Equal(written, server.Values.Count);
        }

        [Fact]
        public void RemovingASensorLeavesTheTelegramsOfASensorWhoseNameContainsItsName()
        {
            // Sensors as the own ship manager adds and removes them, on its telegram map.
            var storage = (IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString(
                "<ApplicationConfiguration><OwnShipManager><AvailableSensors><Gyro>" +
                "<Telegram Type='HDT' SubscriptionPath='HDT' Groups=''><Value Name='Heading' Type='double'/></Telegram>" +
                "</Gyro></AvailableSensors></OwnShipManager></ApplicationConfiguration>");
            Assert.True(storage.NavigateDown("OwnShipManager"));
            var sensors = new Lornevia.ShipAndEnvironmentData.OwnShipManager.DynamicSensorManager.DynamicSensorManager();
            Assert.True(sensors.LoadConfiguration(storage));
            Assert.True(sensors.AcquireServices(new Services(null, new SensorControl())));
            var telegrams = new TelegramUsageMap(null);
            var viaPoints = new Dictionary<string, Point>();
            // Two gyros on the same port, the second named "Gyro1", which contains the first one's
            // name.
            var gyro = sensors.AddConfiguredSensor(new ConfiguredSensor { CustomName = "Gyro", SensorType = "Gyro", Port = "Lan Port 1" }, telegrams, viaPoints, null, false);
            sensors.AddConfiguredSensor(new ConfiguredSensor { CustomName = "Gyro1", SensorType = "Gyro", Port = "Lan Port 1" }, telegrams, viaPoints, null, false);

            sensors.RemoveConfiguredSensor(gyro, telegrams, viaPoints, false);

            // Only the telegram of the remaining sensor may survive, named in the form "<telegram>
            // from <sensor>".
            Assert.Equal(new[] { "HDT from Gyro1" }, telegrams.GetTelegrams().Select(telegram => telegram.Name));
        }

        /// <summary>
        /// Answers only IParameterServerDN and ISensorControl2 and returns null for every other
        /// service type; either one may itself be null.
        /// </summary>
        private sealed class Services : IServiceProvider
        {
            private readonly IParameterServerDN _server;
            private readonly ISensorControl2 _sensorControl;

            public Services(IParameterServerDN server, ISensorControl2 sensorControl = null)
            {
                _server = server;
                _sensorControl = sensorControl;
            }

            public object GetService(Type serviceType)
            {
                return serviceType == typeof(IParameterServerDN) ? _server : serviceType == typeof(ISensorControl2) ? (object)_sensorControl : null;
            }
        }

        /// <summary>Records the values written without a callback.</summary>
        private sealed class RecordingParameterServer : IParameterServerDN
        {
            /// <summary>
            /// Every value given to SetParameterNC_r, in call order, whatever the parameter name.
            /// </summary>
            public readonly List<object> Values = new List<object>();

            public void SetParameterNC_r(string parameterName, object parameterValue, ref int result)
            {
                Values.Add(parameterValue);
                result = 0;
            }

            /// <summary>
            /// Every other member throws, so an unexpected kind of parameter call fails the test
            /// instead of passing unnoticed.
            /// </summary>
            public void Subscribe_r(string parameterName, object notificationCallback, out int cookie, out int result) { throw new NotSupportedException(); }
            public void CloseSubscription_r(string parameterName, int cookie, object notificationCallback, out int result) { throw new NotSupportedException(); }
            public void CloseSubscriptionNC_r(string parameterName, int cookie, out int result) { throw new NotSupportedException(); }
            public void GetParameter_r(string parameterName, object notificationCallback, ref int cookie, ref int result) { throw new NotSupportedException(); }
            public void SetParameter_r(string parameterName, object parameterValue, object notificationCallback, out int cookie, out int result) { throw new NotSupportedException(); }
            public void SetParameterByTime_r(string parameterName, object parameterValue, ulong time, out int result) { throw new NotSupportedException(); }
            public void SetAttributeNC_r(string parameterName, string attributeName, object attributeValue, out int result) { throw new NotSupportedException(); }
        }

        [Fact]
        public void CtdProfileWrittenAsEdfIsReadBackAsSoundVelocityProfile()
        {
            using (var folder = new TempFolder())
            {
                var generator = new EdfFileGenerator();
                // Given "cast1", the file is read back below as "cast1.edf".
                Assert.True(generator.CreateNewEdfFile(folder.File("cast1")));
                generator.OverridePosition("60.5", "5.25");
                generator.OverrideDateTime("2026.01.01", "12:00:00");
                generator.InitDataRecord(true, true, true, true, true, false);
                // Each record holds a depth (0 and 50), a temperature (10 and 8), a salinity (35.0
                // and 35.1) and a sound velocity (1489.8 and 1483.5), as the assertions read them
                // back.
                generator.AddDataRecord(0.0, 10.0, 42.9, 35.0, 1489.8, 0);
                generator.AddDataRecord(50.0, 8.0, 41.0, 35.1, 1483.5, 0);
                generator.SaveFile();

                // An existing profile is not overwritten.
                Assert.False(new EdfFileGenerator().CreateNewEdfFile(folder.File("cast1")));

                var decoder = new CtdFileDecoder();
                Assert.True(decoder.ReadProfile(folder.File("cast1.edf")));
                Assert.True(decoder.ProfileValid);
                // The profile is flattened into depth and sound-speed pairs: 0, 1489.8, 50,
                // 1483.5.
                Assert.Equal(new[] { 0.0, 1489.8, 50.0, 1483.5 }, decoder.SoundSpeedProfile);
                Assert.Equal(new List<double> { 10.0, 8.0 }, decoder.Temperature);
                // The mean salinity is (35.0 + 35.1) / 2 = 35.05.
                Assert.Equal(35.05, decoder.MeanSalinity, 9);
                Assert.Equal("60.5", decoder.Latitude);
                Assert.Equal("2026.01.01", decoder.LaunchDate);
            }
        }

        [Fact]
        public void BadCtdFileIsRejected()
        {
            using (var folder = new TempFolder())
            {
                var decoder = new CtdFileDecoder();

                // A sound velocity that is not a number makes the whole read fail and leaves the
                // profile invalid.
                File.WriteAllText(folder.File("text.edf"), "Latitude: 60\nDepth\tSound Velocity\n10\tfast\n");
                Assert.False(decoder.ReadProfile(folder.File("text.edf")));
                Assert.False(decoder.ProfileValid);

                // Headers without any data rows are rejected.
                File.WriteAllText(folder.File("nodata.edf"), "Latitude: 60\nDepth\tSound Velocity\n");
                Assert.False(decoder.ReadProfile(folder.File("nodata.edf")));

                // A file without a sound velocity column is rejected even though its data row
                // parses.
                File.WriteAllText(folder.File("nosv.edf"), "Depth\tTemperature\n10\t8\n");
                Assert.False(decoder.ReadProfile(folder.File("nosv.edf")));

                // A file that does not exist also reads as false, so the test expects no exception
                // here.
                Assert.False(decoder.ReadProfile(folder.File("missing.edf")));
            }
        }
    }
}
