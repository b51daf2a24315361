/*
 * Each Put method drops the leading header of a published buffer and keeps the rest in its own
 * field, so it replaces that field's previous value. Most skip only the 8-byte time. The two
 * complex methods skip 20 bytes. Side-scan bytes become 16-bit samples whose count goes to
 * NrOfSamples. The real-part method turns each float pair into one rounded, clamped 16-bit value.
 * The parameter and position fields are plain public fields that callers set directly.
 */
using System;

namespace Lornevia.DataOutputManagement.SounderOutputMgr.DataCollectors
{
    /// <summary>
    /// What one channel delivered for one ping: the channel's parameters at the ping, the bottom
    /// detection, the transducer position and the sample and echogram data. Each data buffer from
    /// the publishers starts with the 8-byte ping time; the Put methods keep what follows it.
    /// </summary>
    public class ChannelInfo
    {
        /// <summary>
        /// Only the id is set here; every other field keeps its default of zero or null until a
        /// caller or a Put method fills it.
        /// </summary>
        public ChannelInfo(string channelId)
        {
            ChannelId = channelId;
        }

        public string ChannelId;
        public int ChannelNumber;
        public ulong PingTime;

        public double SampleInterval;
        public double SampleIntervalProcess;
        public double PulseLength;
        public double Frequency;
        public double FrequencyStart;
        public double FrequencyEnd;
        public int PulseForm;
        public bool IsUsingProcessingChain;
        public string EchogramType;
        public int SideScanSide;
        public double BandWith;
        public double TransmitPower;
        public int BeamType;
        public double Gain;
        public double EquivalentBeamAngle;
        public double BeamWidthAlongship;
        public double BeamWidthAthwartship;
        public double AngleSensitivityAlongship;
        public double AngleSensitivityAthwartship;
        public double OffsetAlongship;
        public double OffsetAthwartship;
        public double Absortion;

        public double TransducerAlong;
        public double TransducerAthwart;
        public double TransducerDown;
        public double TransducerDepth;
        public double VariableDraft;
        public double TransducerPitch;
        public double TransducerRoll;
        public double TransducerAzimuth;
        public double TransducerLatitude;
        public double TransducerLongitude;

        public double BottomDepth;
        public double BottomReflectivity;
        public double PingBiomass;

        /// <summary> Number of side-scan samples in SsSampleData. </summary>
        public uint NrOfSamples;

        public byte[] SvSampleData;
        /// <summary> Side-scan (Ss) samples, one 16-bit value each. </summary>
        public short[] SsSampleData;
        public byte[] ProcessChainSampleData;
        public byte[] PowerSampleData;
        /// <summary> Complex samples as published, after the 8-byte time and the 12-byte complex header. </summary>
        public byte[] ComplexSampleData;
        /// <summary> The real part of each complex sample (float pair re, im) as a 16-bit value. </summary>
        public byte[] RealPartSampleData;
        public byte[] AngleSampleData;
        public byte[] TSSampleData;
        public byte[] SurfaceEchogramData;
        public byte[] BottomEchogramData;
        public byte[] EchoTraceData;

        private const int TimeSize = 8;
        /// <summary>
        /// The 8-byte time plus the 12-byte complex header.
        /// </summary>
        private const int ComplexHeaderSize = 20;

        /// <summary>
        /// Copies from offset to the end of the buffer, so a buffer of exactly offset bytes gives
        /// an empty array.
        /// </summary>
        private static byte[] Payload(byte[] pBuf, int offset)
        {
            int length = Math.Max(0, pBuf.Length - offset);
            byte[] data = new byte[length];
            Array.Copy(pBuf, offset, data, 0, length);
            return data;
        }

        public void PutSvSampleData(byte[] pBuf)
        {
            SvSampleData = Payload(pBuf, TimeSize);
        }

        public void PutSsSampleData(byte[] pBuf)
        {
            byte[] data = Payload(pBuf, TimeSize);
            // An odd trailing byte is dropped. For example, 8 + 9 bytes leave 9 data bytes, which
            // gives 4 samples.
            NrOfSamples = (uint)data.Length / 2;
            SsSampleData = new short[NrOfSamples];
            // BlockCopy keeps the machine's byte order, so each short is read as the publisher
            // laid out its two bytes.
            Buffer.BlockCopy(data, 0, SsSampleData, 0, (int)NrOfSamples * 2);
        }

        public void PutProcessChainSampleData(byte[] pBuf)
        {
            ProcessChainSampleData = Payload(pBuf, TimeSize);
        }

        public void PutPowerSampleData(byte[] pBuf)
        {
            PowerSampleData = Payload(pBuf, TimeSize);
        }

        public void PutComplexSampleData(byte[] pBuf)
        {
            ComplexSampleData = Payload(pBuf, ComplexHeaderSize);
        }

        public void PutRealPartSampleData(byte[] pBuf)
        {
            byte[] complex = Payload(pBuf, ComplexHeaderSize);
            // Each complex sample is 8 bytes (float re, float im), and a trailing partial sample
            // is ignored. For example, 20 + 40 bytes give 5 samples and 10 output bytes.
            int count = complex.Length / 8;
            RealPartSampleData = new byte[count * 2];
            for (int i = 0; i < count; i++)
            {
                float re = BitConverter.ToSingle(complex, i * 8);
                // The value is rounded first and then clamped to the short range. Math.Round
                // rounds halves to even, so 2.5 gives 2 and -3.5 gives -4, and 40000.7 gives
                // 32767.
                short value = (short)Math.Max(short.MinValue, Math.Min(short.MaxValue, Math.Round(re)));
                // GetBytes uses the machine's byte order, and the two bytes are stored in that
                // order at positions 2i and 2i+1.
                byte[] bytes = BitConverter.GetBytes(value);
                RealPartSampleData[i * 2] = bytes[0];
                RealPartSampleData[i * 2 + 1] = bytes[1];
            }
        }

        public void PutAngleSampleData(byte[] pBuf)
        {
            AngleSampleData = Payload(pBuf, TimeSize);
        }

        public void PutTSSampleData(byte[] pBuf)
        {
            TSSampleData = Payload(pBuf, TimeSize);
        }

        public void PutSurfaceEchogramData(byte[] pBuf)
        {
            SurfaceEchogramData = Payload(pBuf, TimeSize);
        }

        public void PutBottomEchogramData(byte[] pBuf)
        {
            BottomEchogramData = Payload(pBuf, TimeSize);
        }

        public void PutEchoTraceData(byte[] pBuf)
        {
            EchoTraceData = Payload(pBuf, TimeSize);
        }
    }
}
