namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    /// <summary> Subscriber of server state changes </summary>
    public interface IServerStateManagerServiceClient
    {
        /// <summary> Called when a new server state has been activated </summary>
        /// <param name="serverState"> Name of the new server state </param>
        void NotifyServerStateUpdated(string serverState);
    }
}
