namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

    /// <summary>
    /// Subscriber for sonar data.
    /// </summary>
    public interface ISonarDataSubscriber
    {
        /// <summary>
        /// Indicate that ping has started.
        /// </summary>
        /// <param name="cookie">Subscriber identifier to be used in close of subscription.</param>
        /// <param name="pingInfo">Ping information.</param>
        /// <param name="configuration">configuration of the environment.</param>
        void NotifyPingStarted(int cookie, PingInfoData pingInfo, ConfigurationData configuration);

        /// <summary>
        /// Notify the subscriber that new sonar data is available.
        /// </summary>
        /// <param name="cookie">Subscriber identifier to be used in close of subscription.</param>
        /// <param name="sonarData">The sonar data package.</param>
        void NotifyNewSonarData(int cookie, SonarDataPackage sonarData);

        /// <summary>
        /// Indicate that ping has finished.
        /// </summary>
        /// <param name="cookie">Subscriber identifier to be used in close of subscription.</param>
        void NotifyPingFinnished(int cookie);
    }
}
