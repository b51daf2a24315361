/*
 * Converts ping mode, replayer play mode, operation mode and play state values to and from their
 * text form, and fills a ConfigurationData from a ping configuration dataset. The ping, operation
 * and play state texts come from the Synchroniser and SounderOperation constants. The replayer
 * play mode names are literal strings here. Every to-string method maps an unlisted value to a
 * fallback or empty string instead of throwing. Every from-string method throws ArgumentException
 * on text it does not recognise, so the two directions treat bad input differently.
 */
using System;
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public static class TopsideApiExtensions
    {
        /// <summary>
        /// Returns string.Empty for any ping mode other than the three listed.
        /// </summary>
        public static string ToDefinedString(this TopsidePingMode pingMode) 
        {
            switch (pingMode)
            {
                case TopsidePingMode.SinglePing:
                    return Synchroniser.SinglePingString;
                case TopsidePingMode.Interval:
                    return Synchroniser.IntervalString;
                case TopsidePingMode.Maximum:
                    return Synchroniser.MaximumString;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// The == comparison is ordinal and case-sensitive. Text equal to none of the three
        /// constants throws ArgumentException.
        /// </summary>
        public static TopsidePingMode ToTopsidePingMode(this string str)
        {
            if (str == Synchroniser.SinglePingString)
                return TopsidePingMode.SinglePing;
            if (str == Synchroniser.IntervalString)
                return TopsidePingMode.Interval;
            if (str == Synchroniser.MaximumString)
                return TopsidePingMode.Maximum;

            throw new ArgumentException("Illegal TopsidePingMode string");
        }

        /// <summary>
        /// These literal names must stay identical to the cases in ToReplayerPlayMode, or a round
        /// trip will not return the same mode.
        /// </summary>
        public static string ToDefinedString(this ReplayerPlayMode mode) 
        {
            switch (mode)
            {
                case ReplayerPlayMode.SingleStep:
                    return "SingleStep";
                case ReplayerPlayMode.NormalSpeed:
                    return "NormalSpeed";
                case ReplayerPlayMode.MaxSpeed:
                    return "MaxSpeed";
                default:
                    return "NormalSpeed"; // this is a slight deviation, but the actual behaviour resembles this, since clients ask for the 
                                                    //play mode prior to issuing the replay control telegram (transparent replay)
            }
        }

        /// <summary>
        /// A string switch compares ordinally and case-sensitively. A null or unlisted mode falls
        /// to default and throws ArgumentException.
        /// </summary>
        public static ReplayerPlayMode ToReplayerPlayMode(this string mode) 
        {
            switch (mode)
            {
                case "SingleStep":
                    return ReplayerPlayMode.SingleStep;
                case "NormalSpeed":
                    return ReplayerPlayMode.NormalSpeed;
                case "MaxSpeed":
                    return ReplayerPlayMode.MaxSpeed;
                default:
                    throw new ArgumentException("Illegal ReplayerPlayMode string");
            }
        }

        /// <summary>
        /// Checks the four SounderOperation strings in turn and throws ArgumentException when none
        /// of them equals str.
        /// </summary>
        public static TopsideOperationMode ToTopsideOperationMode(this string str) 
        {
            if (str == SounderOperation.InactiveString)
                return TopsideOperationMode.Inactive;
            if (str == SounderOperation.NormalString)
                return TopsideOperationMode.Normal;
            if (str == SounderOperation.ReplayString)
                return TopsideOperationMode.Replay;
            if (str == SounderOperation.SimulationString)
                return TopsideOperationMode.Simulation;

            throw new ArgumentException("Illegal TopsideOperationMode string");
        }

        /// <summary>
        /// A value outside the four modes is written as the Inactive string, so it reads back
        /// through ToTopsideOperationMode as Inactive.
        /// </summary>
        public static string ToDefinedString(this TopsideOperationMode mode)
        {
            switch (mode)
            {
                case TopsideOperationMode.Inactive:
                    return SounderOperation.InactiveString;
                case TopsideOperationMode.Normal:
                    return SounderOperation.NormalString;
                case TopsideOperationMode.Replay:
                    return SounderOperation.ReplayString;
                case TopsideOperationMode.Simulation:
                    return SounderOperation.SimulationString;
                default:
                    return SounderOperation.InactiveString;
            }
        }

        /// <summary>
        /// Any state other than Running, including values not in the enum, is written as the
        /// Stopped string.
        /// </summary>
        public static string ToDefinedString(this TopsidePlayState playState)
        {
            switch (playState)
            {
                case TopsidePlayState.Stopped:
                    return SounderOperation.StoppedString;
                case TopsidePlayState.Running:
                    return SounderOperation.RunningString;
                default:
                    return SounderOperation.StoppedString;
            }
        }

        /// <summary>
        /// Throws ArgumentException for any text other than the Stopped or Running string.
        /// </summary>
        public static TopsidePlayState ToTopsidePlayState(this string str) 
        {
            if (str == SounderOperation.StoppedString)
                return TopsidePlayState.Stopped;
            if (str == SounderOperation.RunningString)
                return TopsidePlayState.Running;

            throw new ArgumentException("Illegal TopsidePlayState string");
        }

        /// <summary>
        /// Rebuilds config.Fans from every receive fan of every transceiver in pingConfiguration
        /// and returns config. A null dataset gives zero fans.
        /// </summary>
        public static ConfigurationData Initialize(this ConfigurationData config, IPingConfigurationDataset pingConfiguration)
        {
            // AudioBeamIndex starts at 0, and each transceiver that has a value overwrites it, so
            // the last one wins. With transceivers at indices 0 and 1, the result is transceiver
            // 1's audio beam index.
            config.AudioBeamIndex = 0;
            if (pingConfiguration != null)
            {
                List<FanData> fansTemp = new List<FanData>();

                // Indices for which GetTransceiverByIndex returns no value are skipped without
                // error.
                for (Int32 transceiverIndex = 0; transceiverIndex < pingConfiguration.NoOfTransceivers; transceiverIndex++)
                {
                    TransceiverConfig? transmitterConfig = pingConfiguration.GetTransceiverByIndex(transceiverIndex);
                    if (transmitterConfig.HasValue)
                    {
                        config.AudioBeamIndex = transmitterConfig.Value.RxConfig.AudioBeamIndex;
                        foreach (var fanInfo in transmitterConfig.Value.RxConfig.Fans)
                        {
                            FanConfig f = fanInfo;
                            FanData fan = new FanData();

                            fan.FanName = f.FanName;
                            fan.TvgA = (float)f.Processing.TvgA;
                            fan.AmpGain = f.Processing.AmpGain;
                            fan.SampleInterval = f.SampleInterval;
                            // If no transmit ping has this id, GetValueOrDefault gives the
                            // zero-initialised TxPingConfig. Beam widths, steering vector and
                            // range then come out zero instead of failing.
                            TxPingConfig? txPingConfig = pingConfiguration.GetTxPingById(f.TxPingId);
                            fan.TxBeamWidth.AngleX = txPingConfig.GetValueOrDefault().BeamWidthX;
                            fan.TxBeamWidth.AngleY = txPingConfig.GetValueOrDefault().BeamWidthY;
                            fan.RxAntenna = transmitterConfig.Value.TransceiverName;
                            fan.TxSteeringVector.DirectionX = txPingConfig.GetValueOrDefault().SteeringVectorHcs.X;
                            fan.TxSteeringVector.DirectionY = txPingConfig.GetValueOrDefault().SteeringVectorHcs.Y;
                            fan.TxSteeringVector.DirectionZ = txPingConfig.GetValueOrDefault().SteeringVectorHcs.Z;
                            fan.Range = (float)txPingConfig.GetValueOrDefault().Range;
                            fan.NumberOfBeams = f.NoOfRxBeams;
                            // Copies exactly NoOfRxBeams entries, so RxBeams must hold at least
                            // that many or the indexing fails.
                            fan.Beams = new RxBeamConfig[f.NoOfRxBeams];
                            for (int beamIndex = 0; beamIndex < f.NoOfRxBeams; beamIndex++)
                            {
                                fan.Beams[beamIndex] = f.RxBeams[beamIndex];
                            }
                            // Finds the transmitting antenna by searching every transceiver's
                            // transmit pings for this fan's ping id; the first transceiver with a
                            // match wins. This name can differ from RxAntenna, the receiving
                            // transceiver.
                            string transceiverName = string.Empty;
                            for (Int32 searchTransceiverIndex = 0; searchTransceiverIndex < pingConfiguration.NoOfTransceivers; searchTransceiverIndex++)
                            {
                                TransceiverConfig? searchTransmitterConfig = pingConfiguration.GetTransceiverByIndex(searchTransceiverIndex);
                                if (searchTransmitterConfig.HasValue)
                                {
                                    TxConfiguration txConfig = searchTransmitterConfig.Value.TxConfig;
                                    // The break inside this loop leaves only the ping loop; the
                                    // check below then ends the transceiver search.
                                    for (int pingIndex = 0; pingIndex < txConfig.NoOfPings; pingIndex++)
                                    {
                                        if (txConfig.TxPings[pingIndex].Id == txPingConfig.GetValueOrDefault().Id)
                                        {
                                            transceiverName = searchTransmitterConfig.Value.TransceiverName;
                                            break;
                                        }
                                    }
                                }
                                // Stops the transceiver search once a non-empty name has been
                                // found. A match on a transceiver whose name is empty keeps the
                                // search going.
                                if (!string.IsNullOrEmpty(transceiverName))
                                    break;
                            }
                            // TxAntenna stays empty when no transceiver has a ping with this id.
                            fan.TxAntenna = transceiverName;
                            fansTemp.Add(fan);
                        }
                    }
                }
                // NumberOfFans and Fans both come from the same list, so they agree; zero fans
                // gives an empty array, not null.
                config.NumberOfFans = fansTemp.Count;
                config.Fans = new FanData[fansTemp.Count];
                for (Int32 fanIndex = 0; fanIndex < fansTemp.Count; fanIndex++)
                {
                    config.Fans[fanIndex] = fansTemp[fanIndex];
                }
            }
            else
            {
                // A null dataset leaves Fans null rather than empty, so readers must handle both
                // cases.
                config.NumberOfFans = 0;
                config.Fans = null;
            }
            return config;
        }
    }
}
