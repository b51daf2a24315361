/*
 * COM-visible write interface for configuration data keyed by transceiver index. A transceiver is
 * added, then its fan, ping and beam settings and its Rx and Tx performance info are updated. The
 * derived interface adds a fan update that also takes two optional TVG coefficients.
 */
using Lornevia.TopsideApiInterfaces.OwnShip;
using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("99349AEA-6BC5-49CE-9962-CC72C0197021")]
    public interface IConfigurationDatasetControl
    {
        void AddTransceiver(TransceiverConfig transceiver);

        void UpdateAudioBeamIndex(int theTransceiver, int theAudioBeamIndex);
        void UpdateTransmissionMode(int theTransceiver, int theTransmissionMode);
        /// <summary>
        /// valueChanged is an out parameter, so every implementation must assign it before
        /// returning.
        /// </summary>
        void UpdateFanParameters(int theTransceiver, int theFan, int theAmpGain, int theAgc, int theRcg, double theTvgA, out int valueChanged);
        void UpdatePingRange(int theTransceiver, int thePing, double theRange, out int valueChanged);

        bool HasSystemTxPingControlledRxBeams { get; set; }

        void UpdateRxPerformanceInfo(int theTransceiverIndex, int theFanIndex, int theRxBeamIndex, RxBeamPerformanceInfo performanceInfo);
        void UpdateTxPerformanceInfo(int thePingId, TxPingPerformanceInfo performanceInfo);
    }

    public interface IConfigurationDatasetControlDn : IConfigurationDatasetControl
    {
        /// <summary>
        /// Overloads the inherited UpdateFanParameters, so both signatures stay callable; theTvgB
        /// and theTvgC are nullable and can be left out one at a time.
        /// </summary>
        void UpdateFanParameters(int theTransceiver, int theFan, int theAmpGain, int theAgc, int theRcg, double theTvgA, double? theTvgB, double? theTvgC, out int valueChanged);
    }
}
