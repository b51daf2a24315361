using System;
using System.ServiceModel;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

namespace Lornevia.TopsideApiContracts.CATA
{
    /// <summary>
    /// Callback of the tracker configuration service.
    /// </summary>
    public interface ITrackerConfigurationServiceCallback
    {
        /// <summary>
        /// The tracker settings were updated.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void NotifyTrackerSettingsUpdated(TrackerSettings trackerSettings);

        /// <summary>
        /// The object alarm settings were updated.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void NotifyObjectAlarmSettingsUpdated(ObjectAlarmSettings objectAlarmSettings);
    }
}
