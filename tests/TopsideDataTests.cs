/*
 * Checks data types of the topside interfaces with hand-built inputs. A small in-memory ping
 * configuration and builder helpers for beams, fans, pings and transceivers feed
 * ConfigurationData.Initialize and the TransceiverConfig beam lookups and change detection. Other
 * tests drive alarm limits and states through their events, feed timed position fixes into a
 * position object's history, compare pulse settings, and parse button part sizes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;
using Lornevia.TopsideApiInterfaces.PositionObject;
using Xunit;
using PositionObjectClass = Lornevia.TopsideApiInterfaces.PositionObject.PositionObject;

namespace Lornevia.Tests
{
    /// <summary>
    /// Fan data and receive beams from a ping configuration (030), the enum/text mappings (030),
    /// alarm operation and position object history (057), pulse comparison and button sizes (030).
    /// </summary>
    public class TopsideDataTests
    {
        /// <summary>
        /// FILETIME counts 100-nanosecond ticks, so one second is 10^7 ticks.
        /// </summary>
        private const ulong TicksPerSecond = 10000000;
        private const ulong StartTime = 133000000000000000; // a FILETIME in 2022

        /// <summary>The ping configuration as the core hands it over: transceivers looked up by index, pings by id.</summary>
        private sealed class PingConfigurationDataset : IPingConfigurationDataset
        {
            /// <summary>
            /// Array order is the order in which transceivers are looked up by index and in which
            /// their fans come out.
            /// </summary>
            private readonly TransceiverConfig[] _transceivers;

            public PingConfigurationDataset(params TransceiverConfig[] transceivers)
            {
                _transceivers = transceivers;
            }

            public int Id { get { return 1; } }
            public string ConfigurationName { get { return "Test"; } }
            public int NoOfTransceivers { get { return _transceivers.Length; } }

            public TransceiverConfig? GetTransceiverByName(string transceiverName)
            {
                // The cast to the nullable type lets FirstOrDefault give null when no transceiver
                // has the name; with equal names, the first one wins.
                return _transceivers.Where(t => t.TransceiverName == transceiverName).Cast<TransceiverConfig?>().FirstOrDefault();
            }

            public TransceiverConfig? GetTransceiverByIndex(int index)
            {
                // The index goes straight into the array, so an out-of-range index throws instead
                // of giving null.
                return _transceivers[index];
            }

            public TxPingConfig? GetTxPingById(int id)
            {
                // The ping id is searched across all transceivers, so a fan on one transceiver can
                // find a ping that another transceiver transmits.
                return _transceivers.SelectMany(t => t.TxConfig.TxPings).Where(p => p.Id == id).Cast<TxPingConfig?>().FirstOrDefault();
            }

            public FanConfig? GetRxFanByName(string theFanName)
            {
                return _transceivers.SelectMany(t => t.RxConfig.Fans).Where(f => f.FanName == theFanName).Cast<FanConfig?>().FirstOrDefault();
            }

            public ITransceiverConfiguration GetTransceiverConfigByName(string theName) { return null; }
            public ITransceiverConfiguration GetTransceiverConfigByIndex(int theIndex) { return null; }
            public PingConfiguration PingConfiguration { get { return new PingConfiguration(); } }
        }

        /// <summary>
        /// Beam type 0 is the default; split beams are passed as (int)TSBeamType.SplitBeam.
        /// </summary>
        private static RxBeamConfig Beam(int id, string name, int beamType = 0)
        {
            return new RxBeamConfig { Id = id, BeamName = name, BeamType = beamType };
        }

        /// <summary>
        /// The sample interval and processing values are fixed so that a test can check they are
        /// copied. noOfRxBeams can be smaller than the number of beams passed.
        /// </summary>
        private static FanConfig Fan(string name, int txPingId, int noOfRxBeams, params RxBeamConfig[] beams)
        {
            return new FanConfig
            {
                FanName = name,
                TxPingId = txPingId,
                SampleInterval = 2.5e-5,
                Processing = new FanProcessing { TvgA = 0.04, AmpGain = 3 },
                NoOfRxBeams = noOfRxBeams,
                RxBeams = beams
            };
        }

        /// <summary>
        /// Only the id and frequency vary; beam widths, range and steering vector are fixed values
        /// that the fan data checks look for.
        /// </summary>
        private static TxPingConfig Ping(int id, float frequency)
        {
            return new TxPingConfig
            {
                Id = id,
                PingName = "P" + id,
                Frequency = frequency,
                BeamWidthX = 0.1f,
                BeamWidthY = 0.2f,
                Range = 150.0,
                SteeringVectorHcs = new VectorI { X = 0, Y = 0.6, Z = 0.8 }
            };
        }

        /// <summary>
        /// The ping and fan counts are taken from the array lengths, so they always match here
        /// unless a test changes them afterwards.
        /// </summary>
        private static TransceiverConfig Transceiver(string name, int audioBeamIndex, TxPingConfig[] pings, params FanConfig[] fans)
        {
            return new TransceiverConfig
            {
                TransceiverName = name,
                TxConfig = new TxConfiguration { NoOfPings = pings.Length, TxPings = pings },
                RxConfig = new RxConfiguration { AudioBeamIndex = audioBeamIndex, NoOfFans = fans.Length, Fans = fans }
            };
        }

        [Fact]
        public void InitializeBuildsOneFanDataPerReceiveFanWithItsTransmitPing()
        {
            // SHV transmits ping 7; SHH receives it with its fan "H" and transmits nothing itself.
            var shv = Transceiver("SHV", 1, new[] { Ping(7, 26000f) },
                Fan("V", 7, 2, Beam(0, "V0"), Beam(1, "V1"), Beam(2, "V2")));
            // SHH transmits nothing, and "Orphan" refers to ping 99, which no transceiver has.
            var shh = Transceiver("SHH", 4, new TxPingConfig[0],
                Fan("H", 7, 1, Beam(0, "H0")),
                Fan("Orphan", 99, 0));

            // The preset AudioBeamIndex of 9 shows that Initialize overwrites it.
            ConfigurationData config = new ConfigurationData { AudioBeamIndex = 9 }.Initialize(new PingConfigurationDataset(shv, shh));

            Assert.Equal(4, config.AudioBeamIndex); // the last transceiver sets it
            // One entry per fan across all transceivers, in transceiver and then fan order,
            // including the fan whose ping is missing.
            Assert.Equal(3, config.NumberOfFans);
            Assert.Equal(new[] { "V", "H", "Orphan" }, config.Fans.Select(f => f.FanName));

            FanData v = config.Fans[0];
            Assert.Equal("SHV", v.RxAntenna);
            Assert.Equal("SHV", v.TxAntenna);
            Assert.Equal(0.04f, v.TvgA);
            Assert.Equal(3f, v.AmpGain);
            Assert.Equal(2.5e-5, v.SampleInterval);
            // The widths are float 0.1f and 0.2f, so they are compared to 6 decimals after
            // widening to double.
            Assert.Equal(0.1, v.TxBeamWidth.AngleX, 6);
            Assert.Equal(0.2, v.TxBeamWidth.AngleY, 6);
            Assert.Equal(0.6, v.TxSteeringVector.DirectionY);
            Assert.Equal(0.8, v.TxSteeringVector.DirectionZ);
            // The ping's double range of 150.0 becomes a float.
            Assert.Equal(150f, v.Range);
            // Only the first NoOfRxBeams beams are taken.
            Assert.Equal(2, v.NumberOfBeams);
            Assert.Equal(new[] { "V0", "V1" }, v.Beams.Select(b => b.BeamName));

            // A fan on another transceiver gets the transmitting transceiver as its TxAntenna.
            FanData h = config.Fans[1];
            Assert.Equal("SHH", h.RxAntenna);
            Assert.Equal("SHV", h.TxAntenna);

            // A fan whose ping is not found gets a zeroed ping and no transmit antenna.
            FanData orphan = config.Fans[2];
            Assert.Equal(0f, orphan.Range);
            Assert.Equal(0.0, orphan.TxBeamWidth.AngleX);
            Assert.Equal("", orphan.TxAntenna);
            // Orphan declares 0 receive beams, so none are taken.
            Assert.Empty(orphan.Beams);
        }

        [Fact]
        public void ModesMapToTheirTextsAndUnknownTextsAreRejected()
        {
            // Every defined value must round-trip through its text.
            foreach (ReplayerPlayMode mode in Enum.GetValues(typeof(ReplayerPlayMode)))
            {
                Assert.Equal(mode.ToString(), mode.ToDefinedString());
                Assert.Equal(mode, mode.ToDefinedString().ToReplayerPlayMode());
            }
            // An unknown mode is written as NormalSpeed, so it always parses back.
            Assert.Equal("NormalSpeed", ((ReplayerPlayMode)7).ToDefinedString());

            // Parsing is exact: a text that names no mode is rejected.
            Assert.Throws<ArgumentException>(() => "Bogus".ToTopsidePingMode());
            Assert.Throws<ArgumentException>(() => "Bogus".ToReplayerPlayMode());
            // Matching is case-sensitive.
            Assert.Throws<ArgumentException>(() => "normalspeed".ToReplayerPlayMode());
            // Assert.Throws checks the exact type, so null must raise ArgumentException itself,
            // not ArgumentNullException.
            Assert.Throws<ArgumentException>(() => ((string)null).ToReplayerPlayMode());
            Assert.Throws<ArgumentException>(() => "Bogus".ToTopsideOperationMode());
            Assert.Throws<ArgumentException>(() => "Bogus".ToTopsidePlayState());
        }

        /// <summary>
        /// Fan A has 3 beams with A0 split; fan B declares and has 5 beams with B1 split: 8 beams
        /// in all, 2 of them split.
        /// </summary>
        private static TransceiverConfig TwoFans()
        {
            return Transceiver("SHV", 0, new[] { Ping(1, 26000f), Ping(2, 28000f) },
                Fan("A", 1, 3, Beam(0, "A0", (int)TSBeamType.SplitBeam), Beam(1, "A1"), Beam(2, "A2")),
                Fan("B", 2, 5, Beam(0, "B0"), Beam(1, "B1", (int)TSBeamType.SplitBeam), Beam(2, "B2"), Beam(3, "B3"), Beam(4, "B4")));
        }

        [Fact]
        public void ReceiveBeamsAreCountedAndFoundAcrossTheFansAndChangesAreDetected()
        {
            TransceiverConfig config = TwoFans();

            // With true, all fans count (3 + 5 = 8); with false the result is 3, which equals fan
            // A's beams alone.
            Assert.Equal(8, config.GetRxBeamCount(true));
            Assert.Equal(3, config.GetRxBeamCount(false));
            Assert.Equal(2, config.GetRxSplitBeamCount());

            // The index runs on from one fan to the next.
            Assert.Equal("A2", config.GetRxBeamConfigByIndex(2).BeamName);
            // Fan A takes indexes 0 to 2, so index 4 is B's second beam.
            Assert.Equal("B1", config.GetRxBeamConfigByIndex(4).BeamName);
            // Index 8 is one past the 8 beams and gives a beam with no name rather than null or an
            // exception.
            Assert.Null(config.GetRxBeamConfigByIndex(8).BeamName);

            FanConfig fanB = config.RxConfig.Fans[1];
            Assert.Equal("B3", fanB.GetRxBeamConfigByName("B3").BeamName);
            // The index counts within the fan (3), not across fans (it would be 6). Name lookup is
            // case-sensitive, as "b3" below shows.
            Assert.Equal(3, fanB.GetRxBeamIndexInFanByName("B3"));
            // An unknown name falls back to the first beam.
            Assert.Equal("B0", fanB.GetRxBeamConfigByName("b3").BeamName);

            // DetectChanges names the changed ping and receive settings.
            TransceiverConfig current = config;
            // A separately built but identical configuration shows no changes.
            TransceiverConfig other = TwoFans();
            Assert.Empty(current.DetectChanges(other));

            other.TxConfig.TxPings[0].Frequency = 27000f;
            other.TxConfig.TxPings[1].Range = 200.0;
            other.TxConfig.TxPings[1].PingName = "renamed"; // not a tracked field
            other.RxConfig.Fans[0].NoiseFilter = 1;
            other.RxConfig.AudioBeamIndex = 2;

            // Each changed field is named once, in this order: ping fields, then fan fields, then
            // receive-configuration fields; the renamed ping is not reported.
            Assert.Equal(new[] { "Frequency", "Range", "NoiseFilter", "AudioBeamIndex" }, current.DetectChanges(other));

            // With another number of pings the pings are not compared, only their number is named.
            other.TxConfig.NoOfPings = 1;
            // Frequency and Range drop out because the pings are no longer compared.
            Assert.Equal(new[] { "NoOfPings", "NoiseFilter", "AudioBeamIndex" }, current.DetectChanges(other));
        }

        [Fact]
        public void AlarmLimitsIgnoreChangesWithinTheToleranceAndReportTheOthers()
        {
            var alarm = new AlarmOperation();
            var firstLimits = new List<double>();
            var secondLimits = new List<double>();
            var states = new List<AlarmState>();
            var sounds = new List<bool>();
            alarm.OnFirstLimit += limit => firstLimits.Add(limit);
            alarm.OnSecondLimit += limit => secondLimits.Add(limit);
            alarm.OnAlarmState += state => states.Add(state);
            alarm.OnSoundEnabled += on => sounds.Add(on);

            // A new alarm starts silenced, with both limits at 0.
            Assert.Equal(AlarmState.Silenced, alarm.AlarmState);

            alarm.FirstLimit = 5.0;
            alarm.FirstLimit = 5.005;
            alarm.FirstLimit = 5.02;
            Assert.Equal(5.02, alarm.FirstLimit);
            // 5.005 is 0.005 from 5.0 and is ignored, with no event and no change; 5.02 is 0.02
            // away and is taken. With the 0.01 case below, the tolerance is at least 0.01 and
            // below 0.02.
            Assert.Equal(new[] { 5.0, 5.02 }, firstLimits);

            alarm.SecondLimit = 0.01; // within the tolerance of the initial 0
            Assert.Equal(0.0, alarm.SecondLimit);
            alarm.SecondLimit = -1.5;
            Assert.Equal(new[] { -1.5 }, secondLimits);

            // Setting the current state again raises nothing, so the three assignments produce a
            // single event.
            alarm.AlarmState = AlarmState.Silenced;
            alarm.AlarmState = AlarmState.On;
            alarm.AlarmState = AlarmState.On;
            Assert.Equal(AlarmState.On, Assert.Single(states));

            alarm.IsSoundEnabled = false;
            alarm.IsSoundEnabled = true;
            // Sound starts disabled, so setting false raises nothing and only the change to true
            // is reported.
            Assert.Equal(new[] { true }, sounds);
        }

        [Fact]
        public void PositionObjectKeepsFifteenMinutesOfHistoryAtOneSecondSteps()
        {
            var positionObject = new PositionObjectClass();

            // One fix every 500 ms for 20 minutes: only whole-second steps go into the history.
            uint removedTotal = 0;
            // 2 × 20 × 60 = 2400 half-seconds, inclusive, gives 2401 fixes spanning 0 to 1200
            // seconds.
            for (ulong halfSeconds = 0; halfSeconds <= 2 * 20 * 60; halfSeconds++)
            {
                // Each half-second step adds 5,000,000 ticks.
                ulong time = StartTime + halfSeconds * TicksPerSecond / 2;
                positionObject.SetPositionData(0.1, 0.2, 30.0, time);
                HistoryPositionInformation info = positionObject.HistoryPositionInformation;
                Assert.Equal(halfSeconds % 2 == 0, info.PositionAddedToHistory);
                // The removed counts are summed to check the total trimmed from the history.
                removedTotal += info.PointsRemovedFromHistory;
            }

            IList<HistoryPoint> history = positionObject.HistoryPoints;
            // 901 points, from second 300 to second 1200 inclusive, fill the fifteen minutes.
            Assert.Equal(15 * 60 + 1, history.Count);
            Assert.Equal(StartTime + 5 * 60 * TicksPerSecond, history.First().Time);
            Assert.Equal(StartTime + 20 * 60 * TicksPerSecond, history.Last().Time);
            // 1201 whole-second points were added and 901 are kept, so 300 were removed.
            Assert.Equal(5u * 60, removedTotal);
            // Consecutive points are exactly one second apart.
            Assert.True(history.Zip(history.Skip(1), (a, b) => b.Time - a.Time).All(step => step == TicksPerSecond));

            // A fix without depth moves the object but adds nothing to the history.
            positionObject.SetPositionData(0.3, 0.4, null, StartTime + 21 * 60 * TicksPerSecond);
            Assert.Equal(0.3, positionObject.LatitudeRad);
            Assert.False(positionObject.HistoryPositionInformation.PositionAddedToHistory);
            Assert.Equal(15 * 60 + 1, positionObject.HistoryPoints.Count);
        }

        [Fact]
        public void PulseSettingsAreEqualWithinOnePercentAndCwIgnoresTheBandwidth()
        {
            // 1 ms duration, 5000 bandwidth, LFM.
            var lfm = new PulseSetting(1.0e-3, 5000, "LFM");

            // A duration 0.5% off and a bandwidth 0.8% off are both within one percent.
            Assert.True(new PulseSetting(1.005e-3, 5040, "LFM").AreSettingEqual(lfm));
            Assert.False(new PulseSetting(1.02e-3, 5000, "LFM").AreSettingEqual(lfm));
            Assert.False(new PulseSetting(1.0e-3, 5100, "LFM").AreSettingEqual(lfm));
            // The same numbers with a different pulse type are not equal.
            Assert.False(new PulseSetting(1.0e-3, 5000, "CW").AreSettingEqual(lfm));

            var cw = new PulseSetting(1.0e-3, 0, "CW");
            // For CW the bandwidth (3000 against 0) is ignored, and the duration is 0.5% off.
            Assert.True(new PulseSetting(0.995e-3, 3000, "CW").AreSettingEqual(cw));
            // A duration 2% off fails for CW too.
            Assert.False(new PulseSetting(0.98e-3, 0, "CW").AreSettingEqual(cw));
        }

        [Fact]
        public void ThreePartiteButtonParsesLeftCentreRightOrFallsBackToQuarterHalfQuarter()
        {
            // Three comma-separated fractions give the left, centre and right parts in that order.
            var button = new ThreePartiteButton("0.2,0.6,0.2");
            Assert.Equal(0.2, button.LeftPercent);
            Assert.Equal(0.6, button.CenterPercent);
            Assert.Equal(0.2, button.RightPercent);

            // Only two parts are given, so the parts fall back to 0.25, 0.5 and 0.25.
            var fallback = new ThreePartiteButton("0.3,0.7");
            Assert.Equal(0.25, fallback.LeftPercent);
            Assert.Equal(0.5, fallback.CenterPercent);
            Assert.Equal(0.25, fallback.RightPercent);
        }
    }
}
