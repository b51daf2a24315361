using System;

namespace Lornevia.WcfUtilities.Intranet
{
    /// <summary>
    /// A client proxy to one service on a server.
    /// </summary>
    public interface IServiceProxy
    {
        /// <summary>
        /// Raised when the connection to the server faults or closes.
        /// </summary>
        event Action<IServiceProxy> DisconnectedFromServer;

        bool ServiceIsFaulted { get; }

        /// <summary>
        /// Connects to the service at the base address "host:port".
        /// </summary>
        void ConnectToServer(string baseAddress);

        void Shutdown();
    }
}
