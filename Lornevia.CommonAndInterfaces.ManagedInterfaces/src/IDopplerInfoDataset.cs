/*
 * Two COM-visible views of Doppler data. The control side starts a package with name, beam number,
 * time, ping number and start index. It then appends Int16 amplitude lines and sets sample count,
 * range, sound velocity, center frequency and decimation factor. The read side returns these
 * values along with id, FFT length and line count, plus the values of one line by index.
 */
using Lornevia.TopsideApiInterfaces.OwnShip;
using System;
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("1B603EAF-1412-4FC8-82CF-B22E883490E5")]
    public interface IDopplerInfoDatasetControlU
    {
        void NewPackage(string theName, int beamNumber, ulong time, int pingNumber,
                        int startIndex);
        void AddDopplerLogData(int line, Int16[] amplitudeValues);
        string PackageName { get; set; }
        int TotalNoOfSamplesInBeam { set; }
        double TotalRange { set; }
        double SoundVelocity { set; }
        double CenterFrequency { set; }
        int DecimationFactor { set; }
    }

    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("D5116E49-009A-4A54-9CB1-D120EC1D788B")]
    public interface IDopplerInfoDatasetU
    {
        Int32 Id { get; }
        string PackageName { get; }
        UInt64 PingTime { get; }
        int PingNumber { get; }
        int StartIndex { get; }
        int BeamNumber { get; }
        int LengthFFT { get; }
        int TotalNoOfSamplesInBeam { get; }
        double TotalRange { get; }
        double SoundVelocity { get; }
        double CenterFrequency { get; }
        int NumberOfLines { get; }
        int DecimationFactor { get; }

        Int16[] GetDopplerLogValues(int line);
    }
}
