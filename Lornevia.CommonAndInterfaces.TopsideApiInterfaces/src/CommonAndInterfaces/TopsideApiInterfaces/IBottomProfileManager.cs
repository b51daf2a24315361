namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    /// <summary>
    /// Subscriptions to the bottom profiles of the fans.
    /// </summary>
    public interface IBottomProfileManager
    {
        /// <summary>
        /// Subscribes to the bottom profile of a fan; gives the subscription cookie.
        /// </summary>
        int SubscribeBottomProfile(string fanName, IProfileSubscriber subscriber);

        /// <summary>
        /// Ends a bottom profile subscription.
        /// </summary>
        void CloseBottomProfileSubscription(int cookie, string fanName, IProfileSubscriber subscriber);

        /// <summary>
        /// The names of the available profiles.
        /// </summary>
        string[] GetAvailableProfiles();

        /// <summary>
        /// Subscribes to the list of available profiles.
        /// </summary>
        void SubscribeAvailableProfiles(IProfileSubscriber subscriber);

        /// <summary>
        /// Ends the subscription to the list of available profiles.
        /// </summary>
        void UnsubscribeAvailableProfiles(IProfileSubscriber subscriber);
    }
}
