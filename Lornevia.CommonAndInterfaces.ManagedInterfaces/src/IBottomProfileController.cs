/*
 * Manages bottom-profile subscriptions by profile id: opening, closing and looking up subscribers.
 * It also publishes the available profiles with a change event, alongside a public
 * OnAvailableBottomProfilesChanged method.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    using System;
    using System.Collections.Generic;

    public interface IBottomProfileController
    {
        IBottomProfileSubscriber GetBottomProfileSubscriber(string profileId);

        void CloseSubscription(string removedProfile);
        IBottomProfileSubscriber OpenSubscription(string profileId);

        event EventHandler<EventArgs> AvailableBottomProfilesChanged;

        void OnAvailableBottomProfilesChanged();

        List<string> AvaliableProfiles 
        {
            get;
        }
    }
}
