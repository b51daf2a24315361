namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// A screen server, handed to IScreenClient.AddScreenServer.
    /// </summary>
    public interface IScreenServer
    {
    }
}
