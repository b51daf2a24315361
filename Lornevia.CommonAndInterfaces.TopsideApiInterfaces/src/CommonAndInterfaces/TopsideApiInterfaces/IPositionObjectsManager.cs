namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    using System;
    using System.Collections.Generic;
    using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
    using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;

    /// <summary> Interface definition for Position Object Manager </summary>
    public interface IPositionObjectsManager
    {
        /// <summary> Event holding information about changes </summary>
        event PositionObjectDataEventHandler OnPositionObjectData;
        /// <summary> Event holding information about changes </summary>
        event RemovePositionObjectDataEventHandler OnRemovePositionObjectData;
        /// <summary> Event holding information about priority target changes </summary>
        event PriorityTargetChangedEvent OnPriorityTargetChanged;
        /// <summary> Gets or sets the maximum length of the position object track that can be kept in memory </summary>
        uint MaxTrackHistoryLengthInMinutes { get; set; }
        /// <summary> Get list of all Position Object </summary>
        /// <returns> List of position objects</returns>
        List<IPositionObject> GetPositionObjects();     
        /// <summary> Add a position object </summary>
        /// <param name="positionObject"> position object/s </param>
        /// <param name="send"> flag for pushing structure externally </param>
        void AddPositionObject(IPositionObject positionObject, bool send = false);
        /// <summary> Remove position object </summary>
        /// <param name="positionObjectUniqueId"> unique id for the position object </param>
        void RemovePositionObject(uint positionObjectUniqueId);    
        /// <summary> Remove position objects </summary>
        /// <param name="positionObjectsUniqueID"> list of unique ids for the position objects </param>
        void RemovePositionObjects(List<uint> positionObjectsUniqueID);
        /// <summary> Export objects to external file </summary>
        /// <param name="externalExport"> export parameters </param>
        /// <param name="uniqeIDs"> list of unique ids for the postion objects that are to be exported </param>
        void ExportToExternal(ExternalExport externalExport, uint[] uniqeIDs);
        /// <summary> Get full list of files of exported objects </summary>
        /// <returns> List of files </returns>
        string[] GetExportedFileList();
        /// <summary> Import objects from one of previously exported files </summary>
        /// <param name="filePath"> name of the file from which to import objects </param>
        /// <returns> Iimport result success or error flag </returns>
        string ImportObjectsFromFile(string filePath);
        /// <summary> Initiate track </summary>
        /// <param name="fan"> name of the FAN array to be used for track initatiation </param>
        /// <param name="latitudeRad"> latitude </param>
        /// <param name="longitudeRad"> longitude </param>
        /// <param name="depth"> depth </param>
        void InitiateTrack(string fan, double latitudeRad, double longitudeRad, double depth);
        /// <summary> Set priority </summary>
        /// <param name="uniqueID"> positon object unqiue id </param>
        /// <param name="hasPriority"> flag could be interpreted as true or false </param>
        void SetPriority(uint uniqueID, bool hasPriority);
        /// <summary> Set alarm state </summary>
        /// <param name="uniqueId"> positon object unqiue id </param>
        /// <param name="alarmState"> the alrm state that will be set </param>
        void SetAlarmState(uint uniqueId, AlarmState alarmState);
        /// <summary> Set alarm sound for a specific position object </summary>
        /// <param name="uniqueId"> positon object unqiue id </param>
        /// <param name="sound"> flag for alrm sound </param>
        void SetAlarmSound(uint uniqueId, bool sound);
        /// <summary> Add comment </summary>
        /// <param name="uniqueID"> positon object unqiue id </param>
        /// <param name="comment"> the comment text </param>
        void AddComment(uint uniqueID, string comment);
        /// <summary> Move position object </summary>
        /// <param name="uniqueID"> positon object unqiue id (target position object) </param>      
        /// <param name="latitudeRad"> latitude (new value) </param>      
        /// <param name="longitudeRad"> longitude (new value) </param>      
        /// <param name="depth"> depth (new value) </param>
        /// <returns> Result true/false (success/fail) </returns>
        bool MovePositionObject(uint uniqueID, double latitudeRad, double longitudeRad, double depth);

        /// <summary> Gets the current priority target </summary>
        /// <returns> Value of the priority target </returns>
        IPositionObject GetPriorityTarget();
    }
}
