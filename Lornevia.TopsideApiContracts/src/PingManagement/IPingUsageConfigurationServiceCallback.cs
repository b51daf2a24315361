using System.ServiceModel;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

namespace Lornevia.TopsideApiContracts.PingManagement
{
    /// <summary>
    ///     Callbackfunctions from the service to the users of the service.
    /// </summary>
    public interface IPingUsageConfigurationServiceCallback
    {
        /// <summary>
        ///     Ping usageconfigurations has been updated.
        /// </summary>
        [OperationContract( IsOneWay = true )]
        void NotifyPingProfilingUsageUpdated( PingProfilingUsageConfiguration[] pingProfilingUsageConfigurations);

        /// <summary>
        ///     Available dataset for tracking has been updated.
        /// </summary>
        [OperationContract( IsOneWay = true )]
        void NotifyPingTrackingUsageUpdated( string[] pingTrackingUsageConfigurations );

        /// <summary>
        ///     Available dataset for object alarm has been updated.
        /// </summary>
        [OperationContract( IsOneWay = true )]
        void NotifyPingObjectAlarmUsageUpdated( string[] pingObjectAlarmUsageConfigurations );

    }
}
