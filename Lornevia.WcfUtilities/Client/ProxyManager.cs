using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Lornevia.WcfUtilities.Intranet;

namespace Lornevia.WcfUtilities.Client
{
    /// <summary>
    /// Creates every [ServiceProxyBehavior] class of the given proxy libraries (a class that derives
    /// from an abstract one so marked counts too), connects each to
    /// the server's base address and tells when one of them loses its server.
    /// </summary>
    public class ProxyManager
    {
        private readonly List<object> _proxies = new List<object>();

        /// <summary>
        /// Raised with the proxy as sender when one proxy is disconnected from its server.
        /// </summary>
        public event EventHandler<EventArgs> SingleProxyDisconnected;

        /// <summary>
        /// The open proxies.
        /// </summary>
        public IEnumerable<object> Proxies
        {
            get { lock (_proxies) { return _proxies.ToList(); } }
        }

        /// <summary>
        /// Loads each library by file name from the application's folder, creates its proxies and
        /// connects them. A library or proxy that fails is logged and skipped.
        /// </summary>
        public void OpenProxies(string baseAddress, IEnumerable<string> proxyDlls)
        {
            foreach (string proxyDll in proxyDlls)
            {
                Assembly assembly;
                try
                {
                    assembly = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, proxyDll));
                }
                catch (Exception e)
                {
                    Log("Failed to load proxy library " + proxyDll + ": " + e.Message, 0);
                    continue;
                }
                foreach (Type proxyType in assembly.GetTypes().Where(t => !t.IsAbstract && t.IsDefined(typeof(ServiceProxyBehaviorAttribute), true)))
                {
                    try
                    {
                        var proxy = (IServiceProxy)Activator.CreateInstance(proxyType);
                        proxy.ConnectToServer(baseAddress);
                        proxy.DisconnectedFromServer += ProxyDisconnectedFromServer;
                        lock (_proxies)
                        {
                            _proxies.Add(proxy);
                        }
                    }
                    catch (Exception e)
                    {
                        Log("Failed to open " + proxyType.Name + ": " + e.Message, 0);
                    }
                }
            }
        }

        /// <summary>
        /// The first open proxy that is of the requested type, or null.
        /// </summary>
        public object GetService(Type serviceType)
        {
            return Proxies.FirstOrDefault(serviceType.IsInstanceOfType);
        }

        /// <summary>
        /// Shuts every proxy down and forgets them. When their server has gone (its Bye), each
        /// proxy is told disconnected first, as its channel's fault would (under Mono the channel
        /// does not fault), and the shutdown, which waits on the gone server, runs on a pool
        /// thread, so that the caller (the discovery thread) can take the server's next Hello.
        /// </summary>
        public void CloseProxies(bool serverGone = false)
        {
            List<object> proxies;
            lock (_proxies)
            {
                proxies = _proxies.ToList();
                _proxies.Clear();
            }
            if (serverGone)
            {
                proxies.ForEach(proxy => SingleProxyDisconnected?.Invoke(proxy, EventArgs.Empty));
                System.Threading.ThreadPool.QueueUserWorkItem(state => Shutdown(proxies));
                return;
            }
            Shutdown(proxies);
        }

        private void Shutdown(List<object> proxies)
        {
            foreach (IServiceProxy proxy in proxies)
            {
                proxy.DisconnectedFromServer -= ProxyDisconnectedFromServer;
                try
                {
                    proxy.Shutdown();
                }
                catch (Exception e)
                {
                    Log("Failed to shut down " + proxy.GetType().Name + ": " + e.Message, 0);
                }
            }
        }

        private void ProxyDisconnectedFromServer(IServiceProxy proxy)
        {
            SingleProxyDisconnected?.Invoke(proxy, EventArgs.Empty);
        }

        private static void Log(string message, int messageLevel)
        {
            WcfUtilitiesModule.LogDebug("ProxyManager", message, messageLevel);
        }
    }
}
