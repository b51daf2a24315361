using System;
using System.ServiceModel;
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;

namespace Lornevia.TopsideApiContracts.PositionObjects
{
    /// <summary>
    /// Kinds of position object that can be moved after they are created. Values go over the wire
    /// by name, so renaming a member breaks clients that still send the old name.
    /// </summary>
    public enum MoveablePositionObjectType
    {
        /// <summary>
        /// A position object placed by the user at a fixed position.
        /// </summary>
        Marker,
        /// <summary>
        /// A position object that is followed as the sonar updates it.
        /// </summary>
        Track
    }


    /// <summary>
    /// Defines the operations to control the Bridges Position Objects.
    /// </summary>
    [ServiceContract( Namespace = "http://Lornevia.TopsideApiContracts.PositionObjects", CallbackContract = typeof( IPositionObjectsServiceCallback ),
        SessionMode = SessionMode.Required )]
    public interface IPositionObjectsService
    {
        /// <summary>
        /// Adds a new position object on the specified position
        /// </summary>
        /// <param name="positionObjectType">Type of the position object</param>
        /// <param name="latitudeRad">latitude for the object</param>
        /// <param name="longitudeRad">longitude for the object</param>
        /// <param name="depth">depth for the object</param>
        /// <param name="comment">one comment connected to object</param>
        /// <param name="send">specifies wether the ID should be sent with instead of pinging the object</param>
        /// <returns>The new unique ID of the object when it has been added</returns>
        [OperationContract]
        uint AddPositionObject( PositionObjectType positionObjectType, double latitudeRad, double longitudeRad,
            double depth, string comment = "", bool send = false);
     
        /// <summary>
        /// Moves a position object to a new position
        /// </summary>
        /// <param name="uniqueID">Unique id of the object</param>
        /// <param name="latitudeRad">latitude for the object</param>
        /// <param name="longitudeRad">longitude for the object</param>
        /// <param name="depth">depth for the object</param>
        [OperationContract]
        bool MovePositionObject( uint uniqueID, double latitudeRad, double longitudeRad, double depth);
     
        /// <summary>
        /// Sets the priority flag for the specified uniqueID
        /// </summary>
        /// <param name="uniqueID">unique id of the object</param>
        /// <param name="hasPriority">true if the object should have the priority flag</param>
        /// <returns>true if the priority flag was stored</returns>
        [OperationContract]
        bool SetPriority( uint uniqueID, bool hasPriority );
       
        /// <summary>
        /// Defines if the object should have an alarm attached to it
        /// </summary>
        /// <param name="uniqueID">unique id of the object</param>
        /// <param name="enableAlarm">true if the object should have the alarm flag</param>
        [OperationContract]
        void EnableAlarm( uint uniqueID, bool enableAlarm );
       
        /// <summary>
        /// Removes a position object from the CC and all registered clients
        /// </summary>
        /// <param name="uniqueIDs">unique id of the object to remove</param>
        [OperationContract]
        void RemovePositionObjects( uint[] uniqueIDs );

        /// <summary>
        /// Export the given objects to external applications
        /// </summary>
        /// <param name="externalExport">Sepcifies the external file format</param>
        /// <param name="uniqeIDs">List of the uniqueIDs to export</param>
        [OperationContract]
        void ExportToExternal( ExternalExport externalExport, uint[] uniqeIDs );

        /// <summary>
        /// Request all the position objects from the CC and subscribe for changes
        /// </summary>
        /// <param name="updateFrequencyMs">The update frequency in ms (300 - 10000).</param>
        [OperationContract]
        void SubscribeToPositionObjectChanges( uint updateFrequencyMs = 0 );

        /// <summary>
        /// Request to subscribe for position object removal updates
        /// </summary>
        [OperationContract]
        void SubscribeToPositionObjectRemoval();
        
        /// <summary>
        /// Immediatly sets the current position to center of the selected fan
        /// </summary>
        /// <param name="fan">name of the fan to target</param>
        /// <param name="latitudeRad">reference latitude</param>
        /// <param name="longitudeRad">reference longitude</param>
        /// <param name="depth">reference depth (unused)</param>
        [OperationContract]
        void InitiateTrack( string fan, double latitudeRad, double longitudeRad, double depth );
       
        /// <summary>
        /// Add a new comment to the position object
        /// </summary>
        /// <param name="uniqueID">unique id of the object</param>
        /// <param name="comment">the comment to add</param>
        [OperationContract]
        void AddComment( uint uniqueID, string comment );

        /// <summary>
        /// Returns all position objects held by the server in a single reply, without subscribing.
        /// Use SubscribeToPositionObjectChanges instead when later changes are needed, because this
        /// call gives only the state at the moment it is made and sends nothing afterwards. The
        /// reply holds every object, so its size grows with the number of markers and tracks on the
        /// server.
        /// </summary>
        [OperationContract]
        GeneralPositionObject[] GetPositionObjects();
        
        /// <summary>
        /// Retrieves a list of all exported file paths
        /// </summary>
        /// <returns>File paths from the server</returns>
        [OperationContract]
        string[] GetExportedFileList();
        
        /// <summary>
        /// Imports all position objects from a shom file at the given path
        /// </summary>
        /// <param name="filePath">Path to the shom file to import</param>
        /// <returns>Status of the file import</returns>
        [OperationContract]
        string ImportObjectsFromFile( string filePath );
       
        /// <summary>
        /// Gets the maximum length in minutes that track histories are retained on the server
        /// </summary>
        [OperationContract]
        uint GetMaxTrackHistoryLengthInMinutes();
       
        /// <summary>
        /// Update the time that track position history points are retained on the server
        /// </summary>
        /// <param name="maxTrackHistoryLengthInMinutes"></param>
        [OperationContract]
        void UpdateMaxTrackHistoryLengthInMinutes( uint maxTrackHistoryLengthInMinutes );
    
        /// <summary>
        /// Sets the alarm state of a tracked object.
        /// The alarm state must not currently be active (or must be ignored).
        /// Can also be used to reset the alarm state.
        /// </summary>
        /// <param name="uniqueId">unique id of the object</param>
        /// <param name="alarmState">the new alarm state</param>
        [OperationContract]
        void SetAlarmState( uint uniqueId, AlarmState alarmState);

        /// <summary>
        /// Sets the alarm sound state of a tracked object
        /// </summary>
        /// <param name="uniqueId">unique id of the object</param>
        /// <param name="sound">true if the alarm should sound</param>
        [OperationContract]
        void SetAlarmSound( uint uniqueId, bool sound );

        /// <summary>
        /// Request to subscribe for alarm object updates
        /// </summary>
        [OperationContract]
        void SubscribeToAlarmObjects();
    }
}
