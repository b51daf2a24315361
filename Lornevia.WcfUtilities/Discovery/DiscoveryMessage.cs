using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Lornevia.WcfUtilities.Discovery
{
    /// <summary>
    /// The discovery messages that servers and DiscoveryControllers exchange over UDP multicast:
    /// Hello and Bye announce a service endpoint, Probe asks for the endpoints of a contract and
    /// ProbeMatch answers the prober. Mono's WCF discovery (System.ServiceModel.Discovery) fails
    /// here: a ServiceHost refuses a UdpDiscoveryEndpoint and sending an announcement throws, so
    /// this library carries the same four messages itself.
    /// </summary>
    internal class DiscoveryMessage
    {
        internal const string Hello = "Hello";
        internal const string Bye = "Bye";
        internal const string Probe = "Probe";
        internal const string ProbeMatch = "ProbeMatch";

        internal static readonly IPEndPoint MulticastEndPoint = new IPEndPoint(IPAddress.Parse("239.255.255.250"), 3703);

        /// <summary>
        /// The interface the discovery group is joined and sent on: this machine's loopback, so the
        /// messages never leave it.
        /// </summary>
        internal static readonly IPAddress InterfaceAddress = IPAddress.Loopback;

        internal string Kind;
        internal string Contract;
        internal string Scope;
        internal string Address;

        /// <summary>
        /// True when an endpoint of a contract in a service scope is wanted by a search for the
        /// contract within a scope (any scope when empty).
        /// </summary>
        internal static bool Matches(string endpointContract, string endpointScope, string wantedContract, string wantedScope)
        {
            return endpointContract == wantedContract && (string.IsNullOrEmpty(wantedScope) || endpointScope == wantedScope);
        }

        internal byte[] ToBytes()
        {
            return Encoding.UTF8.GetBytes(Kind + "\n" + Contract + "\n" + Scope + "\n" + Address);
        }

        /// <summary>
        /// The message in the datagram, or null when it is none.
        /// </summary>
        internal static DiscoveryMessage Parse(byte[] datagram)
        {
            string[] parts = Encoding.UTF8.GetString(datagram).Split('\n');
            if (parts.Length != 4)
            {
                return null;
            }
            return new DiscoveryMessage { Kind = parts[0], Contract = parts[1], Scope = parts[2], Address = parts[3] };
        }

        /// <summary>
        /// A UDP client that receives the discovery multicast group, beside any others on this
        /// machine.
        /// </summary>
        internal static UdpClient CreateMulticastListener()
        {
            var client = new UdpClient { ExclusiveAddressUse = false };
            client.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            client.Client.Bind(new IPEndPoint(IPAddress.Any, MulticastEndPoint.Port));
            client.JoinMulticastGroup(MulticastEndPoint.Address, InterfaceAddress);
            return client;
        }

        /// <summary>
        /// A UDP client that sends to the discovery group on the discovery interface.
        /// </summary>
        internal static UdpClient CreateSender()
        {
            var client = new UdpClient(new IPEndPoint(IPAddress.Any, 0));
            client.Client.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastInterface, InterfaceAddress.GetAddressBytes());
            return client;
        }

        /// <summary>
        /// Receives datagrams on a background thread until the client is closed. The receive
        /// times out now and then, because Mono's Close does not end a blocked Receive.
        /// </summary>
        internal static void StartReceiving(UdpClient client, Action<DiscoveryMessage, IPEndPoint> received)
        {
            client.Client.ReceiveTimeout = 500;
            var thread = new System.Threading.Thread(() =>
            {
                while (true)
                {
                    try
                    {
                        var sender = new IPEndPoint(IPAddress.Any, 0);
                        DiscoveryMessage message = Parse(client.Receive(ref sender));
                        if (message != null)
                        {
                            received(message, sender);
                        }
                    }
                    catch (ObjectDisposedException)
                    {
                        return;
                    }
                    catch (SocketException)
                    {
                        if (client.Client == null)
                        {
                            return;
                        }
                    }
                    catch (Exception e)
                    {
                        WcfUtilitiesModule.LogDebug("Discovery", "Discovery message failed: " + e.Message, 0);
                    }
                }
            }) { IsBackground = true, Name = "Discovery" };
            thread.Start();
        }
    }
}
