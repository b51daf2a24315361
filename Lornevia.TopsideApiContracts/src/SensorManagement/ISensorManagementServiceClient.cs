using System.ServiceModel;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

namespace Lornevia.TopsideApiContracts.SensorManagement
{
    /// <summary>
    ///     Callbackfunctions from the service to the users of the service.
    /// </summary>
    public interface ISensorManagementServiceClient
    {
        /// <summary>
        /// LAN ports have changed. This callback is not one-way, so the service waits for the
        /// client to answer before it goes on.
        /// </summary>
        [OperationContract]
        void LanPortsUpdated( LanPortInfoList info );

        /// <summary>
        /// COM ports have changed. This callback is not one-way, so the service waits for the
        /// client to answer before it goes on.
        /// </summary>
        [OperationContract]
        void ComPortsUpdated( ComPortInfoList info );

        /// <summary>
        /// Data sent on a monitored port. The cookie is the one returned by StartMonitoringPort,
        /// and the data is raw bytes.
        /// </summary>
        [OperationContract]
        void NewTxString(int cookie, byte[] txText);

        /// <summary>
        /// Data received on a monitored port. The cookie is the one returned by
        /// StartMonitoringPort, and the data is raw bytes.
        /// </summary>
        [OperationContract]
        void NewRxString(int cookie, byte[] rxText);
    }
}
