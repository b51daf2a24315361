/*
 * Announces the endpoints recorded by Add, which must be called before Open. Open starts a
 * multicast listener that answers probes and then multicasts Hello for each record. Dispose
 * multicasts Bye and closes both sockets. Every datagram is a fresh message that copies a record's
 * contract, scope and address and sets the kind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace Lornevia.WcfUtilities.Discovery
{
    /// <summary>
    /// Announces a server's discoverable service endpoints: Hello when they open, a ProbeMatch to
    /// each prober of their contract, Bye when they close.
    /// </summary>
    internal class ServiceAnnouncer : IDisposable
    {
        /// <summary>
        /// These are templates: Kind is never set on them, because SendMessage supplies it.
        /// </summary>
        private readonly List<DiscoveryMessage> _endpoints = new List<DiscoveryMessage>();
        private UdpClient _listener;
        private UdpClient _sender;

        internal void Add(Type contract, Uri scope, Uri address)
        {
            // A null scope is stored as an empty string, so Matches and the datagram always get a
            // string.
            _endpoints.Add(new DiscoveryMessage { Contract = contract.FullName, Scope = scope == null ? "" : scope.ToString(), Address = address.ToString() });
        }

        /// <summary>
        /// Starts answering probes and says Hello for every endpoint.
        /// </summary>
        internal void Open()
        {
            // With no endpoints no socket is opened, and Dispose, finding a null sender, does
            // nothing.
            if (_endpoints.Count == 0)
            {
                return;
            }
            _sender = DiscoveryMessage.CreateSender();
            _listener = DiscoveryMessage.CreateMulticastListener();
            // Listening starts before Hello goes out.
            DiscoveryMessage.StartReceiving(_listener, ProbeReceived);
            Send(DiscoveryMessage.Hello, DiscoveryMessage.MulticastEndPoint);
        }

        /// <summary>
        /// Says Bye for every endpoint and stops answering probes.
        /// </summary>
        public void Dispose()
        {
            // Makes Dispose a no-op when Open sent nothing, and on a second call, because the
            // sender is nulled last.
            if (_sender == null)
            {
                return;
            }
            // Bye goes out first because Send needs the still-open sender.
            Send(DiscoveryMessage.Bye, DiscoveryMessage.MulticastEndPoint);
            _listener.Close();
            _sender.Close();
            _sender = null;
        }

        private void ProbeReceived(DiscoveryMessage probe, IPEndPoint prober)
        {
            // Every kind but Probe is ignored.
            if (probe.Kind != DiscoveryMessage.Probe)
            {
                return;
            }
            foreach (DiscoveryMessage endpoint in _endpoints.Where(e => DiscoveryMessage.Matches(e.Contract, e.Scope, probe.Contract, probe.Scope)))
            {
                // Replies go unicast to the prober's own endpoint, one ProbeMatch per matching
                // record.
                SendMessage(DiscoveryMessage.ProbeMatch, endpoint, prober);
            }
        }

        private void Send(string kind, IPEndPoint target)
        {
            foreach (DiscoveryMessage endpoint in _endpoints)
            {
                SendMessage(kind, endpoint, target);
            }
        }

        private void SendMessage(string kind, DiscoveryMessage endpoint, IPEndPoint target)
        {
            byte[] datagram = new DiscoveryMessage { Kind = kind, Contract = endpoint.Contract, Scope = endpoint.Scope, Address = endpoint.Address }.ToBytes();
            try
            {
                _sender.Send(datagram, datagram.Length, target);
            }
            catch (Exception e)
            {
                // The failure is logged and swallowed, so one endpoint's failed send does not stop
                // the rest of Send's loop.
                WcfUtilitiesModule.LogDebug("ServiceAnnouncer", kind + " for " + endpoint.Contract + " failed: " + e.Message, 0);
            }
        }
    }
}
