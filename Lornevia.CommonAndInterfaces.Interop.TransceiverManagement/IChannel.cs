namespace Lornevia.CommonAndInterfaces.Interop.TransceiverManagement
{
    /// <summary>
    /// One transceiver channel.
    /// </summary>
    public interface IChannel
    {
        /// <summary>
        /// The channel's long id, which names it in every channel lookup.
        /// </summary>
        string ChannelIdLong { get; }

        /// <summary>
        /// The channel id the installation stores.
        /// </summary>
        string ChannelId { get; }

        /// <summary>
        /// The short id: the transducer name, with " - " and the transmit power after it.
        /// </summary>
        string ChannelIdShort { get; }
    }
}
