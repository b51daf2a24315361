namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Publishes the platforms of the physical configuration (own ship, via points, transducers).
    /// </summary>
    public interface IPhysicalConfigurationPublisherU
    {
        void GetPlatforms(out PlatformInfo1[] platforms);

        /// <summary>
        /// Registers a subscriber told about changed platforms; Unsubscribe removes it.
        /// </summary>
        void Subscribe(IPhysicalConfigurationSubscriber subscriber);

        void Unsubscribe(IPhysicalConfigurationSubscriber subscriber);
    }
}
