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
    }
}
