namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

    /// <summary>
    /// Interface for the service provided by ping administration.
    /// </summary>
    public interface IPingAdministrationServiceClient
    {
        /// <summary>
        /// Notification that the Ping TX configuration has been updated.
        /// </summary>
        /// <param name="pingTxConfigurations">The updated configuration.</param>
        /// <param name="hint"> Hint </param>
        void NotifyPingTxConfigurationUpdated(PingTxConfigurations pingTxConfigurations, string hint);

        /// <summary>
        /// Notification that the available FANs have been updated.
        /// </summary>
        /// <param name="availableFans">Names of the available FANs.</param>
        void NotifyAvailableFansUpdated(string[] availableFans);

        /// <summary>
        /// Notification that the Tx delays have been updated.
        /// </summary>
        /// <param name="pingTxDelays">The updated transmission delays.</param>
        void NotifyTxDelaysUpdated(PingTxDelay[] pingTxDelays);
    }
}
