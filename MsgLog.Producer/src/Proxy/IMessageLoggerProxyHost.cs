using System;

namespace MsgLog.Producer.Proxy
{
    /// <summary>
    /// Holds the connection to the message log service at a base address "host:port".
    /// </summary>
    public interface IMessageLoggerProxyHost : IMessageLoggerProxy, IDisposable
    {
        string BaseAddress { get; set; }

        bool IsProxyOk { get; }

        void ConnectToServer();

        void ShutdownProxy();
    }
}
