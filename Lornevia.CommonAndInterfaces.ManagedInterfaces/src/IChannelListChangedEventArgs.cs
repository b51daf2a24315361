/*
 * Event data for a changed channel list, carrying a fan display info collection.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IChannelListChangedEventArgs
    {
        IFanDisplayInfoCollection FanDisplayInfoCollection
        {
            get;
        }
    }
}
