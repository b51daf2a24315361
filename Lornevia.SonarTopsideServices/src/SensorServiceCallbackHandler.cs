/*
 * Connects a sensor status holder to a service client callback, with this handler as the
 * subscriber. Start and stop requests are queued on the thread pool, so they return before the
 * holder acts.
 */
using System.Threading;
using System.ServiceModel;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.TopsideApiContracts.SensorManagement;
using Lornevia.WcfUtilities.Server;

namespace Lornevia.SonarTopsideServices
{
    internal class SensorServiceCallbackHandler : ISensorStatusSubscriber
    {
        private readonly ISensorServiceClient _callback;

        internal SensorServiceCallbackHandler(ISensorServiceClient cb)
        {
            _callback = cb;
        }

        /// <summary>
        /// Must be set before starting or stopping monitoring; while it is null, those calls queue
        /// nothing and only pass a message to LogMessage.
        /// </summary>
        internal ISensorStatusHolder SensorStatusHolder { get; set; }

        internal void StartMonitoringSensor()
        {
            if (SensorStatusHolder != null)
            {
                // The holder gets this instance, so its reports arrive at NewSensorStatus.
                ThreadPool.QueueUserWorkItem(x => SensorStatusHolder.StartMonitoringSensor(this));
            }
            else
            {
                LogMessage("SensorService.StartMonitoringSensor without valid pointer)");
            }
        }

        internal void StopMonitoringSensor()
        {
            if (SensorStatusHolder != null)
            {
                ThreadPool.QueueUserWorkItem(x => SensorStatusHolder.StopMonitoringSensor(this));
            }
            else
            {
                LogMessage("SensorService.StopMonitoringSensor without valid pointer)");
            }
        }

        /// <summary>
        /// Shutting down only stops monitoring, asynchronously, like StopMonitoringSensor.
        /// </summary>
        internal void Terminate()
        {
            StopMonitoringSensor();
        }

        public void NewSensorStatus(int messageCount, int status)
        {
            // Both values pass to the client unchanged; the call is wrapped in
            // ServiceBase.RunMethod with the "NewSensorStatus failed: " prefix.
            ServiceBase.RunMethod(() => { _callback.NewSensorStatus(messageCount, status); }, "NewSensorStatus failed: ");
        }

        private static void LogMessage(string message)
        {
        }
    }
}
