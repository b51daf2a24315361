using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel;
using Lornevia.WcfUtilities.Contracts;
using Lornevia.WcfUtilities.Discovery;
using Lornevia.WcfUtilities.Intranet;

namespace Lornevia.WcfUtilities.Server
{
    /// <summary>
    /// Opens every [IntranetServiceBehavior] service class of the given service libraries for a
    /// base address "host:port": each service contract gets a net.tcp endpoint on a free port of
    /// the host, and the service directory at the base address tells clients where. The
    /// discoverable ones are announced within a scope. CloseServices closes them all again.
    /// </summary>
    public class ServiceManager
    {
        /// <summary>
        /// How long closing a service host may take before it is aborted (under Mono a session
        /// whose client is gone keeps its host from closing).
        /// </summary>
        private static readonly TimeSpan CloseTimeout = TimeSpan.FromSeconds(2);

        private readonly List<ServiceHost> _serviceHosts = new List<ServiceHost>();
        private ServiceDirectory _directory;
        private ServiceAnnouncer _announcer;

        /// <summary>
        /// The open service hosts.
        /// </summary>
        public IEnumerable<ServiceHost> ServiceHosts
        {
            get { lock (_serviceHosts) { return _serviceHosts.ToList(); } }
        }

        /// <summary>
        /// Loads each library by file name from the application's folder and opens its services.
        /// A library or service that fails is logged and skipped.
        /// </summary>
        public void OpenServices(string baseAddress, IEnumerable<string> serviceDlls, Uri scopeUri)
        {
            _directory = new ServiceDirectory();
            _announcer = new ServiceAnnouncer();
            foreach (string serviceDll in serviceDlls)
            {
                Assembly assembly;
                try
                {
                    assembly = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, serviceDll));
                }
                catch (Exception e)
                {
                    Log("Failed to load service library " + serviceDll + ": " + e.Message, 0);
                    continue;
                }
                foreach (Type serviceType in assembly.GetTypes())
                {
                    var behavior = (IntranetServiceBehaviorAttribute)Attribute.GetCustomAttribute(serviceType, typeof(IntranetServiceBehaviorAttribute));
                    if (behavior != null)
                    {
                        OpenService(serviceType, behavior.Discoverable, baseAddress, scopeUri);
                    }
                }
            }

            var directoryHost = new ServiceHost(_directory);
            RaiseThrottle(directoryHost);
            directoryHost.AddServiceEndpoint(typeof(IServiceDirectory), WcfUtilitiesModule.CreateBinding(), WcfUtilitiesModule.CreateDirectoryUri(baseAddress));
            directoryHost.Open();
            lock (_serviceHosts)
            {
                _serviceHosts.Add(directoryHost);
            }
            _announcer.Open();
        }

        /// <summary>
        /// Says that the discoverable services go offline and closes every open service host.
        /// </summary>
        public void CloseServices()
        {
            if (_announcer != null)
            {
                _announcer.Dispose();
                _announcer = null;
            }
            List<ServiceHost> serviceHosts;
            lock (_serviceHosts)
            {
                serviceHosts = _serviceHosts.ToList();
                _serviceHosts.Clear();
            }
            foreach (ServiceHost serviceHost in serviceHosts)
            {
                try
                {
                    serviceHost.Close(CloseTimeout);
                }
                catch (Exception e)
                {
                    Log("Failed to close " + serviceHost.Description.Name + ": " + e.Message, 0);
                    serviceHost.Abort();
                }
            }
        }

        private void OpenService(Type serviceType, bool discoverable, string baseAddress, Uri scopeUri)
        {
            try
            {
                var serviceHost = new ServiceHost(serviceType);
                RaiseThrottle(serviceHost);
                var serviceBehavior = serviceHost.Description.Behaviors.Find<ServiceBehaviorAttribute>();
                serviceBehavior.InstanceContextMode = InstanceContextMode.PerSession;
                serviceBehavior.ConcurrencyMode = ConcurrencyMode.Multiple;
                serviceBehavior.IncludeExceptionDetailInFaults = true;

                string host = baseAddress.Split(':')[0];
                var addresses = new Dictionary<Type, Uri>();
                foreach (Type contract in serviceType.GetInterfaces().Where(i => i.IsDefined(typeof(ServiceContractAttribute), false)))
                {
                    var address = new Uri("net.tcp://" + host + ":" + FreePort() + "/" + contract.FullName);
                    serviceHost.AddServiceEndpoint(contract, WcfUtilitiesModule.CreateBinding(), address);
                    addresses.Add(contract, address);
                }

                serviceHost.Open();
                lock (_serviceHosts)
                {
                    _serviceHosts.Add(serviceHost);
                }
                foreach (KeyValuePair<Type, Uri> address in addresses)
                {
                    _directory.Add(address.Key.FullName, address.Value.ToString());
                    if (discoverable)
                    {
                        _announcer.Add(address.Key, scopeUri, new Uri("net.tcp://" + baseAddress + "/" + address.Key.FullName));
                    }
                }
                Log("Opened " + serviceType.Name + (discoverable ? " (discoverable)" : ""), 1);
            }
            catch (Exception e)
            {
                Log("Failed to open " + serviceType.Name + ": " + e.Message, 0);
            }
        }

        /// <summary>
        /// Mono's service host accepts no new session while ten are open (its defaults: ten sessions,
        /// sixteen calls), and the session of a client that aborts its channel, as a directory lookup
        /// does, stays counted: the eleventh lookup of a proxy host's pass would wait in its open.
        /// The host gets the limits of .NET 4 instead.
        /// </summary>
        private static void RaiseThrottle(ServiceHost serviceHost)
        {
            serviceHost.Description.Behaviors.Add(new System.ServiceModel.Description.ServiceThrottlingBehavior
            {
                MaxConcurrentCalls = 16 * Environment.ProcessorCount,
                MaxConcurrentSessions = 100 * Environment.ProcessorCount
            });
        }

        /// <summary>
        /// A TCP port that is free at the moment.
        /// </summary>
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Any, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static void Log(string message, int messageLevel)
        {
            WcfUtilitiesModule.LogDebug("ServiceManager", message, messageLevel);
        }
    }
}
