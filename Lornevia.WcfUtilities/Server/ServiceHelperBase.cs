using System;

namespace Lornevia.WcfUtilities.Server
{
    /// <summary>
    /// Logging and backend lookup for the service classes and their helpers.
    /// </summary>
    public abstract class ServiceHelperBase
    {
        /// <summary>
        /// The backend of type T from the integrator (WcfUtilitiesModule.ServiceProvider), or
        /// null when there is none.
        /// </summary>
        protected T LocateService<T>() where T : class
        {
            IServiceProvider provider = WcfUtilitiesModule.ServiceProvider;
            return provider == null ? null : provider.GetService(typeof(T)) as T;
        }

        protected void LogMessage(string message)
        {
            LogMessage(message, 0);
        }

        protected void LogMessage(string message, int messageLevel)
        {
            WcfUtilitiesModule.LogDebug(GetType().Name, message, messageLevel);
        }

        /// <summary>
        /// Logs a method call at the verbose level.
        /// </summary>
        protected void LogMethodCallInfo(string message)
        {
            LogMessage(message, 10);
        }
    }
}
