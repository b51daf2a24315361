namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
    using CommonAndInterfaces.GeoTransform;
    using CommonAndInterfaces.ManagedInterfaces;
    using CommonAndInterfaces.TopsideApiDataTypes.Common;

    using TopsideApiInterfaces.OwnShip;

    /// <summary>
    /// Provides vessel ship dimension and own ship position data.
    /// </summary>
    public interface IOwnVessel
    {
        /// <summary>
        /// Gets own ship length in meters.
        /// </summary>
        double ShipLength { get; }

        /// <summary>
        /// Gets own ship width in meters.
        /// </summary>
        double ShipWidth { get; }

        /// <summary>
        /// Gets own ship origin offset from center.
        /// </summary>
        Vector1 OriginOffsetFromCenter { get; }

        /// <summary>
        /// Sets the shipdimension and origin offset from center.
        /// </summary>
        /// <param name="shipDimension">
        /// The ship dimension.
        /// </param>
        /// <param name="originOffsetFromCenter">
        /// The origin offset from center.
        /// </param>
        void SetShipParameters(Size1 shipDimension, Vector1 originOffsetFromCenter);

        /// <summary>
        /// Gets a list of own ship's track line history.
        /// </summary>
        IHistoryList<HistoryPoint> TrackLineHistory { get; }

        /// <summary>
        /// Clears the own ship's track line history.
        /// </summary>
        void ClearTrackLineHistory();
    }
}
