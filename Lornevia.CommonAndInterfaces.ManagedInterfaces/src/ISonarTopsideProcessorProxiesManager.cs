using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// The host of the proxies to the sonar server's services; tells when one of them has lost its
    /// server.
    /// </summary>
    public interface ISonarTopsideProcessorProxiesManager
    {
        event EventHandler<EventArgs> SingleProxyDisconnected;
    }
}
