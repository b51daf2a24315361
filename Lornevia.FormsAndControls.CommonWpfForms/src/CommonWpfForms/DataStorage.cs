/*
 * Writes the current transceiver and transducer selection into a hierarchical parameter storage as
 * a tree of Transceiver, Channels, Channel, Transducer and FrequencyPar nodes. SaveConfiguration
 * clears the storage, then goes through each licensed transceiver that has selected transducers,
 * and through each of its channels, matching each channel to transducer descriptions by custom
 * name. For each match, GetTransducerParameter2BeUsed picks the parameter set and the channel name
 * to use. It carries the transducer name, model and base channel name from one channel to the next
 * through ref arguments, so that one transducer can supply several consecutive channels.
 * StoreChannel then writes the channel and transducer nodes, first applying CW calibration values
 * to gains, beam widths and offsets. Each node that is entered with AppendStorageAndNavigateInto
 * is left with NavigateUp, so the current storage position follows the nesting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.FormsAndControls.CommonWpfForms
{
    internal static class DataStorage
    {
        /// <summary>
        /// Returns true after all accepted transceivers are processed. It returns false as soon as
        /// a matched transducer yields no parameter set, and because the storage was cleared first,
        /// that leaves it partly written.
        /// </summary>
        internal static bool SaveConfiguration(IHierarchicalParameterStg3 configStorage,
            IEnumerable<TransducerDescription> transducerList, IEnumerable<Transceiver> transceiverList, ILanguageManager languageManager)
        {
            // Deletes every child node before writing, so repeated saves do not keep transceivers
            // from an earlier selection.
            configStorage.DeleteSubStorage("*");

            ((IHierarchicalParameterStg)configStorage).SetValue("MergeOperation", "AddNodeTree");

            // Counts only transceivers that pass the filter below, because skipped ones continue
            // before the increment. It is stored 1-based, so the first written transceiver gets 1.
            // It also advances when the Transceiver node cannot be appended, which leaves a gap in
            // the numbering.
            var transceiverNumber = 0;
            foreach (var transceiver in transceiverList)
            {
                // A transceiver with no selected transducers or no licence gets no node and no
                // number.
                if (transceiver.TransducersSelected <= 0 || !transceiver.Licenced)
                    continue;

                var transceiverName = transceiver.Identity;
                // Each accepted transceiver gets its own appended node. If the append fails,
                // nothing is written for that transceiver and no NavigateUp is needed.
                if (((IHierarchicalParameterStgForCom)configStorage).AppendStorageAndNavigateInto("Transceiver"))
                {
                    ((IHierarchicalParameterStg)configStorage).SetValue(EKText.TransceiverNameString, transceiverName);
                    ((IHierarchicalParameterStg)configStorage).SetValue(EKText.EthernetAddressString, transceiver.EthernetAddress);
                    ((IHierarchicalParameterStg)configStorage).SetValue(EKText.IPAddressString, transceiver.IPAddress);
                    ((IHierarchicalParameterStg)configStorage).SetValue(EKText.VersionString, transceiver.Version);
                    ((IHierarchicalParameterStg)configStorage).SetValue(EKText.TransceiverSoftwareVersionString, transceiver.SoftwareVersion);
                    ((IHierarchicalParameterStg)configStorage).SetValue(EKText.TransceiverNumberString, transceiverNumber + 1);
                    ((IHierarchicalParameterStg)configStorage).SetValue(EKText.MarketSegmentString, transceiver.MarketSegment);
                    ((IHierarchicalParameterStg)configStorage).SetValue(EKText.TransceiverTypeString, transceiver.Type);
                    ((IHierarchicalParameterStg)configStorage).SetValue(EKText.SerialNumberString, (float)transceiver.SerialNumber);

                    // Impedance is set only for the recognised types, and any other type gets no
                    // impedance value. The two exact WBT variants are tested before the Contains
                    // test, so a type equal to either of them gets 10800 even if it also contains
                    // the WBT text.
                    if (transceiver.Type == EKText.GPTString)
                    {
                        ((IHierarchicalParameterStg)configStorage).SetValue(EKText.ImpedanceString, 1000);
                    }
                    else if (transceiver.Type == EKText.SBTString)
                    {
                        ((IHierarchicalParameterStg)configStorage).SetValue(EKText.ImpedanceString, 75);
                    }
                    else if (transceiver.Type == EKText.WBTMiniString || transceiver.Type == EKText.WBTTubeString)
                    {
                        ((IHierarchicalParameterStg)configStorage).SetValue(EKText.ImpedanceString, 10800);
                    }
                    else if (transceiver.Type.Contains(EKText.WBTString))
                    {
                        ((IHierarchicalParameterStg)configStorage).SetValue(EKText.ImpedanceString, 5400);
                    }

                    // All channels of this transceiver are written as Channel children under this
                    // one Channels node.
                    if (((IHierarchicalParameterStgForCom)configStorage).AppendStorageAndNavigateInto(EKText.ChannelsString))
                    {
                        // These values live for the whole channel loop of one transceiver.
                        // GetTransducerParameter2BeUsed updates them by ref, so a transducer name,
                        // model or base channel name set while handling one channel is used by the
                        // channels after it.
                        var dataBasedForThisChannel = string.Empty;
                        var channelId2BeUsed = string.Empty;
                        var tdNameForMultipleChannels = string.Empty;
                        var tdModelForMultipleChannels = string.Empty;
                        var userDefinedChannelName2BeUsed = string.Empty;
                        var userDefinedChannelBaseName = string.Empty;
                        var userDefinedChannelName2BeUsedEx = string.Empty;
                        var channelIndex = 0;
                        foreach (var ch in transceiver.ChannelListForConfiguration)
                        {
                            // True only for the first channel when it is not selected.
                            var firstChannelNotSelected = (!ch.TransducerSelected && channelIndex == 0) ||
                                                          (!ch.TransducerSelected && channelIndex == 0);

                            // A channel that is not itself selected is still processed when an
                            // earlier channel left a transducer model in
                            // tdModelForMultipleChannels.
                            if (ch.TransducerSelected || !string.IsNullOrEmpty(tdModelForMultipleChannels))
                            {
                                if (firstChannelNotSelected && !ch.CanConnect2Transducer)
                                {
                                    channelIndex++;
                                    continue;
                                }

                                // The channel number comes from the hardware channel
                                // configuration. When that is 0, the 1-based position in the list
                                // is used instead; for example, the third channel gets 3.
                                var channelId = ch.HWChannelConfiguration;
                                if (channelId == 0)
                                    channelId = channelIndex + 1;

                                // Builds the channel ID from the transceiver identity, the channel
                                // number, the mux index when it is 1 or more, and the transducer
                                // model. For example, identity "T1", channel 2, mux index 3 and
                                // model "M" give "T1-2-3 M", while mux index 0 gives "T1-2 M".
                                if (ch.MuxChannelIndex < 1)
                                {
                                    dataBasedForThisChannel = transceiver.Identity + "-" + channelId + " ";
                                }
                                else
                                {
                                    dataBasedForThisChannel = transceiver.Identity + "-" + channelId + "-" + ch.MuxChannelIndex + " ";
                                }

                                // A model carried over from an earlier channel takes priority over
                                // this channel's own transducer name.
                                if (!string.IsNullOrEmpty(tdModelForMultipleChannels))
                                {
                                    dataBasedForThisChannel += tdModelForMultipleChannels;
                                }
                                else
                                {
                                    dataBasedForThisChannel += ch.TransducerName;
                                }

                                // skipChannel starts as false for each channel but is shared by
                                // all transducers tried for it, so once set it stops storing for
                                // the rest of this channel's transducer loop.
                                var skipChannel = false;
                                foreach (var td in transducerList)
                                {
                                    // A transducer matches by custom name, either this channel's
                                    // own transducer or the one carried from an earlier channel.
                                    // The call below can change the carried name, so later entries
                                    // in the list may then match by the new name.
                                    if (ch.Transducer != td.CustomName && tdNameForMultipleChannels != td.CustomName)
                                        continue;

                                    // dataBasedForThisChannel goes in as the channelId argument
                                    // and comes back in channelId2BeUsed when a parameter set is
                                    // chosen.
                                    var transducerParameters2BeUsed = GetTransducerParameter2BeUsed(td, ch, dataBasedForThisChannel, channelIndex, ref skipChannel,
                                        ref tdNameForMultipleChannels, ref tdModelForMultipleChannels, ref channelId2BeUsed, ref userDefinedChannelBaseName, ref userDefinedChannelName2BeUsed,
                                        ref userDefinedChannelName2BeUsedEx, languageManager);

                                    if (transducerParameters2BeUsed == null) /* unlikely to happen */
                                        return false;

                                    // The first transducer that is stored ends the search for this
                                    // channel. When the channel is skipped or StoreChannel returns
                                    // false, the loop goes on to the next matching transducer.
                                    if (!skipChannel && StoreChannel(configStorage, channelId2BeUsed, userDefinedChannelName2BeUsed, ch, td,
                                            transducerParameters2BeUsed))
                                        break;
                                }
                            }
                            // The index advances for every channel, whether processed or not, so
                            // it stays equal to the position in ChannelListForConfiguration.
                            channelIndex++;
                        }
                        ((IHierarchicalParameterStg)configStorage).NavigateUp();
                    }
                    ((IHierarchicalParameterStg) configStorage).NavigateUp();
                }
                transceiverNumber++;
            }
            return true;
        }

        /// <summary>
        /// Picks the parameter set for one channel from the transducer description type and the
        /// channel's beam type, and sets the ref outputs used by the caller and by later channels.
        /// Split-beam channels take entry 0 and record the transducer name, model and base channel
        /// name. A following General channel takes entry 1 and reuses that base name. Each branch
        /// that picks a set also copies channelId into channelId2BeUsed.
        /// </summary>
        internal static TransducerParameters GetTransducerParameter2BeUsed(TransducerDescription td, IChannelInternal ch,
            string channelId, int channelIndex, ref bool skipChannel, ref string tdNameForMultipleChannels,
            ref string tdModelForMultipleChannels, ref string channelId2BeUsed, ref string userDefinedChannelBaseName,
            ref string userDefinedChannelName2BeUsed, ref string userDefinedChannelName2BeUsedEx, ILanguageManager languageManager)
        {
            // This default is returned when no branch picks a set or when a channel is skipped. It
            // is not null, so a skipped channel passes the caller's null check and is held back
            // only by skipChannel.
            TransducerParameters transducerParameters2BeUsed = new TransducerParameters();

            // The first three type tests compare case-sensitively, while the last two use ToUpper
            // and ignore case.
            if (td.TransducerType == "Split3CenterSingle")
            {
                if (ch.BeamType == BeamTypeEnum.Split || ch.BeamType == BeamTypeEnum.Split3 ||
                    ch.BeamType == BeamTypeEnum.Split3Center ||
                    ch.BeamType == BeamTypeEnum.Split3CenterWide || ch.BeamType == BeamTypeEnum.Split3CenterNarrow)
                {
                    // When wide mode is supported, being in wide mode skips the split-beam
                    // channel, and the General branch below skips when not in wide mode. So wide
                    // mode stores the General channel and narrow mode stores the split one.
                    if (ch.TransducerSupportWideMode && ch.TransducerWideMode)
                        skipChannel = true;

                    transducerParameters2BeUsed = td.TransducerParametersList[0];
                    // Recording the name and model lets the next channel be processed even if it
                    // is not selected, and lets it match this same transducer.
                    tdNameForMultipleChannels = ch.Transducer;
                    tdModelForMultipleChannels = ch.TransducerName;
                    channelId2BeUsed = channelId;

                    userDefinedChannelBaseName = ch.UserDefinedChannelName;
                    userDefinedChannelName2BeUsed = userDefinedChannelBaseName;
                    // The extension is built even when BeamId is empty but is appended only when
                    // BeamId is set. For example, without a language manager, base name "Aft" and
                    // BeamId "Wide" give "Aft - Wide".
                    var beamId =  ChannelNameExtension(languageManager, transducerParameters2BeUsed);
                    if (!string.IsNullOrEmpty(transducerParameters2BeUsed.BeamId))
                    {
                        userDefinedChannelName2BeUsed += beamId;
                    }
                }
                else
                {
                    if (ch.BeamType == BeamTypeEnum.General)
                    {
                        if (ch.TransducerSupportWideMode && !ch.TransducerWideMode)
                            skipChannel = true;

                        // Uses the second parameter set and the base name left by an earlier
                        // split-beam channel. If no such channel came first, the base name is
                        // whatever the caller's variable currently holds.
                        transducerParameters2BeUsed = td.TransducerParametersList[1];
                        channelId2BeUsed = channelId;
                        userDefinedChannelName2BeUsed = userDefinedChannelBaseName;
                        var beamId = ChannelNameExtension(languageManager, transducerParameters2BeUsed);
                        if (!string.IsNullOrEmpty(transducerParameters2BeUsed.BeamId))
                        {
                            userDefinedChannelName2BeUsed += beamId;
                        }
                    }
                }
            }
            else if (td.TransducerType == "Split3Single")
            {
                if (ch.BeamType == BeamTypeEnum.Split3)
                {
                    transducerParameters2BeUsed = td.TransducerParametersList[0];
                    tdNameForMultipleChannels = ch.Transducer;
                    tdModelForMultipleChannels = ch.TransducerName;
                    channelId2BeUsed = channelId;

                    userDefinedChannelBaseName = ch.UserDefinedChannelName;
                    var beamId = ChannelNameExtension(languageManager, transducerParameters2BeUsed);
                    // Appends the beam extension only when the base name does not already contain
                    // it, so a name that already ends in that suffix does not get it twice.
                    if (!userDefinedChannelBaseName.Contains(beamId))
                    {
                        userDefinedChannelName2BeUsed = userDefinedChannelBaseName + beamId;
                    }
                    else
                    {
                        userDefinedChannelName2BeUsed = userDefinedChannelBaseName;
                    }
                }
                else
                {
                    if (ch.BeamType == BeamTypeEnum.General)
                    {
                        transducerParameters2BeUsed = td.TransducerParametersList[1];
                        channelId2BeUsed = channelId;

                        var beamId = ChannelNameExtension(languageManager, transducerParameters2BeUsed);
                        // Same rule as the split channel, but using the base name recorded by an
                        // earlier Split3 channel.
                        if (!userDefinedChannelBaseName.Contains(beamId))
                        {
                            userDefinedChannelName2BeUsed = userDefinedChannelBaseName + beamId;
                        }
                        else
                        {
                            userDefinedChannelName2BeUsed = userDefinedChannelBaseName;
                        }
                    }
                }
            }
            else if (td.TransducerType == "SingleSingle")
            {
                // Takes the channel's own name when one is set; otherwise it keeps the name passed
                // in from an earlier call.
                if (!string.IsNullOrEmpty(ch.UserDefinedChannelName))
                {
                    userDefinedChannelName2BeUsed = ch.UserDefinedChannelName;
                }

                var hwChannelConfiguration = ch.HWChannelConfiguration;
                // Because && binds tighter than ||, this is true for channel 0 under VirtualSplit3
                // and for channels 0 and 1 under NoVirtualSplit3Configuration. Those channels take
                // the first parameter set.
                if (channelIndex == 0 && hwChannelConfiguration == (int)HWChannelConfigurationEnum.VirtualSplit3 ||
                    channelIndex == 0 &&
                    hwChannelConfiguration == (int)HWChannelConfigurationEnum.NoVirtualSplit3Configuration ||
                    channelIndex == 1 &&
                    hwChannelConfiguration == (int)HWChannelConfigurationEnum.NoVirtualSplit3Configuration)
                {
                    transducerParameters2BeUsed = td.TransducerParametersList[0];
                    var beamId = ChannelNameExtension(languageManager, transducerParameters2BeUsed);
                    if (!string.IsNullOrEmpty(transducerParameters2BeUsed.BeamId) &&
                        !userDefinedChannelName2BeUsed.Contains(beamId))
                    {
                        userDefinedChannelName2BeUsed += beamId;
                    }
                    // Clearing the name but keeping the model lets the next channel be processed,
                    // while that channel still matches transducers only by its own Transducer
                    // value.
                    tdNameForMultipleChannels = string.Empty;
                    tdModelForMultipleChannels = ch.TransducerName;
                }
                else
                {
                    // Other channels clear both carried values, so a following unselected channel
                    // is no longer pulled in.
                    tdModelForMultipleChannels = string.Empty;
                    tdNameForMultipleChannels = string.Empty;
                    transducerParameters2BeUsed = td.TransducerParametersList[1];
                    var beamId = ChannelNameExtension(languageManager, transducerParameters2BeUsed);
                    if (!string.IsNullOrEmpty(transducerParameters2BeUsed.BeamId) &&
                       !userDefinedChannelName2BeUsed.Contains(beamId))
                    {
                        userDefinedChannelName2BeUsed += beamId;
                    }
                }
                channelId2BeUsed = channelId;
            }
            else if (td.TransducerType.ToUpper() == "SINGLE")
            {
                transducerParameters2BeUsed = td.TransducerParametersList[0];
                channelId2BeUsed = channelId;
                userDefinedChannelName2BeUsed = td.CustomName;
            }
            else if (td.TransducerType.ToUpper() == "SPLIT3")
            {
                // Skips any channel after the first whose mux index is 0, and returns the empty
                // default set.
                if (channelIndex > 0 && ch.MuxChannelIndex == 0)
                {
                    skipChannel = true;
                    return transducerParameters2BeUsed;
                }
                transducerParameters2BeUsed = td.TransducerParametersList[0];
                channelId2BeUsed = channelId;
                userDefinedChannelName2BeUsed = td.CustomName;
            }
            else
            {
                // For any other type, channel 0 is kept. A later channel is skipped when its mux
                // index is 0, or when it is at index 2 or above with a positive mux index. For
                // example, index 1 with mux index 2 is kept, and index 2 with mux index 2 is
                // skipped.
                if ((channelIndex > 0 && ch.MuxChannelIndex == 0) ||
                    (channelIndex > 1 && ch.MuxChannelIndex > 0))
                {
                    skipChannel = true;
                    return transducerParameters2BeUsed;
                }
                transducerParameters2BeUsed = td.TransducerParametersList[0];
                channelId2BeUsed = channelId;
                userDefinedChannelName2BeUsed = td.CustomName;
            }
            return transducerParameters2BeUsed;
        }


        /// <summary>
        /// Builds the " - " suffix for a channel name from the beam ID, translated through the
        /// language manager when one is given. Without a language manager, BeamId "Wide" gives " -
        /// Wide".
        /// </summary>
        private static string ChannelNameExtension(ILanguageManager languageManager,
            TransducerParameters transducerParameters2BeUsed)
        {
            if (languageManager != null)
            {
                return " - " + languageManager.GetString(transducerParameters2BeUsed.BeamId);
            }

            return " - " + transducerParameters2BeUsed.BeamId;
        }

        /// <summary>
        /// Writes one Channel node with a nested Transducer node and its FrequencyPar children. It
        /// returns true only when both nodes were appended and filled; a false result lets the
        /// caller try the next matching transducer. The CW calibration step changes
        /// transducerParameters2BeUsed itself before its values are written.
        /// </summary>
        internal static bool StoreChannel(IHierarchicalParameterStg3 configStorage, string channelId2BeUsed, string userDefinedChannelName2BeUsed, IChannelInternal ch,
            TransducerDescription td, TransducerParameters transducerParameters2BeUsed)
        {
            if (((IHierarchicalParameterStgForCom)configStorage).AppendStorageAndNavigateInto("Channel"))
            {
                ((IHierarchicalParameterStg)configStorage).SetValue(EKText.ChannelIDString, channelId2BeUsed);
                ((IHierarchicalParameterStg)configStorage).SetValue(EKText.ChannelIdShortString, userDefinedChannelName2BeUsed);
                ((IHierarchicalParameterStg)configStorage).SetValue(EKText.MaxTxPowerTransceiverString, ch.MaxTxPower);
                // PulseDuration is written on every call, while the FM pulse durations and the
                // sample interval are written only when they are not null.
                configStorage.SetValue(EKText.PulseDurationString, ch.PulseDuration);
                if (ch.PulseDurationFm != null)
                    configStorage.SetValue(EKText.PulseDurationFMString, ch.PulseDurationFm);
                if (ch.SampleInterval != null)
                    configStorage.SetValue(EKText.SampleIntervalString, ch.SampleInterval);
                ((IHierarchicalParameterStg)configStorage).SetValue(EKText.HWChannelConfigurationString, ch.HWChannelConfiguration);

                if (((IHierarchicalParameterStgForCom)configStorage).AppendStorageAndNavigateInto(EKText.TransducerString))
                {
                    ((IHierarchicalParameterStg)configStorage).SetValue(EKText.TransducerNameString, td.Name);
                    // An article number equal to the empty string is not written.
                    if (td.ArticleNumber != "")
                    {
                        ((IHierarchicalParameterStg)configStorage).SetValue(EKText.ArticleNumberString, td.ArticleNumber);
                    }
                    ((IHierarchicalParameterStg)configStorage).SetValue(EKText.SerialNumberString, td.SerialNumber);
                    ((IHierarchicalParameterStg)configStorage).SetValue(EKText.FrequencyString, transducerParameters2BeUsed.Frequency);

                    // The frequency limits default to the nominal frequency. A positive minimum is
                    // raised to the channel start frequency, truncated to int, when that is
                    // higher; for example, minimum 90000 and start 95000.7 give 95000.
                    var frequencyMinimum = transducerParameters2BeUsed.Frequency;
                    if (transducerParameters2BeUsed.FrequencyMinimum > 0)
                        frequencyMinimum = Math.Max(transducerParameters2BeUsed.FrequencyMinimum, (int)ch.StartFrequency);
                    ((IHierarchicalParameterStg)configStorage).SetValue(EKText.FrequencyMinimumString, frequencyMinimum);

                    // Likewise, a positive maximum is lowered to the channel stop frequency when
                    // that is lower; for example, maximum 160000 and stop 150000 give 150000.
                    var frequencyMaximum = transducerParameters2BeUsed.Frequency;
                    if (transducerParameters2BeUsed.FrequencyMaximum > 0)
                        frequencyMaximum = Math.Min(transducerParameters2BeUsed.FrequencyMaximum, (int)ch.StopFrequency);
                    ((IHierarchicalParameterStg)configStorage).SetValue(EKText.FrequencyMaximumString, frequencyMaximum);
                    ((IHierarchicalParameterStg)configStorage).SetValue(EKText.BeamTypeString,
                        BeamTypeString2Int(transducerParameters2BeUsed.Beamtype));
                    ((IHierarchicalParameterStg)configStorage).SetValue(EKText.EquivalentBeamAngleString,
                        transducerParameters2BeUsed.Equivalent2WayBeamAngle);

                    // Applies the CW calibration entries whose frequency lies within 1 of the
                    // channel frequency. If several entries match, each fills its own pulse-length
                    // slot, later ones overwrite a shared slot, and the last match decides the
                    // beam widths and offsets.
                    foreach (var frequencyParameterCw in transducerParameters2BeUsed.FrequencyParametersCw)
                    {
                        if (Math.Abs(frequencyParameterCw.Frequency - ch.Frequency) < 1.0)
                        {
                            var iPulseLength =
                                ch.PulseDuration.TakeWhile(
                                    pD => !(Math.Abs(pD - frequencyParameterCw.PulseLength) < 1.0E-06)).Count();
                            // iPulseLength counts the pulse durations that come before the first
                            // one matching this calibration pulse length within 1e-6. If none
                            // matches, it equals the array length and the entry sets no gain.
                            // Example: with durations {64, 128, 256} and a pulse length of 128,
                            // the index is 1.
                            if (iPulseLength < ch.PulseDuration.Length)
                            {
                                transducerParameters2BeUsed.Gain[iPulseLength] = frequencyParameterCw.Gain;
                                transducerParameters2BeUsed.SaCorrection[iPulseLength] = frequencyParameterCw.SaCorrection ;
                            }
                            // These overwrite the values from the parameter set, so the beam
                            // widths and offsets written below come from the matching calibration
                            // entry.
                            transducerParameters2BeUsed.ThreedBBeamwidthAlongship =
                                frequencyParameterCw.BeamWidthAlongship;
                            transducerParameters2BeUsed.ThreedBBeamwidthAthwartship =
                                frequencyParameterCw.BeamWidthAthwartship;
                            transducerParameters2BeUsed.OffsetAlongship = frequencyParameterCw.OffsetAlongship;
                            transducerParameters2BeUsed.OffsetAthwartship = frequencyParameterCw.OffsetAthwartship;
                        }
                    }

                    // Written after the calibration loop, so the stored gain and Sa correction
                    // arrays include the per-pulse-length values set there.
                    configStorage.SetValue(EKText.GainString, transducerParameters2BeUsed.Gain);
                    configStorage.SetValue(EKText.SaCorrectionString, transducerParameters2BeUsed.SaCorrection);

                    ((IHierarchicalParameterStg)configStorage).SetValue(EKText.MaxTxPowerTransducerString,
                        transducerParameters2BeUsed.MaxTxPower);
                    ((IHierarchicalParameterStg)configStorage).SetValue(EKText.BeamWidthAlongshipString,
                        transducerParameters2BeUsed.ThreedBBeamwidthAlongship);
                    ((IHierarchicalParameterStg)configStorage).SetValue(EKText.BeamWidthAthwartshipString,
                        transducerParameters2BeUsed.ThreedBBeamwidthAthwartship);
                    ((IHierarchicalParameterStg)configStorage).SetValue(EKText.AngleSensitivityAlongshipString,
                        transducerParameters2BeUsed.AngleSensitivityAlongship);
                    ((IHierarchicalParameterStg)configStorage).SetValue(EKText.AngleSensitivityAthwartshipString,
                        transducerParameters2BeUsed.AngleSensitivityAthwartship);
                    ((IHierarchicalParameterStg)configStorage).SetValue(EKText.AngleOffsetAlongshipString,
                        transducerParameters2BeUsed.OffsetAlongship);
                    ((IHierarchicalParameterStg)configStorage).SetValue(EKText.AngleOffsetAthwartshipString,
                        transducerParameters2BeUsed.OffsetAthwartship);
                    ((IHierarchicalParameterStg)configStorage).SetValue(EKText.DirectivityDropAt2XBeamWidthString,
                        transducerParameters2BeUsed.DirectivityDropAt2XBeamWidth);

                    // Adds one FrequencyPar child for each frequency parameter entry, and leaves
                    // each with NavigateUp before the next is appended.
                    foreach (var fp in transducerParameters2BeUsed.FrequencyParameters)
                    {
                        if (((IHierarchicalParameterStgForCom)configStorage).AppendStorageAndNavigateInto("FrequencyPar"))
                        {
                            ((IHierarchicalParameterStg)configStorage).SetValue(EKText.FrequencyString, fp.Frequency);
                            ((IHierarchicalParameterStg)configStorage).SetValue(EKText.GainString, fp.Gain);
                            ((IHierarchicalParameterStg)configStorage).SetValue(EKText.ImpedanceString, fp.Impedance);
                            ((IHierarchicalParameterStg)configStorage).SetValue(EKText.PhaseString, fp.Phase);
                            ((IHierarchicalParameterStg)configStorage).SetValue(EKText.BeamWidthAlongshipString,
                                fp.BeamWidthAlongship);
                            ((IHierarchicalParameterStg)configStorage).SetValue(EKText.BeamWidthAthwartshipString,
                                fp.BeamWidthAthwartship);
                            ((IHierarchicalParameterStg)configStorage).SetValue(EKText.AngleOffsetAlongshipString,
                                fp.OffsetAlongship);
                            ((IHierarchicalParameterStg)configStorage).SetValue(EKText.AngleOffsetAthwartshipString,
                                fp.OffsetAthwartship);
                            ((IHierarchicalParameterStg)configStorage).NavigateUp();
                        }
                    }
                    ((IHierarchicalParameterStg)configStorage).NavigateUp();
                    ((IHierarchicalParameterStg)configStorage).NavigateUp();
                    // Returns true only after leaving the Transducer and then the Channel node, so
                    // the caller is back in the Channels node.
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Maps a beam type name to its BeamTypeEnum value, ignoring case and accepting short and
        /// long forms such as "SPLIT3CN" and "Split3CenterNarrow". Any other name, including an
        /// empty one, gives General.
        /// </summary>
        private static int BeamTypeString2Int(string beamtype)
        {
            beamtype = beamtype.ToUpper();
            if (beamtype == "SPLIT")
                return (int)BeamTypeEnum.Split;
            if (beamtype == "SPLIT3")
                return (int)BeamTypeEnum.Split3;
            if (beamtype == "SPLIT2")
                return (int)BeamTypeEnum.Split2;
            if (beamtype == "SPLIT3C" || beamtype == "SPLIT3CENTER")
                return (int)BeamTypeEnum.Split3Center;
            if (beamtype == "SPLIT3CN" || beamtype == "SPLIT3CENTERNARROW")
                return (int)BeamTypeEnum.Split3CenterNarrow;
            if (beamtype == "SPLIT3CW" || beamtype == "SPLIT3CENTERWIDE")
                return (int)BeamTypeEnum.Split3CenterWide;
            // General
            return (int)BeamTypeEnum.General;
        }
    }
}
