/*
 * Maps contract full names to endpoint address strings: ServiceManager adds one as it opens each
 * service, and clients look them up through IServiceDirectory.
 */
using System.Collections.Generic;
using System.ServiceModel;
using Lornevia.WcfUtilities.Contracts;

namespace Lornevia.WcfUtilities.Server
{
    /// <summary>
    /// The service directory of the services that a ServiceManager has opened.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    internal class ServiceDirectory : IServiceDirectory
    {
        private readonly Dictionary<string, string> _addresses = new Dictionary<string, string>();

        internal void Add(string contractName, string address)
        {
            // One instance serves all calls concurrently, so reads and writes share this lock.
            lock (_addresses)
            {
                // A repeated contract name overwrites, so the last service added wins.
                _addresses[contractName] = address;
            }
        }

        public string GetServiceAddress(string contractName)
        {
            lock (_addresses)
            {
                string address;
                // An unknown name gives null, which ResolveEndpointUri turns into an
                // EndpointNotFoundException.
                return _addresses.TryGetValue(contractName, out address) ? address : null;
            }
        }
    }
}
