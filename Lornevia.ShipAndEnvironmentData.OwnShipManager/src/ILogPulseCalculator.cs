namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
    using System;

    /// <summary>
    /// Turns speed and distance samples into discrete log pulses between samples.
    /// </summary>
    internal interface ILogPulseCalculator
    {
        /// <summary>
        /// Gets or sets the current distance.
        /// </summary>
        double Distance { get; set; }

        /// <summary>
        /// Gets or sets the current speed.
        /// </summary>
        double Speed { get; set; }

        /// <summary>
        /// Gets or sets the current time in ticks.
        /// </summary>
        ulong Time { get; set; }

        /// <summary>
        /// Gets or sets a function setting pulse log.
        /// The first argument is generated pulse log time(but not strictly equal to it), in ticks.
        /// The second argument is generated pulse log distance, in nautical miles.
        /// The third argument is genereted pulse log total distance, in nautical miles.
        /// </summary>
        /// <remarks>During unit test this should be set to a function returning the three passed arguments.</remarks>
        Func<ulong, double, double, double> PulseLogSetter { get; set; }

        /// <summary>
        /// Checks if a distance is from a faulty coordinate, i.e. distance heuristics
        /// </summary>
        /// <param name="newDistance">An incoming distance.</param>
        /// <returns>True if newDistance is valid, false otherwise.</returns>
        bool IsNewDistanceValid(double newDistance);

        /// <summary>
        /// Initiates calculator with new sample values.
        /// </summary>
        /// <param name="currentTime">
        /// The current time in ticks.
        /// </param>
        /// <param name="currentDistance">
        /// The current distance in nautical mile.
        /// </param>
        /// <param name="currentSpeed">
        /// The current ship speed in meter/second.
        /// </param>
        void Reset(ulong currentTime, double currentDistance, double currentSpeed);

        /// <summary>
        /// Generates log pulses for a time span.
        /// The number of generated log pulse samples tilts to 2 to ensure at least 2 pulse generation events, otherwise no pulse generation event is possible to raise.
        /// </summary>
        /// <param name="currentTime">
        /// The current time in ticks.
        /// </param>
        /// <param name="timeSpanSinseLastSample">
        /// The seconds elapsed since last sample.
        /// </param>
        /// <param name="initialDistance">
        /// The total distance in nautical mile travelled when last sample was issued.
        /// </param>
        void GenerateLogPulses(ulong currentTime, double timeSpanSinseLastSample, double initialDistance);
    }
}
