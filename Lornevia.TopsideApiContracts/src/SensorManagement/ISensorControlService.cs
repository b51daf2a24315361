using System.ServiceModel;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

namespace Lornevia.TopsideApiContracts.SensorManagement
{
    /// <summary>
    ///     Allows external software to monitor and control Lornevia Sonar system sensors.
    /// </summary>
    [ServiceContract( Namespace = "http://Lornevia.TopsideApiContracts.SensorManagement", CallbackContract = typeof(ISensorManagementServiceClient),
        SessionMode = SessionMode.Required )]
    public interface ISensorControlService
    {
        /// <summary>
        ///     Enumerates the COM ports.
        /// </summary>
        [OperationContract]
        ComPortInfoList EnumComPorts();

        /// <summary>
        ///     Set or update a COM port.  Use this to modify baud rate, for instance. To send data over the port use a DataService.
        /// </summary>
        /// <param name="updatedPort">The modified object.</param>
        [OperationContract]
        void SetComPort( ComPortInfo updatedPort );

        /// <summary>
        ///     Enumerates the LAN ports.
        /// </summary>
        [OperationContract]
        LanPortInfoList EnumLanPorts();

        /// <summary>
        ///     Set or update a LAN port.  To send or recieve data over the port use a DataService.
        /// </summary>
        /// <param name="updatedPort">The modified object.</param>
        [OperationContract]
        void SetLanPort( LanPortInfo updatedPort );

        /// <summary>
        ///     Enumerates the sensors.
        /// </summary>
        [OperationContract]
        SensorInfoList EnumSensors();

        /// <summary>
        ///     Set or update a sensor. Use this to enable/disable, to change the refresh rate, etc.
        /// </summary>
        /// <param name="updatedSensor">The modified object.</param>
        [OperationContract]
        void SetSensor( SensorInfo updatedSensor );

        /// <summary>
        ///     Enumerates the outputs.
        /// </summary>
        [OperationContract]
        OutputInfoList EnumOutputs();

        /// <summary>
        ///     Set or update an output.
        /// </summary>
        /// <param name="updatedOutput">The modified object.</param>
        [OperationContract]
        void SetOutput( OutputInfo updatedOutput );

        /// <summary>
        /// Creates a new com port.
        /// </summary>
        /// <param name="port"></param>
        [OperationContract]
        void CreateComPort(string port);

        /// <summary>
        /// Deletes the com port.
        /// </summary>
        /// <param name="port">Name of the port.</param>
        [OperationContract]
        void DeleteComPort(string port);

        /// <summary>
        /// Creates a lan port.
        /// </summary>
        /// <param name="port">The port.</param>
        [OperationContract]
        void CreateLanPort(string port);

        /// <summary>
        /// Deletes a LAN port.
        /// </summary>
        /// <param name="port">The port.</param>
        [OperationContract]
        void DeleteLanPort(string port);

        /// <summary>
        /// Returns the available ip adresses
        /// </summary>
        [OperationContract]
        string GetAvailableIpAddresses();

        /// <summary>
        /// Returns the available com ports
        /// </summary>
        [OperationContract]
        string GetAvailableComPorts();

        /// <summary>
        /// Start to monitor a port for received data
        /// </summary>
        /// <param name="portName">the port you want to monitor</param>
        /// <returns>0 indicates problem, >0 indicates cookie for further client communication</returns>
        [OperationContract]
        int StartMonitoringPort(string portName);

        /// <summary>
        /// Stop monitoring of a port
        /// </summary>
        /// <param name="portName">the port you want to stop monitoring</param>
        /// <param name="cookie">the cookie returned by the StartMonitoringPort call</param>
        [OperationContract]
        void StopMonitoringPort(string portName,int cookie);
    }
}
