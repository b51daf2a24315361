/*
 * COM interface describing one receive beam. It gives the beam, ping and fan names, receive
 * steering, width and beam type, and transmit pulse frequency, duration, slope, sweep, form and
 * delay. It also gives transmit orientation and focus, transmit amplitude, receive bandwidth,
 * decimation, the fan configuration, indexes and a unique ping id.
 */
using System;
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    [ComVisible(true), 
    Guid("EDE74212-8FEE-4883-916A-3C49F076052E"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRxBeamConfiguration
    {
        string BeamName { get; }

        string PingName { get; }

        string FanName { get; }

        void GetRxBeamDefinition(out double theSteeringX,
                                 out double theSteeringY,
                                 out double theWidthX,
                                 out double theWidthY, out int theBeamType);

        void GetTxPulseDefinition(out double theFrequency, 
                                  out double theDuration,
                                  out double theSlope, 
                                  out double theSweep,
                                  out int theForm, 
                                  out double theDelay);

        void GetTxPulseOrientation(out double theSteeringX,
                                   out double theSteeringY,
                                   out double theWidthX,
                                   out double theWidthY,
                                   out int theFocusX,
                                   out int theFocusY);

        double TxAmplitude { get; }

        double ActualBeamBandWidthRx { get; }

        int Decimation { get; }

        /// <summary>
        /// Links the beam to its fan configuration, which reaches the transmit ping configuration
        /// through TxConfig.
        /// </summary>
        IRxFanConfiguration FanConfig { get; }

        /// <summary>
        /// Returns three indexes in one call: transceiver, then fan, then beam.
        /// </summary>
        void GetRxBeamIndexes(out int theTransceiverIndex, out int theFanIndex, out int theBeamIndex);

        void GetUniquePingId(out int thePingId);

    }
}
