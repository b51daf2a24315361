/*
 * Lets a client monitor one named sensor over WCF. StartMonitoringSensor records the sensor name,
 * resolves that sensor's status holder through ISensorControl2, and lazily builds a callback
 * handler that reports to the client. Switching to another name first tears down the old handler
 * and the cached holder. StopMonitoringSensor stops and drops the handler but keeps the name, and
 * GetMessageCount reads counts from the same holder.
 */
namespace Lornevia.SonarTopsideServices
{
    using Lornevia.TopsideApiContracts.SensorManagement;
    using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
    using Lornevia.WcfUtilities.Intranet;
    using Lornevia.WcfUtilities.Server;

    /// <summary>
    /// WCF Service class that implements the service contract.
    /// </summary>
    [IntranetServiceBehavior]
    public class SensorService : ServiceBase, ISensorService
    {
        /// <summary>
        /// Created on the first successful start, and cleared on stop, on a name change and on
        /// closing.
        /// </summary>
        private SensorServiceCallbackHandler _callback;
        private ISensorStatusHolder _sensorStatusHolder;
        private string _sensorName;

        public SensorService()
            : base()
        {
            LogMessage("SensorService.CTOR");
        }

        protected override void OnServiceClosing()
        {
            LogMessage("SensorService.OnServiceClosing");

            CheckTerminateCallback();

            _sensorStatusHolder = null;
        }

        public void StartMonitoringSensor(string name)
        {
            // Null or empty names are rejected before any state changes.
            if (string.IsNullOrEmpty(name))
            {
                LogMessage("SensorService.StartMonitoringSensor: Empty name");
                return;
            }

            // On the first call _sensorName is null, so this branch runs with nothing to
            // terminate. Starting "A" then "B" ends A's handler and clears the holder, so the
            // lookup below targets B. Starting "A" twice keeps both and calls
            // StartMonitoringSensor again on the same handler.
            if (name != _sensorName)
            {
                CheckTerminateCallback();
                _sensorStatusHolder = null;
            }

            _sensorName = name;

            // Reading the property performs the lookup for the new name. An unknown name leaves
            // _sensorName set but builds no handler.
            if (SensorStatusHolder == null)
            {
                LogMessage("SensorService.StartMonitoringSensor: Invalid name: " + name);
                return;
            }

            LogMethodCallInfo("SensorService.StartMonitoringSensor(" + name + ")");
            CheckInitializeCallback();
            if (_callback == null)
            {
                return;
            }

            _callback.StartMonitoringSensor();
        }

        public void StopMonitoringSensor()
        {
            LogMethodCallInfo("SensorService.StopMonitoringSensor(" + _sensorName + ")");
            if (_callback == null)
            {
                return;
            }

            _callback.StopMonitoringSensor();
            _callback = null;
        }

        public int GetMessageCount(out int status)
        {
            // Without a holder, the status stays 1 and the count is 0.
            status = 1;
            var sensorStatusHolder = SensorStatusHolder;
            if (sensorStatusHolder != null)
            {
                return sensorStatusHolder.GetMessageCount(out status);
            }

            return 0;
        }

        void CheckInitializeCallback()
        {
            if (_callback != null)
            {
                return;
            }
            // The handler gets the WCF client channel and the holder for the current name. A
            // handler that already exists is reused unchanged.
            _callback = new SensorServiceCallbackHandler(GetWcfChannel<ISensorServiceClient>());
            _callback.SensorStatusHolder = SensorStatusHolder;
        }

        void CheckTerminateCallback()
        {
            if (_callback == null)
            {
                return;
            }

            _callback.Terminate();
            _callback = null;
        }

        ISensorStatusHolder SensorStatusHolder
        {
            get
            {
                // A holder that is found is cached. A null result is not, so the next read tries
                // the lookup again.
                if (_sensorStatusHolder != null)
                {
                    return _sensorStatusHolder;
                }

                var sensorControl = LocateService<ISensorControl2>();
                if (sensorControl != null)
                {
                    _sensorStatusHolder = sensorControl.GetSensorObject(_sensorName);
                }

                return _sensorStatusHolder;
            }
        }
    }
}
