using System.ServiceModel;

namespace Lornevia.TopsideApiContracts.StateManagement
{
    /// <summary>
    ///     A service to read and control the Sonars system state. A system state relates to what omniconfiguration
    ///     is in use and also what the state of each service (SettingsService, DataService) that is relevant for the
    ///     omniconfiguration is.
    /// </summary>
    [ServiceContract( Namespace = "http://Lornevia.TopsideApiContracts.StateManagement", CallbackContract = typeof(IServerStateManagerServiceCallback),
        SessionMode = SessionMode.Required )]
    public interface IServerStateManagerService
    {
        /// <summary>
        ///     Ask the topside to activate/change to the specified server state
        /// </summary>
        /// <param name="stateName">The server state's name.</param>
        [OperationContract]
        bool ActivateServerState( string stateName );

        /// <summary>
        ///     Ask the topside to save the current server state as the specified name
        /// </summary>
        /// <param name="stateName">The name that will be used when storing the server state.</param>
        [OperationContract]
        bool SaveCurrentServerStateAs( string stateName );

        /// <summary>
        ///     Get the current server state
        /// </summary>
        [OperationContract]
        string GetServerState();

        /// <summary>
        ///     Subscribe to receive server state changes.
        /// </summary>
        [OperationContract]
        bool SubscribeServerStateChanges();

        /// <summary>
        ///     Unsubscribe from receiving server state changes.
        /// </summary>
        [OperationContract]
        bool UnsubscribeServerStateChanges();
    }
}
