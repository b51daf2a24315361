namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

    /// <summary>
    /// Interface for the administration of available pings.
    /// </summary>
    public interface IPingAdministration
    {
        /// <summary>
        /// Retrieve the (TX) Tranmission configuration.
        /// </summary>
        /// <returns>Transmissions configuration.</returns>
        PingTxConfigurations GetPingTxConfigurations();

        /// <summary>
        /// Retrieve the Tx delays.
        /// </summary>
        /// <returns>Array of transmission delays.</returns>
        PingTxDelay[] GetPingTxDelays();

        /// <summary> Gets available FAN names </summary>
        string[] FanNames { get; }

        /// <summary> Gets available dataset names used in recordings </summary>
        string[] DatasetNames { get; }

        /// <summary> Gets or sets ping currently selected </summary>
        string SelectedPingName { get; set; }

        /// <summary>
        /// Retrieve the available ping types.
        /// </summary>
        /// <returns>Array of ping type information.</returns>
        TransceiverPingInfo[] GetPingTypes();

        /// <summary>
        /// Add a new ping.
        /// </summary>
        /// <param name="array">name of FAN.</param>
        /// <param name="pingType">Type of ping information to copy.</param>
        /// <returns>Name of new ping.</returns>
        string AddPing(string array, string pingType);

        /// <summary>
        /// Delete a specific ping.
        /// </summary>
        /// <param name="pingName">String to identify ping.</param>
        /// <returns>True if ping could be deleted under the current server state.</returns>
        bool DeletePing(string pingName);

        /// <summary>
        /// Move a specific ping backward.
        /// </summary>
        /// <param name="pingSelected">String to identify ping.</param>
        /// <returns>True if ping could moved under the current server state.</returns>
        bool MovePingBack(string pingSelected);

        /// <summary>
        /// Move a specific ping forward.
        /// </summary>
        /// <param name="pingSelected">String to identify ping.</param>
        /// <returns>True if ping could moved under the current server state.</returns>
        bool MovePingForward(string pingSelected);

        /// <summary> Subscribe for ping adm. information changes </summary>
        /// <param name="theSubscriber"> subscriber </param>
        /// <returns> True if subscription was successful </returns>
        bool SubscribePingAdministration(IPingAdministrationServiceClient theSubscriber);

        /// <summary> Subscribe </summary>
        /// <param name="theSubscriber"> subscriber </param>
        /// <returns> True if unsubscription was successful </returns>
        bool UnsubscribePingAdministration(IPingAdministrationServiceClient theSubscriber);
    }
}
