namespace Lornevia.CommonAndInterfaces.Interop.TransceiverManagement
{
    /// <summary>
    /// A transceiver as the transceiver manager lists it, installed or found by browsing, with
    /// the transducer data read from the chip of the connected transducer.
    /// </summary>
    public interface ITransceiverAvailable
    {
        string TransceiverType { get; }
        string EthernetAddress { get; }
        string IPAddress { get; }
        string Version { get; }
        string SoftwareVersion { get; }
        int SerialNumber { get; }
        string MarketSegment { get; }
        string Status { get; }
        bool Licenced { get; }
        bool Available { get; }
        bool SupportMux { get; }
        bool MuxActivated { get; }
        string TransducerArticleNumber { get; }
        string TransducerSerialNumber { get; }

        /// <summary>
        /// The channels (IChannel items, each also an IParameterProviderDN for its settings).
        /// </summary>
        void EnumChannels(out object ppIUnkEnum);
    }
}
