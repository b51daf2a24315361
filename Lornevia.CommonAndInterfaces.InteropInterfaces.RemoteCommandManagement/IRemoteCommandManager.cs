namespace Lornevia.CommonAndInterfaces.InteropInterfaces.RemoteCommandManagement
{
    /// <summary>
    /// The core's remote command manager, located as a service by this type; it serves
    /// parameters to remote clients.
    /// </summary>
    public interface IRemoteCommandManager
    {
    }
}
