namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    using System;
    using System.Runtime.InteropServices;
    using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

    /// <summary>
    /// The IUnknown-only layout means COM callers depend on the member order here; add new members
    /// at the end only. Every Subscribe call should have a matching Unsubscribe, and every
    /// StartMonitoringPort a matching StopMonitoringPort that passes the returned cookie. Otherwise
    /// the subscriber keeps getting callbacks.
    /// </summary>
    [ComVisible (true), Guid ("7AC18E14-2E35-4A95-8197-A14CF3163553"), InterfaceType (ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISensorControl2
    {
        /// <summary> Returns a pointer to current com ports settings </summary>
        ComPortInfoList EnumComPorts ();

        /// <summary> Adjust com port settings </summary>
        /// <param name="updatedPort"> Updated port declaration </param>
        void SetComPort (ComPortInfo updatedPort);

        /// <summary> Returns a pointer to current lan port settings </summary>
        LanPortInfoList EnumLanPorts ();

        /// <summary> Adjust lan port settings </summary>
        /// <param name="updatedPort"> Updated port declaration </param>
        void SetLanPort (LanPortInfo updatedPort);

        /// <summary> Returns a pointer to sensors settings </summary>
        SensorInfoList EnumSensors ();

        /// <summary> Adjust Sensor settings </summary>
        /// <param name="updatedSensor"> Updated sensor info data </param>
        void SetSensor (SensorInfo updatedSensor);

        /// <summary> Returns a pointer to sensors settings </summary>
        ISensorStatusHolder GetSensorObject (string sensorName);

        /// <summary> Returns a pointer to outputs settings </summary>
        OutputInfoList EnumOutputs ();

        /// <summary> Adjust Output settings </summary>
        /// <param name="updatedOutput"> Updated output info data </param>
        void SetOutput (OutputInfo updatedOutput);

        /// <summary> Create a new com port </summary>
        /// <param name="port"> port name </param>
        void CreateComPort (string port);

        /// <summary> Remove existing com port </summary>
        /// <param name="port">port name </param>
        void DeleteComPort (string port);        

        /// <summary> Create a new lan port </summary>
        /// <param name="port"> port name </param>
        void CreateLanPort (string port);

        /// <summary> Remove existing lan port </summary>
        /// <param name="port">port name </param>
        void DeleteLanPort (string port);

        /// <summary> Subscribes for port update info from us </summary>
        /// <param name="subscriber"> observer </param>
        void SubscribeUpdates (IPortUpdateSubscriber subscriber);

        /// <summary> Unsubscribes from port updates </summary>
        /// <param name="subscriber"> observer </param>
        void UnsubscribeUpdates (IPortUpdateSubscriber subscriber);

        /// <summary> Get an identifying string providing a guide on available ip-addresses </summary>
        /// <returns> String with something relevant can be shown in edit disappearing behind list </returns>
        string GetAvailableIpAddresses ();

        /// <summary> Get an identifying string providing a guide on available com ports </summary>
        /// <returns> String with something relevant can be shown in edit disappearing behind list </returns>
        string GetAvailableComPorts ();

        /// <summary> Starts monitoring a port and forward details to me as a callback via port event handler interface </summary>
        /// <param name="portName"> a com port (Com1-com9 only) or lan port in IpAddress Port form </param>
        /// <param name="subscriber"> subscriber requesting updates </param>
        /// <returns> An identifier </returns>
        int StartMonitoringPort (string portName, IPortUpdateSubscriber subscriber);

        /// <summary> Stops monitoring a port </summary>
        /// <param name="portName"> previously registered port name </param>
        /// <param name="cookie"> previously registered port name get value (parameter to IPortEvent method) </param>
        void StopMonitoringPort (string portName, int cookie);

        /// <summary>Add a sensor</summary>
        /// <param name="sensorType">type of sensor</param>
        /// <param name="newSensor">The sensor to add</param>
        bool AddSensor(string sensorType, SensorInfo newSensor);

        /// <summary>Remove a sensor</summary>
        /// <param name="theSensor">The sensor to remove</param>
        bool RemoveSensor(SensorInfo theSensor);
    }
}
