using System.ServiceModel;
using Lornevia.WcfUtilities.Base;

namespace Lornevia.WcfUtilities.Intranet
{
    /// <summary>
    /// A client proxy to a service of contract T on the intranet: asks the service directory at a
    /// base address "host:port" for the service's endpoint and connects to it over net.tcp.
    /// </summary>
    public abstract class IntranetProxyBase<T> : ProxyBase<T> where T : class
    {
        /// <summary>
        /// Connects to the duplex service at the base address; the callback object receives the
        /// server's callbacks.
        /// </summary>
        protected void Initialize(object callback, string baseAddress)
        {
            var address = new EndpointAddress(WcfUtilitiesModule.ResolveEndpointUri(baseAddress, typeof(T)));
            OpenChannel(new DuplexChannelFactory<T>(new InstanceContext(callback), WcfUtilitiesModule.CreateBinding(), address));
        }

        /// <summary>
        /// Connects to the service at the base address.
        /// </summary>
        protected void Initialize(string baseAddress)
        {
            var address = new EndpointAddress(WcfUtilitiesModule.ResolveEndpointUri(baseAddress, typeof(T)));
            OpenChannel(new ChannelFactory<T>(WcfUtilitiesModule.CreateBinding(), address));
        }
    }
}
