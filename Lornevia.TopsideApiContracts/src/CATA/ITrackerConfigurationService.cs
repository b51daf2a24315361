using System;
using System.ServiceModel;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

namespace Lornevia.TopsideApiContracts.CATA
{
    /// <summary>
    /// The tracker and object alarm settings of the tracker configuration.
    /// </summary>
    [ServiceContract(Namespace = "http://Lornevia.TopsideApiContracts.CATA", CallbackContract = typeof(ITrackerConfigurationServiceCallback), SessionMode = SessionMode.Required)]
    public interface ITrackerConfigurationService
    {
        /// <summary>
        /// The tracker settings.
        /// </summary>
        TrackerSettings TrackerSettings { [OperationContract] get; [OperationContract] set; }

        /// <summary>
        /// Subscribes to tracker settings changes.
        /// </summary>
        [OperationContract]
        bool SubscribeTrackerSettingsChanges();

        /// <summary>
        /// Ends the subscription to tracker settings changes.
        /// </summary>
        [OperationContract]
        bool UnsubscribeTrackerSettingsChanges();

        /// <summary>
        /// The object alarm settings.
        /// </summary>
        ObjectAlarmSettings ObjectAlarmSettings { [OperationContract] get; [OperationContract] set; }

        /// <summary>
        /// Subscribes to object alarm settings changes.
        /// </summary>
        [OperationContract]
        bool SubscribeObjectAlarmSettingsChanges();

        /// <summary>
        /// Ends the subscription to object alarm settings changes.
        /// </summary>
        [OperationContract]
        bool UnsubscribeObjectAlarmSettingsChanges();
    }
}
