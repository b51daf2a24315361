namespace Lornevia.CommonAndInterfaces.Interop.TransceiverManagement
{
    /// <summary>
    /// The core's transceiver manager.
    /// </summary>
    public interface ITransceiverManager
    {
        /// <summary>
        /// Gives an IEnumUnknown over the channels (IChannel objects).
        /// </summary>
        void EnumChannels(out object ppIUnkEnum);
    }
}
