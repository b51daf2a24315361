/*
 * Each notification carries a single platform, of the PlatformInfo1 type that the publisher's
 * GetPlatforms returns in an array.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Subscriber of IPhysicalConfigurationPublisherU.
    /// </summary>
    public interface IPhysicalConfigurationSubscriber
    {
        void NotifyPhysicalConfigurationChanged(PlatformInfo1 platform);
    }
}
