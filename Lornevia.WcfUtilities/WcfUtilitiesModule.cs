using System;

namespace Lornevia.WcfUtilities
{
    /// <summary>
    /// Module-wide settings of the WCF utilities: the service provider that services and proxies
    /// locate their backends through, and the loggers their messages go to.
    /// </summary>
    public static class WcfUtilitiesModule
    {
        /// <summary>
        /// The integrator of the hosting component; ServiceBase.LocateService asks it.
        /// </summary>
        public static IServiceProvider ServiceProvider { get; set; }

        /// <summary>
        /// Debug messages: source, message, message level.
        /// </summary>
        public static Action<string, string, int> DebugMsgLogger { get; set; }

        /// <summary>
        /// Warnings: source, message, message identifier.
        /// </summary>
        public static Action<string, string, string> WarningMsgLogger { get; set; }

        /// <summary>
        /// Errors: source, message, message identifier.
        /// </summary>
        public static Action<string, string, string> ErrorMsgLogger { get; set; }

        /// <summary>
        /// Writes a debug message through DebugMsgLogger when one is set.
        /// </summary>
        internal static void LogDebug(string source, string message, int messageLevel)
        {
            DebugMsgLogger?.Invoke(source, message, messageLevel);
        }

        /// <summary>
        /// Raises the thread pool's minimum; a process calls it before it opens services or proxies.
        /// Under Mono each service listener (one a contract) holds a pool thread in its accept, and
        /// the pool grows past its minimum (the processor count) only slowly, which holds calls,
        /// callbacks and pool timers (the own ship's navigation push) back for seconds.
        /// </summary>
        public static void RaisePoolThreads()
        {
            System.Threading.ThreadPool.SetMinThreads(64, 64);
        }

        /// <summary>
        /// The binding of every service and proxy: net.tcp without transport security. A call,
        /// an open and a close time out after five seconds: under Mono a call to a server that has
        /// gone away does not fail but waits for the send timeout, and an open that meets a server
        /// shutting down waits for the open timeout.
        /// </summary>
        internal static System.ServiceModel.NetTcpBinding CreateBinding()
        {
            TimeSpan timeout = TimeSpan.FromSeconds(5);
            return new System.ServiceModel.NetTcpBinding(System.ServiceModel.SecurityMode.None) { SendTimeout = timeout, OpenTimeout = timeout, CloseTimeout = timeout };
        }

        /// <summary>
        /// The address of the service directory at a base address "host:port".
        /// </summary>
        internal static Uri CreateDirectoryUri(string baseAddress)
        {
            return new Uri("net.tcp://" + baseAddress + "/ServiceDirectory");
        }

        /// <summary>
        /// Asks the service directory at the base address for the endpoint address of a contract.
        /// Mono's listener can miss a connection that arrives while it re-arms its accept, as a
        /// proxy host's lookups one after another do, and Mono's client then waits for the server's
        /// answer to its preamble without a timeout: a lookup not answered within the binding's
        /// timeout is aborted and asked again, and the new connection wakes the listener.
        /// </summary>
        internal static Uri ResolveEndpointUri(string baseAddress, Type contract)
        {
            System.ServiceModel.NetTcpBinding binding = CreateBinding();
            string address = null;
            for (int attempt = 1; ; attempt++)
            {
                var factory = new System.ServiceModel.ChannelFactory<Contracts.IServiceDirectory>(binding,
                    new System.ServiceModel.EndpointAddress(CreateDirectoryUri(baseAddress)));
                var lookup = System.Threading.Tasks.Task.Run(() => factory.CreateChannel().GetServiceAddress(contract.FullName));
                bool answered = ((IAsyncResult)lookup).AsyncWaitHandle.WaitOne(binding.SendTimeout);
                // Answered or not, the channel is aborted, because closing a net.tcp session
                // channel under Mono waits about ten seconds.
                factory.Abort();
                if (answered)
                {
                    address = lookup.GetAwaiter().GetResult();
                    break;
                }
                if (attempt == 3)
                {
                    throw new TimeoutException("The service directory at " + baseAddress + " did not answer");
                }
            }
            if (address == null)
            {
                throw new System.ServiceModel.EndpointNotFoundException("No service for " + contract.FullName + " at " + baseAddress);
            }
            return new Uri(address);
        }
    }
}
