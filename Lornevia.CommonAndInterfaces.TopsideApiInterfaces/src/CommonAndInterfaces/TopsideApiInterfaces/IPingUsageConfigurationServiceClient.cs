namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

    /// <summary>
    /// Interface for the service provided by ping configuration.
    /// </summary>
    public interface IPingUsageConfigurationServiceClient
    {
        /// <summary>
        /// Notification that the Ping usage (for profiling) configuration has been updated.
        /// </summary>
        /// <param name="pingProfilingUsageConfigurations">The updated configuration.</param>
        void NotifyPingProfilingUsageUpdated(PingProfilingUsageConfiguration[] pingProfilingUsageConfigurations);

        /// <summary>
        /// Notification that the Ping usage (for tracking) configuration has been updated.
        /// </summary>
        /// <param name="pingTrackingUsageConfigurations">The updated configuration.</param>
        void NotifyPingTrackingUsageUpdated(string[] pingTrackingUsageConfigurations);

        /// <summary>
        /// Notification that the Ping usage (for object alarm) configuration has been updated.
        /// </summary>
        /// <param name="pingObjectAlarmUsageConfigurations">The updated configuration.</param>
        void NotifyPingObjectAlarmUsageUpdated(string[] pingObjectAlarmUsageConfigurations);
    }
}
