using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;

namespace Lornevia.WcfUtilities.Discovery
{
    /// <summary>
    /// Follows the Hello and Bye announcements of the services of a contract and probes for those
    /// already online; ServiceOnline and ServiceOffline give their endpoint addresses.
    /// </summary>
    public class DiscoveryController : IDiscoveryController, IDisposable
    {
        private UdpClient _announcementListener;
        private UdpClient _probeClient;
        private string _contract;
        private string _scope;

        public event Action<EndpointAddress> ServiceOnline;

        public event Action<EndpointAddress> ServiceOffline;

        /// <summary>
        /// Starts listening for announcements of contract T within the scope (any scope when
        /// null) and probes for the services already online.
        /// </summary>
        public void Discover<T>(Uri scope = null)
        {
            _contract = typeof(T).FullName;
            _scope = scope == null ? null : scope.ToString();

            _announcementListener = DiscoveryMessage.CreateMulticastListener();
            DiscoveryMessage.StartReceiving(_announcementListener, MessageReceived);

            _probeClient = DiscoveryMessage.CreateSender();
            DiscoveryMessage.StartReceiving(_probeClient, MessageReceived);
            byte[] probe = new DiscoveryMessage { Kind = DiscoveryMessage.Probe, Contract = _contract, Scope = _scope, Address = "" }.ToBytes();
            _probeClient.Send(probe, probe.Length, DiscoveryMessage.MulticastEndPoint);
        }

        public void Dispose()
        {
            if (_announcementListener != null)
            {
                _announcementListener.Close();
                _announcementListener = null;
            }
            if (_probeClient != null)
            {
                _probeClient.Close();
                _probeClient = null;
            }
        }

        private void MessageReceived(DiscoveryMessage message, IPEndPoint sender)
        {
            if (!DiscoveryMessage.Matches(message.Contract, message.Scope, _contract, _scope))
            {
                return;
            }
            if (message.Kind == DiscoveryMessage.Hello || message.Kind == DiscoveryMessage.ProbeMatch)
            {
                ServiceOnline?.Invoke(new EndpointAddress(message.Address));
            }
            else if (message.Kind == DiscoveryMessage.Bye)
            {
                ServiceOffline?.Invoke(new EndpointAddress(message.Address));
            }
        }
    }
}
