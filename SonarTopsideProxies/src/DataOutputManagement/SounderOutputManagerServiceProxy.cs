/*
 * Proxy for the sounder output manager service. Each call forwards to the service; on failure it
 * marks the service faulted, logs the running method's name with the error, and returns a default
 * instead of throwing. ConnectToServer registers a callback that holds the proxy, so a server
 * notice that the output configuration changed comes back as the proxy's
 * OutputConfigurationChanged event. Callers therefore see failures only as null, false or a
 * missing effect.
 */
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.TopsideApiContracts.SounderOutputManagement;
using Lornevia.WcfUtilities.Base;
using Lornevia.WcfUtilities.Client;
using Lornevia.WcfUtilities.Intranet;
using System;
using System.Reflection;

namespace SonarTopsideProxies.DataOutputManagement
{
    [ServiceProxyBehaviorAttribute()]
    public class SounderOutputManagerServiceProxy : IntranetProxyBase<IOutputManagerService>, IOutputManager
    {
        private ISounderOutputManagerServiceCallback _callback;

        /// <summary>
        /// Unlike the other operations, a Terminate failure is not caught here, so it propagates
        /// and the faulted flag is not set.
        /// </summary>
        public override void Shutdown()
        {
            Terminate();
        }

        public override void ConnectToServer(string baseAddress)
        {
            // The callback is given this proxy so it can raise the event on it, and it is rebuilt
            // on every connect.
            _callback = new SounderOutputManagerServiceCallback(this);
            Initialize(_callback, baseAddress);
        }

        public CollectorConfiguration GetCollectorConfiguration(string outputNameId)
        {
            try
            {
                return Service.GetCollectorConfiguration(outputNameId);
            }
            catch (Exception ex)
            {
                SetServiceFaulted();
                // GetCurrentMethod gives the running method, so this logs, for example,
                // "GetCollectorConfiguration failed: " followed by the exception message.
                LogMessage(MethodBase.GetCurrentMethod().Name + " failed: " + ex.Message, LogLevel.ERROR);
            }
            // A null here cannot be told apart from a service that itself returned null.
            return null;
        }

        public CollectorConfiguration GetCollectorConfigurationByDataType(string dataType)
        {
            try
            {
                return Service.GetCollectorConfigurationByDataType(dataType);
            }
            catch (Exception ex)
            {
                SetServiceFaulted();
                LogMessage(MethodBase.GetCurrentMethod().Name + " failed: " + ex.Message, LogLevel.ERROR);
            }
            return null;
        }

        public BaseOutputConfiguration GetBaseOutputConfiguration(string outputNameId)
        {
            try
            {
                return Service.GetBaseOutputConfiguration(outputNameId);
            }
            catch (Exception ex)
            {
                SetServiceFaulted();
                LogMessage(MethodBase.GetCurrentMethod().Name + " failed: " + ex.Message, LogLevel.ERROR);
            }
            return null;
        }

        /// <summary>
        /// A failed removal is swallowed; the caller gets no signal beyond the log entry and the
        /// faulted flag.
        /// </summary>
        public void RemoveOutput(string outputNameId)
        {
            try
            {
                Service.RemoveOutput(outputNameId);
            }
            catch (Exception ex)
            {
                SetServiceFaulted();
                LogMessage(MethodBase.GetCurrentMethod().Name + " failed: " + ex.Message, LogLevel.ERROR);
            }
        }

        public CollectorConfiguration[] CollectorConfigurationList
        {
            get
            {
                try
                {
                    return Service.CollectorConfigurationList;
                }
                catch (Exception ex)
                {
                    SetServiceFaulted();
                    // Inside a property getter, GetCurrentMethod().Name is the accessor name, so
                    // this logs "get_CollectorConfigurationList failed: ".
                    LogMessage(MethodBase.GetCurrentMethod().Name + " failed: " + ex.Message, LogLevel.ERROR);
                }
                return null;
            }
        }

        public BaseOutputConfiguration AddNewOutputDestination(BaseOutputConfiguration outputConfiguration)
        {
            try
            {
                return Service.AddNewOutputDestination(outputConfiguration);
            }
            catch (Exception ex)
            {
                SetServiceFaulted();
                LogMessage(MethodBase.GetCurrentMethod().Name + " failed: " + ex.Message, LogLevel.ERROR);
            }
            return null;
        }

        public BaseOutputConfiguration CreateDefaultBaseOutputConfiguration(string outputTypeString)
        {
            try
            {
                return Service.CreateDefaultBaseOutputConfiguration(outputTypeString);
            }
            catch (Exception ex)
            {
                SetServiceFaulted();
                LogMessage(MethodBase.GetCurrentMethod().Name + " failed: " + ex.Message, LogLevel.ERROR);
            }
            return null;
        }

        public bool CheckSettings(BaseOutputConfiguration outputConfiguration)
        {
            try
            {
                return Service.CheckSettings(outputConfiguration);
            }
            catch (Exception ex)
            {
                SetServiceFaulted();
                LogMessage(MethodBase.GetCurrentMethod().Name + " failed: " + ex.Message, LogLevel.ERROR);
            }
            // False covers both a failed call and settings the service rejected.
            return false;
        }

        public event EventHandler OutputConfigurationChanged;

        /// <summary>
        /// Raises the event synchronously on the thread that runs the callback, with this proxy as
        /// sender. With no handlers attached, the null-conditional makes it a no-op.
        /// </summary>
        internal void FireOutputChanges()
        {
            OutputConfigurationChanged?.Invoke(this, new EventArgs());
        }
    }

    /// <summary>
    /// Relays the service's change notification to the owning proxy, which then raises its public
    /// event.
    /// </summary>
    internal class SounderOutputManagerServiceCallback : ServiceCallbackBase
        , ISounderOutputManagerServiceCallback
    {
        private readonly SounderOutputManagerServiceProxy _sounderOutputManager;

        public SounderOutputManagerServiceCallback(SounderOutputManagerServiceProxy sounderOutputManager)
        {
            _sounderOutputManager = sounderOutputManager;
        }

        public void OutputConfigurationChanged()
        {
            _sounderOutputManager.FireOutputChanges();
        }
    }
}
