namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
    using CommonAndInterfaces.ManagedInterfaces;

    /// <summary>
    /// The transducers of the transceiver channels and their depth below the sea surface.
    /// </summary>
    internal interface ITransducerDepths
    {
        /// <summary>
        /// Depth of the channel's transducer at the given time, with water level, drop keel and
        /// motion applied.
        /// </summary>
        double GetTransducerDepthBelowSurface(string channelIdLong, ulong time, bool applyHeave);

        /// <summary>
        /// The configured transducer of a channel, or null.
        /// </summary>
        ITransducer2 GetTransducer(string channelIdLong);

        void SetTransducerDepthFromOldReplayFiles(string channelIdLong, double transducerDepthFromOldReplayFiles);
    }
}
