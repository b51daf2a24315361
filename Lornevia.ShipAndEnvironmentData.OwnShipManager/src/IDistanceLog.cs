namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
    using CommonAndInterfaces.ManagedInterfaces;

    /// <summary>
    /// Determines the source from where a distance log is received.
    /// </summary>
    public enum DistanceLogSource
    {
        /// <summary>
        /// There is no log source.
        /// </summary>
        None,

        /// <summary>
        /// Distance log is taken from the speed values.
        /// </summary>
        Speed,

        /// <summary>
        /// Distance is taken from sensor input.
        /// </summary>
        SensorInput,

        /// <summary>
        /// Distance is taken from hardware.
        /// </summary>
        Hardware
    }

    /// <summary>
    /// Implementing a distance log.
    /// </summary>
    public interface IDistanceLog
    {
        /// <summary>
        /// Gets or sets the distance traveled by a ship.
        /// </summary>
        double Distance { get; set; }

        /// <summary>
        /// Gets the distance traveled by a ship on a specific time.
        /// </summary>
        /// <paramref name="time">
        /// The time of interest.
        /// </paramref>
        /// <returns>
        /// The traveled distance on the specified time.
        /// </returns>
        double GetDistanceByTime(ulong time);

        /// <summary>
        /// Stores distance on a specific time.
        /// </summary>
        /// <paramref name="distance">
        /// The telegram value containing a speed, a log or an initial log.
        /// </paramref>
        void SetDistanceByTime(ITelegramValue distance);
        
        /// <summary>
        /// IDistanceLog's callback method which can be called when distance has been changed.
        /// </summary>
        event ValueChangedHandler<double> DistanceChanged;

        /// <summary>
        /// Gets the source of distance.
        /// </summary>
        DistanceLogSource DistanceLogSource { get; }

        /// <summary>
        /// IDistanceLog's callback method which can be called when distanceSource has been changed.
        /// </summary>
        event ValueChangedHandler<DistanceLogSource> DistanceLogSouceChanged;

        /// <summary>
        /// Loads the distance log from the initial distance logs config telegram.
        /// </summary>
        /// <param name="stg">Configuration settings.</param>
        void LoadReplayConfiguration(IHierarchicalParameterStg stg);
    }
}
