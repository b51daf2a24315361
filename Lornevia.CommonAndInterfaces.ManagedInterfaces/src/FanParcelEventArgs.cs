/*
 * Mutable event argument for one package of beam samples from a named fan. It carries time, ping
 * number, start index, sample counts, beam count, center frequency, decimation and the sample
 * arrays. All of these are assigned through public setters after construction.
 */
using System;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public class FanParcelEventArgs : EventArgs
    {
        public FanParcelEventArgs()
        {
        }

        public string FanName { get; set; }
        /// <summary>
        /// Unsigned 64-bit time. Its unit is not fixed anywhere in this class.
        /// </summary>
        public ulong Time { get; set; }

        public int PingNumber { get; set; }

        public int StartIndex { get; set; }

        public int TotalNumberOfSamplesForBeams { get; set; }

        public int NumberOfSamplesInBeamForPackage { get; set; }

        public int BeamsInFan { get; set; }

        public double CenterFrequency { get; set; }

        public DecimationType Decimation { get; set; }

        public Int16[][] Samples { get; set; }
    }
}
