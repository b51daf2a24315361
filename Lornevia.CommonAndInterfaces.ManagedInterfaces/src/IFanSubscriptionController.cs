/*
 * Manages subscriptions to one fan, named by FanId, by ping command and id, and reports when a
 * ping starts and finishes.
 */
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IFanSubscriptionController
    {
        event EventHandler<PingStartEventArgs> PingStartEvent;
        event EventHandler PingFinished;
        /// <summary>
        /// Returns a subscriber whose FanParcel event delivers the data.
        /// </summary>
        IFanSubscriber Subscribe(string pingCommand, int id);
        IFanSubscriber Unsubscribe(string pingCommand, int id);
        string FanId { get; }
    }
}
