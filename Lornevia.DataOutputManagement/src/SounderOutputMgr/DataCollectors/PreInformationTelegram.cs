/*
 * Builds a binary telegram that describes the current ping setup. Under the subscriber's read
 * lock, GenerateTelegram first walks every transceiver's pings to find the longest
 * delay-plus-pulse time, the ping count and whether any non-passive ping transmits. It then writes
 * a fixed header, one record per ping, a gate length, one record per transceiver that has receive
 * fans, and a trailer. Each Insert_ helper writes one value in host byte order at a shared running
 * index and advances it, so fields land in call order. Size fields are written as zero first and
 * patched once the final length is known, and only the filled part of the scratch buffer is
 * returned.
 */
using System;

using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.DataOutputManagement.SounderOutputMgr.DataCollectors
{
    public class PreInformationTelegram
    {
        /// <summary>
        /// Converts radians to degrees, so an angle of Math.PI/6 becomes 30.
        /// </summary>
        private const double Rad2Deg = 180.0 / Math.PI;
        #region properties
        /// <summary>
        /// Copied unchanged into the fourth byte of every telegram, right after the two length
        /// bytes and the version byte.
        /// </summary>
        public byte SonarState { get; set; }
        #endregion


        /// <summary>
        /// Generates the PreInformation Telegram datagram from the current ping configuration
        /// </summary>
        /// <param name="subscriber"></param>
        /// <returns></returns>
        public byte[] GenerateTelegram(PingConfigurationSubscriber subscriber)
        {
            // Beam delays are counted in samples, and dividing by this frequency gives time; e.g.
            // a delay of 500 with a frequency of 10000 gives 0.05. It is read before the lock is
            // taken.
            double sampleFrequency = subscriber.SampleFrequency;
            // Scratch buffer sized to the range of the UInt16 index, so a telegram can hold at
            // most 65535 bytes; only the written prefix is returned.
            byte[] dest = new byte[65536];
            UInt16 runningIndex = 0;

            byte[] returnVal;

            try
            {
                // The ping configuration is read under the subscriber's read lock, which the
                // finally block releases, so both passes over it see the same configuration.
                subscriber.SyncPingConfig.EnterReadLock();
                PingConfiguration pc = subscriber.PingConfigurationDataset.PingConfiguration;
                UInt16 NoOfPings = 0;
                bool hasActiveTransmission = false;
                double maxActivePulseDuration = 0;
                // This first pass writes nothing; it only gathers the totals that the header needs
                // before any per-ping record is written.
                for (int iTrans = 0; iTrans < pc.NoOfTransceivers; iTrans++)
                {
                    TransceiverConfig trans = pc.TransceiverConfig[iTrans];
                    for (int iPing = 0; iPing < trans.TxConfig.NoOfPings; iPing++)
                    {
                        TxPingConfig ping = trans.TxConfig.TxPings[iPing];
                        // A ping's active time is its beam delay in seconds plus its pulse
                        // duration, and the header carries the largest of these over all pings.
                        double activeTxTime = ping.BeamDelay / sampleFrequency + ping.PulseDuration;
                        if (activeTxTime > maxActivePulseDuration)
                            maxActivePulseDuration = activeTxTime;
                        // A ping counts as active only on a non-passive transceiver and only when
                        // voltage times amplitude exceeds 1. One such ping is enough to switch on
                        // real source levels in every ping record.
                        if (!hasActiveTransmission && (EnumTransmissionMode)trans.TransmissionMode != EnumTransmissionMode.PASSIVE && ping.TxVoltage * ping.TxAmplitude > 1)
                            hasActiveTransmission = true;
                        NoOfPings++;
                    }
                }

                // Remembers where the length field sits so that it can be overwritten once the
                // final size is known.
                UInt16 startOfTelegram = runningIndex;
                Insert_uint16(ref dest, ref runningIndex, 0); // bytes count, calculated in the end
                Insert_uint8(ref dest, ref runningIndex, 0x2a); // SM packet protocolVersion

                Insert_uint8(ref dest, ref runningIndex, SonarState);

                // The header is 14 bytes: length, version, sonar state, the longest active time as
                // a double, and the ping count.
                Insert_d64(ref dest, ref runningIndex, maxActivePulseDuration);
                Insert_uint16(ref dest, ref runningIndex, NoOfPings);

                double GateLength = 0.0;
                for (int iTrans = 0; iTrans < pc.NoOfTransceivers; iTrans++)
                {
                    TransceiverConfig trans = pc.TransceiverConfig[iTrans];
                    // The zone byte is 1 or 2 only for transceivers named exactly SHV or SHH, and
                    // 0 for every other name.
                    byte shadowZone = 0;
                    if (trans.TransceiverName == "SHV")
                        shadowZone = 1;
                    else if (trans.TransceiverName == "SHH")
                        shadowZone = 2;

                    // Each ping record takes 64 bytes: the zone byte, a 26-byte name, the delay as
                    // a float, the pulse form byte and eight more floats.
                    for (int iPing = 0; iPing < trans.TxConfig.NoOfPings; iPing++)
                    {
                        TxPingConfig ping = trans.TxConfig.TxPings[iPing];

                        Insert_uint8(ref dest, ref runningIndex, shadowZone);
                        Insert_string(ref dest, ref runningIndex, ping.PingName, 12);
                        double fullPingDelay = ping.BeamDelay / sampleFrequency;
                        Insert_f32(ref dest, ref runningIndex, (float)fullPingDelay);
                        Insert_uint8(ref dest, ref runningIndex, (byte)ping.PulseForm);
                        Insert_f32(ref dest, ref runningIndex, (float)ping.PulseDuration);
                        Insert_f32(ref dest, ref runningIndex, (float)ping.Frequency);
                        // Bandwidth is written only for non-CW pulse forms; CW pings carry 0.
                        double bWidthEquivalent = (EnumPulseForm)ping.PulseForm != EnumPulseForm.CW ? ping.ActualBeamBandWidthRx : 0;
                        Insert_f32(ref dest, ref runningIndex, (float)bWidthEquivalent);
                        // The source level stays at -100 for every ping when the first pass found
                        // no active transmission.
                        double sl = -100;
                        if (hasActiveTransmission)
                            sl = ping.PerformanceInfo.SourceLevel;
                        Insert_f32(ref dest, ref runningIndex, (float)sl);
                        // Tilt is minus the arcsine of the steering vector's Z component, so Z =
                        // 0.5 gives -30 degrees.
                        double tilt = -Math.Asin(ping.SteeringVectorHcs.Z) * Rad2Deg;
                        Insert_f32(ref dest, ref runningIndex, (float)tilt);
                        // Bearing is atan2 of the Y and X components in degrees, so Y = 1 and X =
                        // 0 give 90.
                        double lay = Math.Atan2(ping.SteeringVectorHcs.Y, ping.SteeringVectorHcs.X) * Rad2Deg;
                        Insert_f32(ref dest, ref runningIndex, (float)lay);
                        Insert_f32(ref dest, ref runningIndex, (float)ping.BeamWidthY);
                        Insert_f32(ref dest, ref runningIndex, (float)ping.BeamWidthX);
                        // This is overwritten on each ping, so the value written after the loop is
                        // the range of the last ping of the last transceiver, or 0 when there are
                        // no pings.
                        GateLength = ping.Range;
                    }
                }
                Insert_d64(ref dest, ref runningIndex, GateLength);

                // The Rx count is first written as the ping count and overwritten with the fan
                // count at the end, because fans are only counted while their records are written.
                UInt16 rxStart = runningIndex; //overwrite Rx
                UInt16 NoOfFans = 0;

                Insert_uint16(ref dest, ref runningIndex, NoOfPings);
                for (int iTrans = 0; iTrans < pc.NoOfTransceivers; iTrans++)
                {
                    TransceiverConfig trans = pc.TransceiverConfig[iTrans];
                    // Only the first fan of a transceiver is described, and a transceiver without
                    // fans adds no record. Each fan record is 17 bytes.
                    if (trans.RxConfig.NoOfFans > 0)
                    {
                        ++NoOfFans;
                        FanConfig fc = trans.RxConfig.Fans[0];

                        bool verticalSect, verticalTilt;
                        double tiltSector, bearingSector;
                        //Tilt can either be vertical or horisontal sector (which will require additional angles)
                        double tilt = ReceiverTilt(fc, out tiltSector, out verticalTilt);
                        double bearing = ReceiverBearing(fc, out bearingSector, out verticalSect);
                        // Orientation is 1 when the receive beams span a tilt sector, and 2 when
                        // the tilt sector falls back to a beam width.
                        int orient = verticalTilt ? 1 : 2;

                        Insert_uint8(ref dest, ref runningIndex, (byte)orient);
                        Insert_f32(ref dest, ref runningIndex, (float)tilt);
                        Insert_f32(ref dest, ref runningIndex, (float)bearing);
                        Insert_f32(ref dest, ref runningIndex, (float)bearingSector);
                        Insert_f32(ref dest, ref runningIndex, (float)tiltSector);

                    }
                }


                // Keeps the trailer position so that the same total length can be written at the
                // end as well.
                UInt16 telegramEndsAt = runningIndex;
                Insert_uint16(ref dest, ref runningIndex, 0); // bytes count, calculated in the end

                // update fields
                Insert_uint16(ref dest, ref startOfTelegram, runningIndex);
                // Both the leading and the trailing length fields receive the final size; e.g. one
                // ping and one fan give 14 + 64 + 8 + 2 + 17 + 2 = 107 bytes.
                Insert_uint16(ref dest, ref telegramEndsAt, runningIndex); // bytes count
                // Patches the Rx count placeholder at rxStart with the number of fan records
                // written.
                Insert_uint16(ref dest, ref rxStart, NoOfFans);// rx start position


            }
            finally
            {
                subscriber.SyncPingConfig.ExitReadLock();
            }
            // The telegram is the written prefix of the scratch buffer, copied into an array of
            // exactly that length.
            UInt16 DatagramSizeInBytes = runningIndex;
            returnVal = new byte[DatagramSizeInBytes];
            System.Array.Copy(dest, returnVal, DatagramSizeInBytes);
            return returnVal;
        }
        /// <summary>
        /// The tilt sector is the SteeringX difference between the first and the last receive beam.
        /// When it is under 0.00001, the middle beam's BeamWidthX is used instead and the flag
        /// turns false. The returned tilt comes from the middle beam at index NoOfRxBeams / 2 (beam
        /// 2 of 5), so the fan needs at least one beam.
        /// </summary>
        private double ReceiverTilt(FanConfig fc, out double tiltSector, out bool verticalSect)
        {
            verticalSect = true;
            tiltSector = fc.RxBeams[0].SteeringX - fc.RxBeams[fc.NoOfRxBeams - 1].SteeringX;
            if (Math.Abs(tiltSector) < 0.00001)
            {
                tiltSector = fc.RxBeams[fc.NoOfRxBeams / 2].BeamWidthX;
                verticalSect = false;
            }

            return -Math.Asin(fc.RxBeams[fc.NoOfRxBeams / 2].SteeringVectorHcs.DirectionZ) * Rad2Deg;
        }
        /// <summary>
        /// The sector is the last beam's SteeringY minus the first beam's. A result below -1 is
        /// taken to wrap past 360, so 350 to 10 gives -340 and then 20. A near-zero sector falls
        /// back to the middle beam's BeamWidthY with the flag set true, and the bearing is atan2 of
        /// the middle beam's Y and X direction in degrees.
        /// </summary>
        private double ReceiverBearing(FanConfig fc, out double horizonalSector, out bool verticalSect)
        {
            verticalSect = false;
            horizonalSector = fc.RxBeams[fc.NoOfRxBeams - 1].SteeringY - fc.RxBeams[0].SteeringY;
            if (horizonalSector < -1) horizonalSector += 360;
            if (Math.Abs(horizonalSector) < 0.00001)
            {
                horizonalSector = fc.RxBeams[fc.NoOfRxBeams / 2].BeamWidthY;
                verticalSect = true;
            }

            return Math.Atan2(fc.RxBeams[fc.NoOfRxBeams / 2].SteeringVectorHcs.DirectionY, fc.RxBeams[fc.NoOfRxBeams / 2].SteeringVectorHcs.DirectionX) * Rad2Deg;
        }

        /// <summary>
        /// Writes a UInt16 character count followed by exactly maxLen two-byte characters: the
        /// string cut to maxLen, then padded with its first character, or with '\0' when the string
        /// is empty. E.g. "AB" with maxLen 12 gives count 2, A, B and ten As, 26 bytes in all.
        /// </summary>
        private void Insert_string(ref byte[] dest, ref UInt16 index, String data, int maxLen)
        {
            int length = Math.Min(maxLen, data.Length);
            char[] text = data.ToCharArray(0, length);
            Insert_uint16(ref dest, ref index, (UInt16)length);
            for (int i = 0; i < length; ++i)
                Insert_wchar16(ref dest, ref index, text[i]);
            for (int i = length; i < maxLen; i++)
                Insert_wchar16(ref dest, ref index, length > 0 ? text[0] : '\0');
        }

        /// <summary>
        /// Each character takes the two bytes that BitConverter produces for a char.
        /// </summary>
        private void Insert_wchar16(ref byte[] dest, ref UInt16 index, Char data)
        {
            byte[] d = BitConverter.GetBytes(data);
            for (int i = 0; i < d.Length; i++)
                dest[index++] = d[i];
        }
        /// <summary>
        /// Every Insert_ helper writes at index and advances it by the value's size, so a caller
        /// that passes a saved position patches an earlier field instead of appending.
        /// </summary>
        private void Insert_uint8(ref byte[] dest, ref UInt16 index, byte data)
        {
            dest[index++] = data;
        }

        private void Insert_uint16(ref byte[] dest, ref UInt16 index, UInt16 data)
        {
            byte[] d = BitConverter.GetBytes(data);
            for (int i = 0; i < d.Length; i++)
                dest[index++] = d[i];
        }

        private void Insert_uint32(ref byte[] dest, ref UInt16 index, UInt32 data)
        {
            byte[] d = BitConverter.GetBytes(data);
            for (int i = 0; i < d.Length; i++)
                dest[index++] = d[i];
        }

        private void Insert_uint64(ref byte[] dest, ref UInt16 index, UInt64 data)
        {
            byte[] d = BitConverter.GetBytes(data);
            for (int i = 0; i < d.Length; i++)
                dest[index++] = d[i];
        }

        private void Insert_f32(ref byte[] dest, ref UInt16 index, float data)
        {
            byte[] d = BitConverter.GetBytes(data);
            for (int i = 0; i < d.Length; i++)
                dest[index++] = d[i];
        }

        private void Insert_d64(ref byte[] dest, ref UInt16 index, double data)
        {
            byte[] d = BitConverter.GetBytes(data);
            for (int i = 0; i < d.Length; i++)
                dest[index++] = d[i];
        }
    }
}
