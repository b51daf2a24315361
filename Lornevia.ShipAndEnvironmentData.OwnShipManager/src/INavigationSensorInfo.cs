namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
    using System.Collections.Generic;

    /// <summary>
    /// Interface for Own Ship provider setup
    /// </summary>
    public interface INavigationSensorInfo
    {
        /// <summary>
        /// Gets/sets the current position source(s)
        /// </summary>
        string CurrentPositionSource { get; set; }

        /// <summary>
        /// Gets/sets the current heading source(s)
        /// </summary>
        string CurrentHeadingSource { get; set; }

        /// <summary>
        /// Gets/sets the current speed source(s)
        /// </summary>
        string CurrentSpeedSource { get; set; }

        /// <summary>
        /// Gets/sets the current vessel depth source(s)
        /// </summary>
        string CurrentVesselDepthSource { get; set; }

        /// <summary>
        /// Gets/sets the current echo depth source(s)
        /// </summary>
        string CurrentEchoDepthSource { get; set; }

        /// <summary>
        /// Gets the currently available position sources.
        /// </summary>
        List<string> AvailablePositionSources { get; }

        /// <summary>
        /// Gets the currently available heading sources.
        /// </summary>
        List<string> AvailableHeadingSources { get; }

        /// <summary>
        /// Gets the currently available speed sources.
        /// </summary>
        List<string> AvailableSpeedSources { get; }

        /// <summary>
        /// Gets the currently available vessel depth sources.
        /// </summary>
        List<string> AvailableVesselDepthSources { get; }

        /// <summary>
        /// Gets the currently available echo depth sources.
        /// </summary>
        List<string> AvailableEchoDepthSources { get; }
    }
}
