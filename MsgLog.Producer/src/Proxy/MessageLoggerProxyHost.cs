/*
 * Wraps a service proxy obtained from ClassFactory, holding the server address and connecting on
 * demand. ConnectToServer replaces the inner proxy and subscribes to its disconnect event. A
 * disconnect, ShutdownProxy or Dispose unsubscribes, shuts the proxy down and drops it; after
 * that, IsProxyOk is false and LogMessage returns false until the next connect.
 */
using Lornevia.WcfUtilities.Intranet;
using Zalrozo.MsgLog.Api.Contracts;
using MsgLog.Producer.Internal;

namespace MsgLog.Producer.Proxy
{
    public class MessageLoggerProxyHost : IMessageLoggerProxy , System.IDisposable, IMessageLoggerProxyHost
    {
        #region fields
        private IMessageLoggerProxy _proxy;
        #endregion

        #region properties

        public string BaseAddress { get; set; }

        #endregion

        #region methods

        
        public void ConnectToServer()
        {
            var proxy = _proxy as IServiceProxy;
            // Detaches from the previous proxy so its disconnect no longer reaches this host.
            if (proxy != null) proxy.DisconnectedFromServer -= DisconnectedFromMsgLogService;

            _proxy = ClassFactory.Get<IMessageLoggerProxy>();
            proxy = _proxy as IServiceProxy;
            // A factory result that is not an IServiceProxy stays in _proxy unconnected, and
            // IsProxyOk reports false for it.
            if (proxy == null) return;
            proxy.ConnectToServer(BaseAddress);
            proxy.DisconnectedFromServer += DisconnectedFromMsgLogService;

        }

        public bool IsProxyOk
        {
            get
            {
                var proxy = _proxy as IServiceProxy;
                if (proxy == null) return false;
                // Healthy means an IServiceProxy whose service is not faulted.
                return !proxy.ServiceIsFaulted;
            }
        }

        public bool LogMessage(MessageInfo message)
        {
            // False when there is no inner proxy or the send fails; the controller treats false as
            // disconnected and stops draining.
            return (_proxy != null) && _proxy.LogMessage(message);
        }

        #region IDisposable 
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing) ShutdownProxy();
        }
        #endregion

        public void ShutdownProxy()
        {
            var proxy = _proxy as IServiceProxy;
            if (proxy != null)
            {
                proxy.DisconnectedFromServer -= DisconnectedFromMsgLogService;
                proxy.Shutdown();
            }
            // Cleared in every case, so IsProxyOk turns false and the next drain reconnects.
            _proxy = null;
        }


        private void DisconnectedFromMsgLogService(IServiceProxy proxy)
        {
            ShutdownProxy();
        }
        #endregion
    }
}
