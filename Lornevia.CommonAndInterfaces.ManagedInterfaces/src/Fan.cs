/*
 * Describes one fan's receive setup as COM-visible, serializable structs with sequential,
 * one-byte-packed layout. FanConfig carries identity, timing, separate X and Y receive weights for
 * main and split beams, a noise filter and the receive beams. It also nests a FanProcessing block
 * that holds TVG coefficients and gain controls.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    using System;
    using System.Runtime.InteropServices;
    using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

    [Guid("5BFC901D-FA21-4C55-92E9-B1B80AA5065C")]
    [ComVisible(true)]
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct FanConfig
    {
        public int Id;
        [MarshalAs(UnmanagedType.BStr)]
        public string FanName;
        public double SampleInterval;
        public int TxPingId;
        public int RxDelay;
        public float[] MainBeamRxWeightX;
        public float[] MainBeamRxWeightY;
        public float[] SplitBeamRxWeightX;
        public float[] SplitBeamRxWeightY;
        public int NoiseFilter;
        public FanProcessing Processing;
        /// <summary>
        /// This count is stored separately from the RxBeams array, and nothing in the struct ties
        /// the two together.
        /// </summary>
        public int NoOfRxBeams;
        public RxBeamConfig[] RxBeams;
    }

    [Guid("421D0119-A624-4473-AA66-5DF012468EE5")]
    [ComVisible(true)]
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct FanProcessing
    {
        /// <summary>
        /// The three TVG coefficients are separate fields, and how they combine is decided by
        /// whatever code reads this struct.
        /// </summary>
        public double TvgA;
        public double TvgB;
        public double TvgC;
        public int RCG;
        public int AGC;
        public int AmpGain;
    }
}
