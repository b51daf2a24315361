/*
 * Subscribes to the transceiver manager's channel list and, each time that list changes, compares
 * it with the channels already followed. Gone channels are unsubscribed and their values dropped;
 * new channels get a proxy for "item/channel/path". Each channel proxy converts its values to T,
 * stores them under a lock and then raises Change. Unsubscribe tears down both levels of
 * subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;

namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
    /// <summary>
    /// Follows one parameter ("item/channel/parameterPath") of every transceiver channel. The channel
    /// list comes from the transceiver manager's channel parameter; Values holds the latest value
    /// of each channel that has sent one, and Change is raised after each value.
    /// </summary>
    public class AllChannelParametersTracker<T>
    {
        private readonly IParameterServerDN _parameterServer;
        private readonly string _itemName;
        private readonly string _parameterPath;
        private readonly ParameterProxy _channelsProxy;
        /// <summary>
        /// Keyed by channel id. This dictionary and _values are only touched while holding the lock
        /// on _values, so channel-list and channel-value callbacks cannot interleave.
        /// </summary>
        private readonly Dictionary<string, ParameterProxy> _channelProxies = new Dictionary<string, ParameterProxy>();
        private readonly Dictionary<string, T> _values = new Dictionary<string, T>();

        public event EventHandler Change;

        public AllChannelParametersTracker(IParameterServerDN parameterServer, string itemName, string parameterPath)
        {
            _parameterServer = parameterServer;
            _itemName = itemName;
            _parameterPath = parameterPath;

            _channelsProxy = new ParameterProxy(ParameterQueries.TranceiverPingChannels) { Server = parameterServer };
            _channelsProxy.ValueChangeEvent += ChannelsChanged;
            _channelsProxy.Subscribe();
        }

        /// <summary>
        /// The latest value of each channel.
        /// </summary>
        public IEnumerable<T> Values
        {
            get
            {
                lock (_values)
                {
                    // Copies the values under the lock, so callers can enumerate the result while
                    // callbacks keep changing the dictionary.
                    return _values.Values.ToList();
                }
            }
        }

        /// <summary>
        /// Closes the subscriptions to the channel list and to every channel.
        /// </summary>
        public void Unsubscribe()
        {
            _channelsProxy.ValueChangeEvent -= ChannelsChanged;
            _channelsProxy.Unsubscribe();
            // The channel-list handler is detached first, so no new channel proxies can be added
            // while the existing ones are closed here.
            lock (_values)
            {
                foreach (var proxy in _channelProxies.Values)
                {
                    proxy.Unsubscribe();
                }
                _channelProxies.Clear();
                _values.Clear();
            }
        }

        private void ChannelsChanged(object sender, ValueChangeEventArgs args)
        {
            // The list may arrive as a string array or as a single string. For example, "1;2,,3"
            // gives ["1","2","3"]. A null or any other type gives an empty list, which drops every
            // followed channel.
            var channels = args.parameterValue as string[] ??
                           (args.parameterValue as string ?? string.Empty).Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries);

            lock (_values)
            {
                // Channels that are gone are dropped, new ones subscribed.
                foreach (var gone in _channelProxies.Keys.Except(channels).ToList())
                {
                    _channelProxies[gone].Unsubscribe();
                    _channelProxies.Remove(gone);
                    _values.Remove(gone);
                }
                // A channel id listed twice is subscribed only once, because the first occurrence
                // is already in _channelProxies when the filter reaches the second.
                foreach (var channel in channels.Where(c => !_channelProxies.ContainsKey(c)))
                {
                    var channelId = channel;
                    var proxy = new ParameterProxy(_itemName + "/" + channelId + "/" + _parameterPath) { Server = _parameterServer };
                    // Each proxy's handler captures its own channel id, so every value is stored
                    // under the channel that sent it.
                    proxy.ValueChangeEvent += (s, e) => ChannelValueChanged(channelId, e);
                    _channelProxies.Add(channelId, proxy);
                    proxy.Subscribe();
                }
            }
        }

        private void ChannelValueChanged(string channelId, ValueChangeEventArgs args)
        {
            // A null value is ignored, and the channel keeps its previous value.
            if (args.parameterValue == null)
                return;

            lock (_values)
            {
                // Convert.ChangeType throws when the value cannot become T, so the exception goes
                // to whoever raised the proxy's event and Change is not raised.
                _values[channelId] = (T)Convert.ChangeType(args.parameterValue, typeof(T));
            }
            // Raised after the lock is released, so handlers run without holding it.
            Change?.Invoke(this, EventArgs.Empty);
        }
    }
}
