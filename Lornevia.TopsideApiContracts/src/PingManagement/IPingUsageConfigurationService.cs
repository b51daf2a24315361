using System.ServiceModel;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

namespace Lornevia.TopsideApiContracts.PingManagement
{
    /// <summary>
    ///     Defines the operations to control the Bridges Ping Usage.
    /// </summary>
    [ServiceContract( Namespace = "http://Lornevia.TopsideApiContracts.PingManagement", CallbackContract = typeof(IPingUsageConfigurationServiceCallback),
        SessionMode = SessionMode.Required )]
    public interface IPingUsageConfigurationService
    {
        /// <summary>
        ///     Used to update the ping usage configurations at the Topside. 
        ///     If successful, the update will be distributed via NotifyPingProfilingUsageUpdated.
        /// </summary>
        [OperationContract]
        bool UpdatePingProfilingUsageConfiguration(PingProfilingUsageConfiguration[] pingProfilingUsageConfigurations);


        /// <summary>
        ///     Used to request the ping usage configuration at the Topside.
        /// </summary>
        [OperationContract]
        PingProfilingUsageConfiguration[] GetProfilingUsageConfigurations();


        /// <summary>
        /// Used to set the dataset to use for tracking. 
        /// The topside will return all availible datasets when asked.
        /// </summary>
        string[] DataSet4Tracking { [OperationContract] get; [OperationContract] set; }

        /// <summary>
        /// Used to set the dataset to use for object alarms. 
        /// The topside will return all availible datasets when asked.
        /// </summary>
        string[] DataSet4ObjectAlarm { [OperationContract] get; [OperationContract] set; }

       
        /// <summary>
        ///     Used to subscribe for PingUsageUpdates.
        /// </summary>
        [OperationContract]
        bool SubscribePingUsageConfiguration();

        /// <summary>
        ///     Used to unsubscribe for PingUsageUpdates.
        /// </summary>
        [OperationContract]
        bool UnsubscribePingUsageConfiguration();
    }
}
