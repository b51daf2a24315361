namespace Lornevia.ShipAndEnvironmentData.OwnShipManager.Telegrams
{
    /// <summary>
    /// Stores timestamped values so a value can be read for a past time.
    /// </summary>
    public interface IParameterValueHistory<TU>
    {
        /// <summary>
        /// Adds a value with a timestamp to the telegram history.
        /// </summary>
        /// <paramref name="value">
        /// The value to be set.
        /// </paramref>
        /// <paramref name="time">
        /// The ticks when data was received.
        /// </paramref>
        void AddValue(TU value, ulong time);

        /// <summary>
        /// Gets the telegram value on a specific time.
        /// </summary>
        /// <paramref name="time">
        /// The timestamp of interest.
        /// </paramref>
        /// <returns>
        /// The telegram value on the specified time.
        /// </returns>
        TU ValueByTime(ulong time);

        /// <summary>
        /// Sets the IsReplay flag
        /// </summary>
        bool IsReplay { set; }
    }
}
