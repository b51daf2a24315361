/*
 * Base class for a component that hosts service proxies. It registers a DebugMessageLevel
 * parameter, loads it from and writes it back to configuration, and sets up message logging and
 * the WCF utilities once per process. OnStart and StartAsync both open proxies on a thread-pool
 * thread and return at once. Subclasses supply opening, closing and lookup, while the public
 * lookup members wrap them, log any exception at debug level and return null. The callback stored
 * by StartAsync is fired once, when a subclass calls NotifyProxiesStarted.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.WcfUtilities;

namespace SonarTopsideProxiesHost
{
    // The message-log client API's namespace MsgLog (StatusMsgPublisherProxyHost) would hide this class.
    using MsgLog = Lornevia.CommonAndInterfaces.Utility.Logging.MsgLog;

    /// <summary>
    /// An abstract base class containing functionality for a class that host proxies to sonar services.
    /// Uses Template Method Design Pattern for DoOpenProxies, DoCloseProxies and DoQueryServiceByIid.
    /// Implements IComponentGroupManager so that that a ComponentGroupManager can connect to it.
    /// </summary>
    public abstract class ProxyHostBase : ParameterProviderComponent, IAsyncComponentStartup, IComponentGroupManager
    {
        private IAsyncComponentStartupCompletionCallback _startupCompletionCallback;
        /// <summary>
        /// Static, so all instances in the process share it; only the first one to acquire services
        /// initializes the logger and the WCF utilities.
        /// </summary>
        private static bool _loggerInitialized;

        private readonly IntParameter _debugMessageLevel = new IntParameter();

        internal ProxyHostBase()
        {
            // The default of 0 lets only messages logged at level 0 pass LogDebug.
            Add(_debugMessageLevel.Initialize("DebugMessageLevel",
                "Controls the output of debug info from the WCF services, 0=off, 1=some, 2=more, 10=verbose", 0));
            _debugMessageLevel.ValueChanged += DebugMessageLevelChanged;
        }

        protected override bool OnLoadConfiguration()
        {
            // The stored value wins; the current value is the fallback when no entry is stored.
            if (ConfigStg != null)
                _debugMessageLevel.Value = ConfigStg.GetValue(_debugMessageLevel.Name, _debugMessageLevel.Value);

            return base.OnLoadConfiguration();
        }

        protected override bool OnAcquireServices()
        {
            try
            {
                var result = base.OnAcquireServices();

                // Only initialize once since we may have more than one of these
                if (!_loggerInitialized)
                {
                    _loggerInitialized = true;

                    // MsgLog is initialized before the WCF utilities get delegates that log
                    // through it.
                    MsgLog.Initialize(Integrator);
                    InitWcfUtilities();
                }
                return result;
            }
            catch (Exception e)
            {
                // Any exception, including one from the base call, makes acquisition report false.
                MsgLog.LogDebugMessage("Exception in ProxyHostBase.OnAcquireServices: " + e.Message);
                return false;
            }
        }

        // Async discovery of the Sonar Services
        protected override bool OnStart()
        {
            // Returning true does not mean proxies exist yet; they are opened on a pool thread.
            ThreadPool.QueueUserWorkItem((state) => DoOpenProxies());
            return true;
        }

        protected override bool OnStop()
        {
            _debugMessageLevel.ValueChanged -= DebugMessageLevelChanged;
            // Closing runs on the stopping thread, before the base stop.
            DoCloseProxies();
            return base.OnStop();
        }

        protected abstract void DoOpenProxies();
        protected abstract void DoCloseProxies();
        protected abstract object DoQueryServiceByIid(Guid riid);
        protected abstract object DoGetServiceByType(Type serviceType);
        protected abstract List<object> DoGetComponents();

        #region Implementation of IComponentGroupManager

        public bool StartAsync(IAsyncComponentStartupCompletionCallback callback)
        {
            // The callback is kept until NotifyProxiesStarted; a second call before then replaces
            // it.
            _startupCompletionCallback = callback;
            ThreadPool.QueueUserWorkItem((state) => DoOpenProxies());
            return true;
        }

        public object GetServiceByGuid(ref Guid riid)
        {
            try
            {
                // Callers get null both when nothing matches and when the subclass throws.
                return DoQueryServiceByIid(riid);
            }
            catch (Exception e)
            {
                LogDebug($"ProxyHostBase.GetServiceByGuid, exception:{e.Message}");
            }
            return null;
        }

        public object GetServiceByType(Type serviceType)
        {
            try
            {
                return DoGetServiceByType(serviceType);
            }
            catch (Exception e)
            {
                LogDebug($"ProxyHostBase.GetServiceByType, exception:{e.Message}");
            }
            return null;
        }

        public List<object> Components
        {
            get
            {
                try
                {
                    // A failure yields null, unlike an empty list that the subclass may return.
                    return DoGetComponents();
                }
                catch (Exception e)
                {
                    LogDebug($"ProxyHostBase.Components, exception:{e.Message}");
                }
                return null;
            }
        }

        #endregion

        protected void NotifyProxiesStarted()
        {
            _startupCompletionCallback?.NotifyComponentStartupFinished(true);
            // Clearing it makes later notifications do nothing until StartAsync stores a new
            // callback.
            _startupCompletionCallback = null;
        }

        protected void LogDebug(string message, int messageLevel = 0)
        {
            // For example, with the level set to 1, messages at levels 0 and 1 are logged and a
            // message at level 2 is dropped; passing messages are always written with level 0.
            if (_debugMessageLevel >= messageLevel)
                MsgLog.LogDebugMessage(message, 0);
        }

        protected void LogWarning(string source, string message, string messageIdentifier)
        {
            MsgLog.LogMessageByID(messageIdentifier, source, MsgLog.msgTypeWarning, message, string.Empty, 0);
        }

        protected void LogError(string source, string message, string messageIdentifier)
        {
            MsgLog.LogMessageByID(messageIdentifier, source, MsgLog.msgTypeError, message, string.Empty, 0);
        }

        private void DebugMessageLevelChanged(int parameterValue, ulong time)
        {
            // Persisting the new value means the next OnLoadConfiguration reads it back.
            ConfigStg.SetValue(_debugMessageLevel.Name, _debugMessageLevel.Value);
        }

        private void InitWcfUtilities()
        {
            // The source argument is dropped, so WCF debug output goes through the same
            // DebugMessageLevel filter as this host's own messages.
            WcfUtilitiesModule.DebugMsgLogger = (source, message, messageLevel) => LogDebug(message, messageLevel);
            WcfUtilitiesModule.WarningMsgLogger = LogWarning;
            WcfUtilitiesModule.ErrorMsgLogger = LogError;
            WcfUtilitiesModule.ServiceProvider = Integrator;
        }

    }
}
