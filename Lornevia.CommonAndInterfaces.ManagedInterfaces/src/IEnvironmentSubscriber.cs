namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Subscriber registered with IEnvironmentPublisher / IEnvironmentPublisherU.
    /// </summary>
    public interface IEnvironmentSubscriber
    {
    }
}
