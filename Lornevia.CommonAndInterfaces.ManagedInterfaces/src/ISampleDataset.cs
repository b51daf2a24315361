/*
 * COM interface that reads one package of beam sample data. Header fields cover package name and
 * time, ping number, start index, counter, beam counts and data format. Settings cover filter and
 * centre frequency. Amplitude, angle and complex values are fetched per beam, by index or by beam
 * name, into out arrays. ISampleDatasetControl declares the matching writes for these fields.
 */
using System;
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    [ComVisible(true),
    Guid("D65A0068-475A-49E0-8634-4FA474E7AA76"),    
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISampleDataset
    {
        int Id { get; }
        string PackageName { get; }
        UInt64 PackageTime { get; }
        int PingNumber { get; }
        int StartIndex { get; }
        int Counter { get; }
        int NoOfBeams { get; }
        int DataFormat { get; }

        int NoOfAmplitudeValues { get; }
        int NoOfAngleValues { get; }
        int RcgFilterSetting { get; set; }
        double CenterFrequency { get; set; }
        int TotalNoOfSamplesInBeam { get; }
        double TotalRange { get; }

        void GetAmplitudeValuesByBeam(int beam, out Int16[] amplitudeValues);
        void GetAngleValuesByBeam(int beam, out Int16[] angleValues);
        /// <summary>
        /// Complex values come back as float arrays, while amplitude and angle values are Int16
        /// arrays.
        /// </summary>
        void GetComplexValuesByBeam(int beam, out float[] amplitudeValues);
        void GetAmplitudeValuesByBeamName(string theBeamName, out Int16[] amplitudeValues);
        void GetAngleValuesByBeamName(string theBeamName, out Int16[] angleValues);
        void GetComplexValuesByBeamName(string theBeamName, out float[] amplitudeValues);

        int BeamCount { get; }
        int[] Int32Array { get; }
        byte[] ByteArray { get; }
        Int16[] Int16Array { get; }

    }
}
