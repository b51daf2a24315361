// Stand-in for the message-log product's service process (a host): a component that ComponentManager
// creates from the configuration and that opens the stand-in MessageLoggerService with the project's
// ServiceManager, so that it is announced and discovered within the scope like the real service.
using System;
using System.IO;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.WcfUtilities.Server;

namespace Lornevia.MsgLogStandIns
{
    /// <summary>
    /// Opens the message log service at BaseAddress ("host:port", 127.0.0.1:22120 when not set)
    /// within the discovery scope net.tcp://Scope (the machine name when not set) on Start and
    /// closes it on Stop.
    /// </summary>
    public class MessageLogServiceHost : IComponentRunControl
    {
        private readonly ServiceManager _serviceManager = new ServiceManager();
        private string _baseAddress;
        private string _scope;

        public bool LoadConfiguration(IHierarchicalParameterStg stg)
        {
            _baseAddress = stg.GetValue("BaseAddress", "127.0.0.1:22120");
            _scope = stg.GetValue("Scope", string.Empty);
            return true;
        }

        public bool AcquireServices(IServiceProvider integrator)
        {
            return true;
        }

        public bool Start()
        {
            string scope = string.IsNullOrEmpty(_scope) ? Environment.MachineName : _scope;
            _serviceManager.OpenServices(_baseAddress, new[] { Path.GetFileName(GetType().Assembly.Location) }, new Uri("net.tcp://" + scope));
            return true;
        }

        public bool Stop()
        {
            _serviceManager.CloseServices();
            return true;
        }

        public bool ReleaseServices()
        {
            return true;
        }
    }
}
