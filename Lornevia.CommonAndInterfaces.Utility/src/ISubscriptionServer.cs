using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.CommonAndInterfaces.Utility
{
    /// <summary>
    /// Calls its subscribers when the data it serves changes, e.g. a unit when another unit is
    /// selected.
    /// </summary>
    public interface ISubscriptionServer
    {
        void Subscribe(SubscriptionDataChanged subscriber);
        void CloseSubscription(SubscriptionDataChanged subscriber);
    }
}
