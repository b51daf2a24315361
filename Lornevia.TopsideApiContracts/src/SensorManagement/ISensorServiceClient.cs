using System.ServiceModel;

namespace Lornevia.TopsideApiContracts.SensorManagement
{
    /// <summary>
    /// Callback for sensor status. Not one-way, so the service waits for the client to return from
    /// each update.
    /// </summary>
    public interface ISensorServiceClient
    {
        /// <summary>
        /// Update the client with the new sensor status
        /// </summary>
        /// <param name="messageCount">The number of received telegrams</param>
        /// <param name="status">The senso status</param>
        [OperationContract]
        void NewSensorStatus( int messageCount, int status );
    }

}
