/*
 * Defines a two-interface COM handshake for asynchronous startup. The caller passes a completion
 * callback to StartAsync, and the component reports success or failure through
 * NotifyComponentStartupFinished.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    using System;
    using System.Runtime.InteropServices;

    #region Interface IAsyncComponentStartup

    [Guid("638AB3AD-A241-490B-A9FB-715EFFAB27BC")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(true)]
    public interface IAsyncComponentStartup
    {
        /// <summary>
        /// The immediate boolean result and the startedOk flag later passed to the callback are two
        /// distinct outcomes.
        /// </summary>
        bool StartAsync(IAsyncComponentStartupCompletionCallback callback);
    }

    #endregion

    #region Interface IAsyncComponentStartupCompletionCallback

    [Guid("4DFC519F-481E-49D3-A8D8-0768856BEE87")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(true)]
    public interface IAsyncComponentStartupCompletionCallback
    {
        void NotifyComponentStartupFinished(bool startedOk);
    }
    #endregion
}
