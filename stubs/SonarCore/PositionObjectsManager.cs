// Stand-in for the native sonar core's position objects (a host): the core's processing and tracker
// make and follow the targets, markers and tracks. This stand-in keeps the position objects that are
// added and changed through IPositionObjectsManager; tracking, export and import are the core's.
using System;
using System.Collections.Generic;
using System.Linq;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.TopsideApiInterfaces;

namespace Lornevia.SonarCoreStandIns
{
    /// <summary>
    /// The position objects by unique identifier (given on adding, from 1); each change is told
    /// through OnPositionObjectData, each removal through OnRemovePositionObjectData.
    /// </summary>
    public class PositionObjectsManager : CoreComponent, IPositionObjectsManager, IAlarmObjects
    {
        private readonly List<IPositionObject> objects = new List<IPositionObject>();
        private uint lastId;

        public event PositionObjectDataEventHandler OnPositionObjectData;
        public event RemovePositionObjectDataEventHandler OnRemovePositionObjectData;
        public event PriorityTargetChangedEvent OnPriorityTargetChanged;
        public event AlarmObjectsUpdatedDataEventHandler OnObjectAlarmsUpdated;

        public uint MaxTrackHistoryLengthInMinutes { get; set; }

        public List<IPositionObject> GetPositionObjects()
        {
            lock (objects)
            {
                return objects.ToList();
            }
        }

        public void AddPositionObject(IPositionObject positionObject, bool send = false)
        {
            lock (objects)
            {
                positionObject.UniqueIdentifier = ++lastId;
                objects.Add(positionObject);
            }
            OnPositionObjectData?.Invoke(positionObject);
        }

        public void RemovePositionObject(uint positionObjectUniqueId)
        {
            RemovePositionObjects(new List<uint> { positionObjectUniqueId });
        }

        public void RemovePositionObjects(List<uint> positionObjectsUniqueID)
        {
            lock (objects)
            {
                objects.RemoveAll(o => positionObjectsUniqueID.Contains(o.UniqueIdentifier.Value));
            }
            OnRemovePositionObjectData?.Invoke(positionObjectsUniqueID.ToArray());
        }

        public void ExportToExternal(ExternalExport externalExport, uint[] uniqeIDs)
        {
            throw new NotSupportedException("The export files are the core's.");
        }

        public string[] GetExportedFileList()
        {
            throw new NotSupportedException("The export files are the core's.");
        }

        public string ImportObjectsFromFile(string filePath)
        {
            throw new NotSupportedException("The export files are the core's.");
        }

        public void InitiateTrack(string fan, double latitudeRad, double longitudeRad, double depth)
        {
            throw new NotSupportedException("Tracking is the core's.");
        }

        /// <summary>
        /// One object at most has priority: it is the priority target.
        /// </summary>
        public void SetPriority(uint uniqueID, bool hasPriority)
        {
            lock (objects)
            {
                foreach (IPositionObject positionObject in objects)
                {
                    positionObject.Priority = positionObject.UniqueIdentifier == uniqueID ? hasPriority : false;
                }
            }
            OnPriorityTargetChanged?.Invoke(GetPriorityTarget());
        }

        public void SetAlarmState(uint uniqueId, AlarmState alarmState)
        {
            Change(uniqueId, o => o.AlarmState = alarmState);
        }

        public void SetAlarmSound(uint uniqueId, bool sound)
        {
            Change(uniqueId, o => o.AlarmSound = sound);
        }

        public void AddComment(uint uniqueID, string comment)
        {
            Change(uniqueID, o => o.Comments = comment);
        }

        public bool MovePositionObject(uint uniqueID, double latitudeRad, double longitudeRad, double depth)
        {
            return Change(uniqueID, o =>
            {
                o.LatitudeRad = latitudeRad;
                o.LongitudeRad = longitudeRad;
                o.AbsoluteDepth = depth;
            });
        }

        public IPositionObject GetPriorityTarget()
        {
            lock (objects)
            {
                return objects.FirstOrDefault(o => o.Priority == true);
            }
        }

        /// <summary>
        /// Changes the object of the identifier and tells of it; false for an unknown identifier.
        /// </summary>
        private bool Change(uint uniqueId, Action<IPositionObject> change)
        {
            IPositionObject positionObject;
            lock (objects)
            {
                positionObject = objects.FirstOrDefault(o => o.UniqueIdentifier == uniqueId);
                if (positionObject == null)
                {
                    return false;
                }
                change(positionObject);
            }
            OnPositionObjectData?.Invoke(positionObject);
            return true;
        }
    }
}
