/*
 * Callback contract for channel readiness, per channel and for all channels, and for changes of
 * the selected channel.
 */
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface INotifyChannelEvents
    {
        void NotifyOneChannelReady(String channelId);
        void NotifyAllChannelsReady();
        void NotifySelectedChannel(String channelId);
    }
}
