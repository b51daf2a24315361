namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
    using System;

    /// <summary>
    /// Extrapolates own ship position from the last known position, the speed components and
    /// course.
    /// </summary>
    public interface IDeadReckoning
    {
        /// <summary>
        /// Own Ship Latitude.
        /// </summary>
        DoubleParameterValue Latitude { get; set; }

        /// <summary>
        /// Own Ship Longitude.
        /// </summary>
        DoubleParameterValue Longitude { get; set; }

        /// <summary>
        /// Own Ship speed along the vessel.
        /// </summary>
        double SpeedAlong { get; set; }

        /// <summary>
        /// Own Ship speed athwart the vessel.
        /// </summary>
        double SpeedAthwart { get; set; }

        /// <summary>
        /// Own Ship speed vertical to the vessel.
        /// </summary>
        double SpeedVertical { get; set; }

        /// <summary>
        /// Own Ship True course.
        /// </summary>
        double Course { get; set; }

        /// <summary>
        /// Reference to the navigation object.
        /// </summary>
        INavigation Navigation { get; set; }

        /// <summary>
        /// Sets the debug level.
        /// </summary>
        int Debug { set; }

        /// <summary>
        /// Starts the calculator.
        /// </summary>
        /// <param name="callback">The method to be called when the position has been recalculated according to the period.</param>
        /// <returns>Result from starting the calculator.</returns>
        bool Start(Action<double, double, ulong> callback);

        /// <summary>
        /// Stops the calculator.
        /// </summary>
        /// <returns>Result from stop calculator.</returns>
        bool Stop();

        /// <summary>
        /// Calculates a position for the specified time.
        /// </summary>
        /// <param name="positionRequestTime">Time for calculation of the position.</param>
        /// <param name="lat">The calculated latitude.</param>
        /// <param name="lon">The calculated longitude.</param>
        /// <returns>True, if the values are valid.</returns>
        bool CalculatePosition(ulong positionRequestTime, out double lat, out double lon);
    }
}
