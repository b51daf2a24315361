/*
 * Base for services controlled through IWcfServiceControl, holding a name and a service manager
 * that subclasses set. LogDebug forwards messages to the manager and drops them silently while
 * none is set. WcfServiceStateChangedEventArgs carries a service status for state-change events.
 */
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public class WcfServiceStateChangedEventArgs : EventArgs
    {
        public WcfServiceStatus WcfServiceStatus { get; set; }
    }
   
    public class WcfServiceBase : IWcfServiceControl
    {
        private IWcfServiceManager _serviceManager;

        public string Name { get; protected set; }
        public IWcfServiceManager ServiceManager
        {
            get
            {
                return _serviceManager;
            }
            protected set
            {
                _serviceManager = value;
            }
        }

        protected void LogDebug(string message, int messageLevel)
        {
            if (_serviceManager != null)
            {
                _serviceManager.LogDebug(message, messageLevel);
            }
        }
    }
}
