/*
 * COM interface for a sonar filter. Initiate takes transceiver settings and UpdateSamples takes a
 * power and angle dataset, both as bare IUnknown. PingStarted takes the fan configuration and the
 * transmit configuration by reference. GetNoiseData takes a caller-supplied array, and an int flag
 * switches beam average calculation.
 */
using System;
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    [ComVisible(true),
    Guid("191ABB38-10BE-4266-AD7C-DE0DFD6E04FC"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]    
    public interface ISonarFilterInternal3
    {
        void Initiate([MarshalAs(UnmanagedType.IUnknown)] Object pITransceiverSettings);
        void UpdateSamples([MarshalAs(UnmanagedType.IUnknown)] Object powerAngleDataset);
        void PingStarted(FanConfig fanConfig, ref TxPingConfig ptx);
        void GetNoiseData(double dblPulseDuration, double CenterFrequency, double[] pNoiseData);
        void ActivateBeamAvgCalculation (int bActivate);   //some sender attempts to use this to open calculation of avgnoise/beam
    }
}
