namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

    /// <summary>
    /// Interface for ping configuration.
    /// </summary>
    public interface IPingUsage
    {
        /// <summary> Gets or sets dataset names used as data source for tracking </summary>
        string[] DataSet4Tracking { get; set; }
        /// <summary> Gets or sets dataset names used as data source for object alarm </summary>
        string[] DataSet4ObjectAlarm { get; set; }

        /// <summary>
        /// Retrieves an array of the current stored configuration.
        /// </summary>
        /// <returns>An array of all immediate stored configurations.</returns>
        PingProfilingUsageConfiguration[] GetProfilingUsageConfigurations();

        /// <summary>
        /// Updates/stores ping profiling usage configuration.
        /// </summary>
        /// <param name="pingProfilingUsageConfigurations">Ping profiling configurations.</param>
        /// <returns>True if stored.</returns>
        bool UpdatePingProfilingUsageConfiguration(PingProfilingUsageConfiguration[] pingProfilingUsageConfigurations);

        /// <summary> Subscribe for transmission & recording configuration changes </summary>
        /// <param name="theSubscriber"> subscriber </param>
        /// <returns> True if subscription was successful </returns>
        bool SubscribePingUsageConfiguration(IPingUsageConfigurationServiceClient theSubscriber);

        /// <summary> Subscribe </summary>
        /// <param name="theSubscriber"> subscriber </param>
        /// <returns> True if unsubscription was successful </returns>
        bool UnsubscribePingUsageConfiguration(IPingUsageConfigurationServiceClient theSubscriber);
    }
}
