using System.ServiceModel;

namespace Lornevia.TopsideApiContracts.StateManagement
{
    /// <summary>
    ///     Callbackfunctions etc
    /// </summary>
    public interface IServerStateManagerServiceCallback
    {
        /// <summary>
        ///     Callback method that will be called when the server state has been updated.
        ///     Make sure the client subscribe for this update using the SubscribeServerStateChanges function
        /// </summary>
        /// <param name="serverState">Current server state.</param>
        [OperationContract( IsOneWay = true )]
        void NotifyServerStateUpdated( string serverState );
    }
}
