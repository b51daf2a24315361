/*
 * COM interface for one receive fan. It gives the fan name, X and Y receive weights as untyped
 * objects, receive bandwidth, the transmit ping configuration and the FanConfig parameters.
 */
using System;
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    [ComVisible(true), 
    Guid("0AFD4EB8-0F3A-4BF8-9EBA-D840224F0686"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRxFanConfiguration
    {
        string FanName { get; }

        void GetFanWeights(out object theFanBeamRxWeightX, out object theFanBeamRxWeightY);

        double ActualBeamBandWidthRx { get; }

        ITxPingConfiguration TxConfig { get; }

        FanConfig FanParams { get; }

    }
}
