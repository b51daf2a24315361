/*
 * Defines two COM interfaces for replay. Both attach and detach sample data sinks by transceiver
 * name and receiver data port. IReplayControl adds PreparePing and PlayNextPing per transceiver to
 * step playback ping by ping.
 */
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IReplaySampleDataHandler
    {
        /// <summary>
        /// The sink is marshalled as a bare IUnknown, so this signature does not fix which
        /// interface it carries.
        /// </summary>
        void AddSampleDataSink(string theTransceiverName,
            [MarshalAs(UnmanagedType.IUnknown)] object dataSink,
            int receiverDataPort);

        void RemoveSampleDataSink(string theTransceiverName);
    }

    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IReplayControl
    {
        void AddSampleDataSink(string theTransceiverName,
            [MarshalAs(UnmanagedType.IUnknown)] object dataSink,
            int receiverDataPort);

        void RemoveSampleDataSink(string theTransceiverName);

        void PreparePing(string theTransceiverName);

        void PlayNextPing(string theTransceiverName);
    }
}
