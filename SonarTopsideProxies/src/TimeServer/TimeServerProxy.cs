namespace SonarTopsideProxies.TimeServer
{
    using System;

    using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
    using Lornevia.TopsideApiContracts.TimeServer;
    using Lornevia.WcfUtilities.Base;
    using Lornevia.WcfUtilities.Client;
    using Lornevia.WcfUtilities.Intranet;

    /// <summary>
    /// Implements all methods defined in the service interface <see cref="ITimeServerService"/>.
    /// This class is intended for use in clients that connects to a WCF service using NetTcpBinding.
    /// </summary>
    [ServiceProxyBehavior]
    public class TimeServerProxy : IntranetProxyBase<ITimeServerService>, ITimeServer
    {
        /// <summary>
        /// Set by ConnectToServer; null until then, so no call here may come before
        /// ConnectToServer.
        /// </summary>
        private ITimeServerServiceCallback _callback;

        /// <summary>
        /// Disposes resources created 
        /// </summary>
        public override void Shutdown()
        {
            // On failure the proxy is marked faulted before the exception is logged and rethrown,
            // so callers still see the error.
            try
            {
                this.Terminate();
            }
            catch (Exception ex)
            {
                this.SetServiceFaulted();
                LogMessage("Shutdown failed: " + ex.Message, 0);
                throw;
            }
        }

        public override void ConnectToServer(string baseAddress)
        {
            // A fresh callback object is made on every connect and handed to Initialize, so
            // callbacks from an earlier connection are not reused.
            this._callback = new TimeServerProxyServiceCallback();
            this.Initialize(this._callback, baseAddress);
        }

        /// <summary>
        /// Gets local time as a FILETIME.
        /// </summary>
        public long GetFileTimeAsLong()
        {
            long retVal = 0L;
            try
            {
                // Once faulted, the proxy skips the service call and returns 0, without a round
                // trip to the server.
                if (this.ServiceIsFaulted == false)
                {
                    retVal = this.Service.GetFileTimeAsLong();
                }
            }
            catch (Exception ex)
            {
                // Failures are logged but not rethrown; the caller gets 0, the same value as a
                // faulted proxy gives.
                LogMessage("Exception in GetFileTimeAsLong: " + ex.Message, 0);
            }

            return retVal;
        }
    }

    /// <summary>
    /// Hooks up for catching any callbacks initiated from servers on the other side of the proxy.
    /// </summary>
    internal class TimeServerProxyServiceCallback : ServiceCallbackBase, ITimeServerServiceCallback
    {
        /// <summary>
        /// Notify any new file time as Longinteger.
        /// </summary>
        public void PollNewFileTimeAsLong()
        {
            // Server polls reach this object but are only logged; nothing is forwarded.
            this.LogMessage("NotifyNewFileTimeAsLong is not implemented in TimeServerProxy...", 0);
        }
    }
}
