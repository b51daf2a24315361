/*
 * Callbacks a service client receives on disconnection, on errors, and on reconnection. The
 * reconnect call passes the service proxy.
 */
using System;
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Summary description for IServiceClientCallback.
    /// </summary>
    [ComVisible(true),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IServiceClientCallback
    {
        void NotifyDisconnected(String theInfo);
        void NotifyError(String theErrorInfo);
        void NotifyReconnected(IServiceProxy service);
    }
}
