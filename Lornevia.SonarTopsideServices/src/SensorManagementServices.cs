/*
 * Exposes sensor, port and output management over WCF by forwarding each call to an
 * ISensorControl2 located when the service is built. It also relays port updates back to the
 * client through a callback channel. Every operation first checks that the control exists, and
 * otherwise returns an empty list, null, 0 or nothing. Port set, create and delete calls are
 * queued on the thread pool through RunMethod, so they return before the change is made; sensor
 * and output changes and all queries run on the caller's thread.
 */
namespace Lornevia.SonarTopsideServices
{
    using System;
    using System.Threading;
    using Lornevia.TopsideApiContracts.SensorManagement;
    using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
    using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
    using Lornevia.WcfUtilities.Intranet;
    using Lornevia.WcfUtilities.Server;
    /// <summary>
    /// WCF Service class that implements the service contract.
    /// </summary>
    [IntranetServiceBehavior]
    public class SensorManagementServices : ServiceBase, ISensorControlService, IPortUpdateSubscriber
    {
        /// <summary>
        /// Null when no control service was found, and again after closing. Every operation tests
        /// it.
        /// </summary>
        private ISensorControl2 _sensorControl;
        /// <summary>
        /// Client channel used only by the IPortUpdateSubscriber members, to push port lists and
        /// monitored traffic.
        /// </summary>
        private ISensorManagementServiceClient _clientCallback;

        public SensorManagementServices()
        {
            // If no control is found, no subscription is made and every call below takes its empty
            // path.
            _sensorControl = LocateService<ISensorControl2>();
            if (_sensorControl != null)
            {
                _sensorControl.SubscribeUpdates(this);
            }

            _clientCallback = GetWcfChannel<ISensorManagementServiceClient>();
        }

        protected override void OnServiceClosing()
        {
            LogMessage("SensorManagementServices.OnServiceClosing");
            if (_sensorControl != null)
            {
                // Unsubscribes while the reference is still held, then clears both fields, so
                // later calls take the empty paths.
                _sensorControl.UnsubscribeUpdates(this);
            }

            _sensorControl = null;
            _clientCallback = null;
        }

        public ComPortInfoList EnumComPorts()
        {
            if (_sensorControl == null)
            {
                return new ComPortInfoList();
            }

            return _sensorControl.EnumComPorts();
        }

        public void SetComPort(ComPortInfo updatedPort)
        {
            if (_sensorControl == null)
            {
                return;
            }

            // Copied to a local so the queued work keeps the control even if OnServiceClosing
            // clears the field first. The prefix passed to RunMethod names the operation that
            // failed.
            ISensorControl2 sensorControl = _sensorControl;
            ThreadPool.QueueUserWorkItem(o => RunMethod(() => sensorControl.SetComPort(updatedPort), "SetComPort failed: "));
        }

        public LanPortInfoList EnumLanPorts()
        {
            if (_sensorControl == null)
            {
                return new LanPortInfoList();
            }

            return _sensorControl.EnumLanPorts();
        }

        public void SetLanPort(LanPortInfo updatedPort)
        {
            if (_sensorControl == null)
            {
                return;
            }

            ISensorControl2 sensorControl = _sensorControl;
            ThreadPool.QueueUserWorkItem(o => RunMethod(() => sensorControl.SetLanPort(updatedPort), "SetLanPort failed: "));
        }

        public SensorInfoList EnumSensors()
        {
            if (_sensorControl == null)
            {
                return new SensorInfoList();
            }

            return _sensorControl.EnumSensors();
        }

        public void SetSensor(SensorInfo updatedSensor)
        {
            if (_sensorControl == null)
            {
                return;
            }

            // Unlike the port setters, this runs synchronously, so the caller waits for the sensor
            // change.
            _sensorControl.SetSensor(updatedSensor);
        }

        public OutputInfoList EnumOutputs()
        {
            if (_sensorControl == null)
            {
                return new OutputInfoList();
            }

            return _sensorControl.EnumOutputs();
        }

        public void SetOutput(OutputInfo updatedOutput)
        {
            if (_sensorControl == null)
            {
                return;
            }

            // Synchronous, like SetSensor.
            _sensorControl.SetOutput(updatedOutput);
        }

        public void CreateComPort(string port)
        {
            if (_sensorControl == null)
            {
                return;
            }

            ISensorControl2 sensorControl = _sensorControl;
            // Same queued pattern as SetComPort, with the port name captured for the deferred
            // call.
            ThreadPool.QueueUserWorkItem(o => RunMethod(() => sensorControl.CreateComPort(port), "CreateComPort failed: "));
        }

        public void DeleteComPort(string port)
        {
            if (_sensorControl == null)
            {
                return;
            }

            ISensorControl2 sensorControl = _sensorControl;
            ThreadPool.QueueUserWorkItem(o => RunMethod(() => sensorControl.DeleteComPort(port), "DeleteComPort failed: "));
        }

        public void CreateLanPort(string port)
        {
            if (_sensorControl == null)
            {
                return;
            }

            ISensorControl2 sensorControl = _sensorControl;
            ThreadPool.QueueUserWorkItem(o => RunMethod(() => sensorControl.CreateLanPort(port), "CreateLanPort failed: "));
        }

        public void DeleteLanPort(string port)
        {
            if (_sensorControl == null)
            {
                return;
            }

            ISensorControl2 sensorControl = _sensorControl;
            ThreadPool.QueueUserWorkItem(o => RunMethod(() => sensorControl.DeleteLanPort(port), "DeleteLanPort failed: "));
        }

        public string GetAvailableIpAddresses()
        {
            if (_sensorControl == null)
            {
                // Returns null, not an empty string, when no control is available.
                return null;
            }

            return _sensorControl.GetAvailableIpAddresses();
        }

        public string GetAvailableComPorts()
        {
            if (_sensorControl == null)
            {
                return null;
            }

            return _sensorControl.GetAvailableComPorts();
        }


        public int StartMonitoringPort(string portName)
        {
            if (_sensorControl == null)
            {
                return 0;
            }

            // This service is passed as the subscriber, so monitored traffic arrives in
            // NewTxString and NewRxString. The returned cookie, or 0 without a control, identifies
            // the monitoring.
            return _sensorControl.StartMonitoringPort(portName, this);
        }

        public void StopMonitoringPort(string portName, int cookie)
        {
            if (_sensorControl == null)
            {
                return;
            }

            // The cookie must be the one StartMonitoringPort returned for the same port name.
            _sensorControl.StopMonitoringPort(portName, cookie);
        }

        #region IPortUpdateSubscriber Members
        public void LanPortsUpdated(LanPortInfoList info)
        {
            // Each update goes to the client through RunMethod, with a prefix naming the
            // notification.
            RunMethod(() => _clientCallback.LanPortsUpdated(info), "LanPortsUpdated failed: ");
        }

        public void ComPortsUpdated(ComPortInfoList info)
        {
            RunMethod(() => _clientCallback.ComPortsUpdated(info), "ComPortsUpdated failed: ");
        }

        public void NewTxString(int cookie, Byte[] txText)
        {
            // The cookie from StartMonitoringPort tells the client which monitored port the bytes
            // belong to.
            RunMethod(() => _clientCallback.NewTxString(cookie, txText), "NewTxString failed: ");
        }

        public void NewRxString(int cookie, byte[] rxText)
        {
            RunMethod(() => _clientCallback.NewRxString(cookie, rxText), "NewRxString failed: ");
        }
        #endregion IPortUpdateSubscriber Members
        
    }
}
