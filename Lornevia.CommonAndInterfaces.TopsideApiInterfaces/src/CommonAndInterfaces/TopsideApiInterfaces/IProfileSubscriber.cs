namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    using System;
    using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

    /// <summary>
    /// Subscriber of the bottom profile manager.
    /// </summary>
    public interface IProfileSubscriber
    {
        /// <summary>
        /// A new bottom profile of a subscription.
        /// </summary>
        void NotifyNewBottomProfile(Int32 cookie, ref BottomProfileData profileData);

        /// <summary>
        /// The available profiles have changed.
        /// </summary>
        void NotifyAvailableProfiles(string[] profilearray);
    }
}
