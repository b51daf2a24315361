using System;
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.TopsideApiContracts.SensorManagement;
using Lornevia.WcfUtilities.Base;
using Lornevia.WcfUtilities.Client;
using Lornevia.WcfUtilities.Intranet;

namespace SonarTopsideProxies.SensorManagement
{
    /// <summary>
    /// Implements all methods defined in the service interface <see cref="ISensorControlService"/>.
    /// This class is intended for use in clients that connects to a WCF service using NetTcpBinding.
    /// </summary>
    [ServiceProxyBehavior]
    public class SensorControlProxy : IntranetProxyBase<ISensorControlService>
        , ISensorControl2
    {
        private SensorControlProxyServiceCallback _callback;
        /// <summary>
        /// Saved so sensor proxies made by GetSensorObject connect to the same server.
        /// </summary>
        private string _baseAddress;

        /// <summary>
        /// Disposes resources created 
        /// </summary>
        public override void Shutdown()
        {
            this.Terminate();
        }

        public override void ConnectToServer(string baseAddress)
        {
            this._callback = new SensorControlProxyServiceCallback();
            this.Initialize(this._callback, baseAddress);
            // Stored only after Initialize returns; if Initialize throws, the old address is kept.
            this._baseAddress = baseAddress;
        }

        /// <summary>
        /// Function to ask for the list of available COM ports on existing sensors
        /// </summary>
        /// <returns>A list of all available COM ports in the sensors</returns>
        public ComPortInfoList EnumComPorts()
        {
            try
            {
                return this.Service.EnumComPorts();
            }
            catch (Exception ex)
            {
                this.SetServiceFaulted();
                this.LogMessage("EnumComPorts failed: " + ex.Message, 0);
            }
            // Returns default(ComPortInfoList) on failure, which is null if the type is a class.
            return default(ComPortInfoList);
        }

        /// <summary>
        /// Function to set the settings for a selected COM port
        /// </summary>
        /// <param name="updatedPort">The COM port information.</param>
        public void SetComPort(ComPortInfo updatedPort)
        {
            // No catch here: errors reach the caller and the proxy is not marked faulted.
            this.Service.SetComPort(updatedPort);
        }

        /// <summary>
        /// Function to ask for the list of available LAN and UDP ports on existing sensors
        /// </summary>
        /// <returns>A list of all available LAN UDP ports in the sensors</returns>
        public LanPortInfoList EnumLanPorts()
        {
            try
            {
                return this.Service.EnumLanPorts();
            }
            catch (Exception ex)
            {
                this.SetServiceFaulted();
                this.LogMessage("EnumLanPorts failed: " + ex.Message, 0);
            }
            return default(LanPortInfoList);
        }

        /// <summary>
        /// Function to set the settings for a selected LAN and UDP port
        /// </summary>
        /// <param name="updatedPort">The LAN UDP port information.</param>
        public void SetLanPort(LanPortInfo updatedPort)
        {
            // No catch here either, unlike SetSensor and SetOutput.
            this.Service.SetLanPort(updatedPort);
        }


        /// <summary>
        /// Function to ask for the list of available sensors
        /// </summary>
        /// <returns>A list of all available sensors</returns>
        public SensorInfoList EnumSensors()
        {
            try
            {
                return this.Service.EnumSensors();
            }
            catch (Exception ex)
            {
                this.SetServiceFaulted();
                this.LogMessage("EnumSensors failed: " + ex.Message, 0);
            }
            return default(SensorInfoList);
        }

        /// <summary>
        /// Function to set the sensor settings
        /// </summary>
        /// <param name="updatedSensor">The sensor information.</param>
        public void SetSensor(SensorInfo updatedSensor)
        {
            try
            {
                this.Service.SetSensor(updatedSensor);
            }
            catch (Exception ex)
            {
                this.SetServiceFaulted();
                this.LogMessage("SetSensor failed: " + ex.Message, 0);
            }
        }

        /// <summary>
        /// Returns a sensor, to be used for monitoring...
        /// </summary>
        public ISensorStatusHolder GetSensorObject(string sensorName)
        {
            // Each call makes and connects a new proxy; the caller owns it and must call Shutdown
            // on it.
            var sensor = new SensorProxy {SensorName = sensorName};
            sensor.ConnectToServer(this._baseAddress);

            return sensor;
        }

        public OutputInfoList EnumOutputs()
        {
            try
            {
                return this.Service.EnumOutputs();
            }
            catch (Exception ex)
            {
                this.SetServiceFaulted();
                this.LogMessage("EnumOutputs failed: " + ex.Message, 0);
            }
            return default(OutputInfoList);
        }

        public void SetOutput(OutputInfo updatedOutput)
        {
            try
            {
                this.Service.SetOutput(updatedOutput);
            }
            catch(Exception ex)
            {
                this.SetServiceFaulted();
                this.LogMessage("SetOutput failed: " + ex.Message, 0);
            }
        }

        /// <summary>
        /// Creates a new com port
        /// </summary>
        /// <param name="port">The port.</param>
        public void CreateComPort(string port)
        {
            try
            {
                this.Service.CreateComPort(port);
            }
            catch (Exception ex)
            {
                this.SetServiceFaulted();
                this.LogMessage("CreateComPort failed: " + ex.Message, 0);
            }
        }

        /// <summary>
        /// Deletes the com port.
        /// </summary>
        /// <param name="port">The port.</param>
        public void DeleteComPort(string port)
        {
            try
            {
                this.Service.DeleteComPort(port);
            }
            catch (Exception ex)
            {
                this.SetServiceFaulted();
                this.LogMessage("DeleteComPort failed: " + ex.Message, 0);
            }
        }

        /// <summary>
        /// Creates the LAN port.
        /// </summary>
        /// <param name="port">The port.</param>
        public void CreateLanPort(string port)
        {
            try
            {
                this.Service.CreateLanPort(port);
            }
            catch (Exception ex)
            {
                this.SetServiceFaulted();
                this.LogMessage("CreateLanPort failed: " + ex.Message, 0);
            }
        }

        /// <summary>
        /// Deletes the LAN port.
        /// </summary>
        /// <param name="port">The port.</param>
        public void DeleteLanPort(string port)
        {
            try
            {
                this.Service.DeleteLanPort(port);
            }
            catch (Exception ex)
            {
                this.SetServiceFaulted();
                this.LogMessage("DeleteLanPort failed: " + ex.Message, 0);
            }
        }

        public void SubscribeUpdates(IPortUpdateSubscriber subscriber)
        {
            try
            {
                // Local only; the server is not asked, so updates arrive only if the server
                // already sends them to this callback.
                this._callback.AddSubscriber(subscriber);
            }
            catch(Exception ex)
            {
                this.SetServiceFaulted();
                this.LogMessage("SubscribeUpdates failed: " + ex.Message, 0);
            }
        }

        public void UnsubscribeUpdates(IPortUpdateSubscriber subscriber)
        {
            try
            {
                // Errors here are local list errors, yet they still mark the service faulted.
                this._callback.RemoveSubscriber(subscriber);
            }
            catch(Exception ex)
            {
                this.SetServiceFaulted();
                this.LogMessage("UnsubscribeUpdates failed: " + ex.Message, 0);
            }
        }


        public string GetAvailableIpAddresses()
        {
            try
            {
                return this.Service.GetAvailableIpAddresses();
            }
            catch (Exception ex)
            {
                this.SetServiceFaulted();
                this.LogMessage("GetAvailableIpAddresses failed: " + ex.Message, 0);
            }
            // An empty string on failure cannot be told from a server reply with no addresses.
            return string.Empty;
        }

        public string GetAvailableComPorts()
        {
            try
            {
                return this.Service.GetAvailableComPorts();
            }
            catch(Exception ex)
            {
                this.SetServiceFaulted();
                this.LogMessage("GetAvailableComPorts failed: " + ex.Message, 0);
            }
            return string.Empty;
        }


        /// <summary>
        /// Starts monitoring an existing port.
        /// </summary>
        /// <param name="portName">The port.</param>
        /// <param name="subscriber">Receives the monitored traffic.</param>
        /// <returns>An indicator or port Cookkie for the monitor started. Is zero if monitor start failed.</returns>
        public int StartMonitoringPort(string portName, IPortUpdateSubscriber subscriber)
        {
            var retVal = 0;
            try
            {
                retVal = this.Service.StartMonitoringPort(portName);
                // Only positive cookies are recorded; 0 or less means the monitor did not start.
                if (retVal > 0)
                {
                    // A cookie already recorded keeps its first subscriber; the new one is
                    // silently ignored.
                    this._callback.AddMonitor(retVal, subscriber);
                }
            }
            catch(Exception ex)
            {
                this.SetServiceFaulted();
                this.LogMessage("StartMonitoringPort failed: " + ex.Message, 0);
            }
            // Stays 0 if the server call throws, matching the "zero if failed" rule.
            return retVal;
        }

        /// <summary>
        /// Stop monitoring a port.
        /// </summary>
        /// <param name="portName">The port.</param>
        /// <param name="cookie">The cookie returned when monitoring started.</param>
        public void StopMonitoringPort(string portName, int cookie)
        {
            try
            {
                // The server is told first; if it throws, the local monitor entry is kept and
                // traffic may still reach the subscriber.
                this.Service.StopMonitoringPort(portName, cookie);

                // Cookies of 0 or less were never recorded, so there is nothing to remove.
                if (cookie > 0)
                {
                    this._callback.RemoveMonitor(cookie);
                }
            }
            catch (Exception ex)
            {
                this.SetServiceFaulted();
                this.LogMessage("StopMonitoringPort failed: " + ex.Message, 0);                
            }
        }

        /// <summary>
        /// Function to add a new sensor to the registry and on the sensor client.
        /// </summary>
        /// <param name="sensorType">Type of sensor to add (WBT601, WBT202 etc..)</param>
        /// <param name="newSensor">Newsensor info</param>
        /// <returns>True if OK</returns>
        public bool AddSensor(string sensorType, SensorInfo newSensor)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Function to remove a sensor from the registry and on the Sensor Client 
        /// </summary>
        /// <param name="theSensor">Sensor to remove</param>
        /// <returns>True if OK</returns>
        public bool RemoveSensor(SensorInfo theSensor)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Hooks up for catching any callbacks initiated from servers on the other side of the proxy.
    /// </summary>
    internal class SensorControlProxyServiceCallback : ServiceCallbackBase ,ISensorManagementServiceClient
    {
        /// <summary>
        /// Each list is locked on itself; notifications use a copy or a lookup taken under the lock.
        /// </summary>
        readonly List<IPortUpdateSubscriber> _subscriberList = new List<IPortUpdateSubscriber>();
        readonly SortedList<int, IPortUpdateSubscriber> _monitorList = new SortedList<int, IPortUpdateSubscriber>();


        public void LanPortsUpdated(LanPortInfoList info)
        {
            try
            {
                // One subscriber throwing stops delivery to the rest; the error is only logged.
                IPortUpdateSubscriber[] snapshot;
                lock (this._subscriberList)
                {
                    snapshot = this._subscriberList.ToArray();
                }
                foreach (IPortUpdateSubscriber theSubscriber in snapshot)
                {
                    theSubscriber.LanPortsUpdated(info);
                }
            }
            catch (Exception ex)
            {
                this.LogMessage("LanPortsUpdated failed: " + ex.Message, 0);
            }
        }

        public void ComPortsUpdated(ComPortInfoList info)
        {
            try
            {
                IPortUpdateSubscriber[] snapshot;
                lock (this._subscriberList)
                {
                    snapshot = this._subscriberList.ToArray();
                }
                foreach (IPortUpdateSubscriber theSubscriber in snapshot)
                {
                    theSubscriber.ComPortsUpdated(info);
                }
            }
            catch (Exception ex)
            {
                this.LogMessage("ComPortsUpdated failed: " + ex.Message, 0);
            }
        }

        public void NewTxString(int cookie, byte[] txText)
        {
            // Traffic for unknown or stopped cookies is dropped. No catch here, so a subscriber
            // error reaches the caller.
            IPortUpdateSubscriber monitor;
            lock (this._monitorList)
            {
                this._monitorList.TryGetValue(cookie, out monitor);
            }
            if (monitor != null)
            {
                monitor.NewTxString(cookie, txText);
            }
        }

        public void NewRxString(int cookie, byte[] rxText)
        {
            IPortUpdateSubscriber monitor;
            lock (this._monitorList)
            {
                this._monitorList.TryGetValue(cookie, out monitor);
            }
            if (monitor != null)
            {
                monitor.NewRxString(cookie, rxText);
            }
        }
        
        internal bool AddSubscriber(IPortUpdateSubscriber subscriber)
        {
            // Duplicates are allowed; such a subscriber gets each update twice.
            lock (this._subscriberList)
            {
                this._subscriberList.Add(subscriber);
            }
            return true;
        }

        internal bool RemoveSubscriber(IPortUpdateSubscriber subscriber)
        {
            lock (this._subscriberList)
            {
                return this._subscriberList.Remove(subscriber);
            }
        }

        internal void AddMonitor(int cookie, IPortUpdateSubscriber subscriber)
        {
            // Keeps the first subscriber for a cookie instead of throwing as SortedList.Add would.
            lock (this._monitorList)
            {
                if (this._monitorList.ContainsKey(cookie) == false)
                {
                    this._monitorList.Add(cookie, subscriber);
                }
            }
        }

        internal void RemoveMonitor(int cookie)
        {
            lock (this._monitorList)
            {
                this._monitorList.Remove(cookie);
            }
        }
    }

    /// <summary>
    /// Implements all methods defined in the service interface <see cref="ISensorService"/>.
    /// This class is intended for use in clients that connects to a WCF service using NetTcpBinding.
    /// </summary>
    [ServiceProxyBehavior]
    public class SensorProxy : IntranetProxyBase<ISensorService>
        , ISensorStatusHolder
    {
        private SensorServiceCallback _callback;

        /// <summary>
        /// Disposes resources created 
        /// </summary>
        public override void Shutdown()
        {
            this.Terminate();
        }

        public override void ConnectToServer(string baseAddress)
        {
            this._callback = new SensorServiceCallback();
            this.Initialize(this._callback, baseAddress);
        }

        /// <summary>
        /// Gets / sets the sensors name.
        /// </summary>
        public string SensorName { get; set; }

        /// <summary>
        /// Function to subscribe for sensor status changes
        /// </summary>
        /// <param name="subscriber">The callback implementation</param>
        public void StartMonitoringSensor(ISensorStatusSubscriber subscriber)
        {
            try
            {
                // The server call runs first; the subscriber is added only if it succeeds.
                this.Service.StartMonitoringSensor(this.SensorName);
                this._callback.AddSubscriber(subscriber);

            }
            catch (Exception ex)
            {
                this.SetServiceFaulted();
                this.LogMessage("StartMonitoringSensor failed: " + ex.Message, 0);
            }
        }

        /// <summary>
        /// Function to unsubscribe for sensor status changes
        /// </summary>
        public void StopMonitoringSensor(ISensorStatusSubscriber subscriber)
        {
            try
            {
                // If the server call throws, the local subscriber stays registered.
                this.Service.StopMonitoringSensor();
                this._callback.RemoveSubscriber(subscriber);
            }
            catch (Exception ex)
            {
                this.SetServiceFaulted();
                this.LogMessage("StopMonitoringSensor failed: " + ex.Message, 0);
            }
        }

        public int GetMessageCount(out int status)
        {
            // Set before the call so status is 1 if the service throws; the server's answer
            // overwrites it.
            status = 1;
            try
            {
              return this.Service.GetMessageCount(out status);
            }
            catch (Exception  ex)
            {
                this.SetServiceFaulted();
                this.LogMessage("GetMessageCount failed: " + ex.Message, 0);
            }

            // On failure the count is 0 and status stays 1.
            return 0;
        }


    }
}
