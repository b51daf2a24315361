/*
 * A subscription whose only member is an event delivering bottom profile data.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    using System;

    public interface IBottomProfileSubscriber
    {
        event EventHandler<BottomProfileDataEventArgs> BottomProfileData;
    }
}
