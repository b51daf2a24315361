namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
    using System;

    /// <summary>
    /// Calls a callback at a fixed period, passing the current time taken from TimeManager.
    /// </summary>
    public interface IPeriodicTaskRunner
    {
        /// <summary>
        /// The period in which the callback should occur.
        /// </summary>
        int Period { get; set; }

        /// <summary>
        /// Timemanager object.
        /// </summary>
        ITimeManager TimeManager { get; set; }

        /// <summary>
        /// Starts the runner.
        /// </summary>
        /// <param name="callback">The method to be called periodically, according to the period.</param>
        /// <returns>Result from starting the runner.</returns>
        bool Start(Action<ulong> callback);


        /// <summary>
        /// Stops the runner.
        /// </summary>
        /// <returns>Result from stopping the runner.</returns>
        bool Stop();
    }
}
