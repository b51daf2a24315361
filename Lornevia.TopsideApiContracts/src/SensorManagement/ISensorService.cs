using System.ServiceModel;

namespace Lornevia.TopsideApiContracts.SensorManagement
{
    /// <summary>
    /// Status monitoring for a single sensor. The session is required, so StopMonitoringSensor,
    /// which takes no name, acts on whatever sensor this session is currently monitoring. The
    /// status is given as an int, both in the GetMessageCount out parameter and in the callback.
    /// </summary>
    [ServiceContract(Namespace = "http://Lornevia.TopsideApiContracts.SensorManagement", CallbackContract = typeof(ISensorServiceClient), SessionMode = SessionMode.Required)]
    public interface ISensorService
    {
        /// <summary>
        /// Request to receive updated sensor status.
        /// </summary>
        /// <param name="name">The sensor for which we wish to receive status updates</param>
        [OperationContract]
        void StartMonitoringSensor( string name );

        /// <summary>
        /// Request to stop receiving updated sensor status
        /// </summary>
        [OperationContract]
        void StopMonitoringSensor();

        /// <summary>
        /// Request the current number of telegrams received
        /// </summary>
        /// <param name="status">The sensor status</param>
        /// <returns>The number of received telegrams</returns>
        [OperationContract]
        int GetMessageCount( out int status );
    }
}
