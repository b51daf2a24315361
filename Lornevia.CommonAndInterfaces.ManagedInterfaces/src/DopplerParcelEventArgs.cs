/*
 * Mutable event argument for one package of Doppler samples within a ping. StartIndex,
 * NumberOfSamplesInPackage and TotalNumberOfSamplesForData describe where the package sits among
 * all samples. The constructor sets nothing, so the raiser assigns each property.
 */
using System;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public class DopplerParcelEventArgs : EventArgs
    {
        public DopplerParcelEventArgs()
        {
        }

        public string PackageName { get; set; }

        public int PingNumber { get; set; }

        public int StartIndex { get; set; }

        public int TotalNumberOfSamplesForData { get; set; }

        public int NumberOfSamplesInPackage { get; set; }

        public int NumberOfScanLinesInPackage { get; set; }

        public double TotalRange { get; set; }

        public double SoundVelocity { get; set; }

        public double CenterFrequency { get; set; }

        /// <summary>
        /// The jagged array is handed over by reference, so a handler that edits it edits the same
        /// arrays the raiser holds.
        /// </summary>
        public Int16[][] Samples { get; set; }
    }
}
