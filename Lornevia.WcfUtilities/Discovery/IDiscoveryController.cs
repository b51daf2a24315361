using System;
using System.ServiceModel;

namespace Lornevia.WcfUtilities.Discovery
{
    /// <summary>
    /// Finds the services of a contract within a scope and follows their online and offline
    /// announcements.
    /// </summary>
    public interface IDiscoveryController
    {
        event Action<EndpointAddress> ServiceOnline;

        event Action<EndpointAddress> ServiceOffline;

        void Discover<T>(Uri scope = null);
    }
}
