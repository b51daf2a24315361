/*
 * Raises an event when a WCF server's connection state changes.
 */
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IWcfServiceDiscovery
    {
        event EventHandler<WcfServiceStateChangedEventArgs> ServerConnectionChange;
    }
}
