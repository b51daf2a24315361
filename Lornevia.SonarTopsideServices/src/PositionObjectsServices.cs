/*
 * Exposes position-object operations to remote clients by forwarding each one synchronously to a
 * position-objects manager, which is located on first use and then cached. Push updates go through
 * a single PositionObjectsServiceCallback wrapper built around the client's callback channel and
 * handed the same manager. The first subscribe call, or GetPositionObjects, creates that wrapper,
 * and later calls reuse it. Closing terminates the wrapper and drops the cached manager, so any
 * later access locates the manager again.
 */
using System;
using System.Linq;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.TopsideApiContracts.PositionObjects;
using Lornevia.TopsideApiInterfaces.PositionObject;
using Lornevia.WcfUtilities.Intranet;
using Lornevia.WcfUtilities.Server;

namespace Lornevia.SonarTopsideServices
{
    [IntranetServiceBehavior]
    public class PositionObjectsServices : ServiceBase, IPositionObjectsService
    {
        /// <summary>
        /// This is the cache behind the PositionObjectsManager property. Read it through that
        /// property, because the field stays null until first use and becomes null again after
        /// closing.
        /// </summary>
        private IPositionObjectsManager _positionObjectsManager;
        /// <summary>
        /// The wrapper is shared by all subscribe calls and by GetPositionObjects. It is null until
        /// CheckInitializeCallback runs and again after CheckTerminateCallback.
        /// </summary>
        private PositionObjectsServiceCallback _callback;

        public PositionObjectsServices()
        {
            LogMessage("PositionObjectsServices.CTOR", 0);
        }

        protected override void OnServiceClosing()
        {
            LogMessage("PositionObjectsServices.OnServiceClosing", 0);
            CheckTerminateCallback();
            _positionObjectsManager = null;
        }

        #region IPositionObjectsService Members

        /// <summary>
        /// The object is built from the arguments and passed to the manager together with the send
        /// flag, and the method returns 0 on every call.
        /// </summary>
        public uint AddPositionObject(PositionObjectType positionObjectType, double latitudeRad, double longitudeRad, double depth, string comment, bool send)
        {
            var po = new PositionObject {Type = positionObjectType, LatitudeRad = latitudeRad, LongitudeRad = longitudeRad, AbsoluteDepth = depth, Comments = comment};
            PositionObjectsManager.AddPositionObject(po, send);
            LogMethodCallInfo("AddPositionObject");
            return 0;
        }
        
        public bool MovePositionObject(uint uniqueID, double latitudeRad, double longitudeRad, double depth)
        {
            PositionObjectsManager.MovePositionObject(uniqueID, latitudeRad, longitudeRad, depth);
            LogMethodCallInfo("MovePositionObject");
            return true;
        }

        public bool SetPriority(uint uniqueID, bool hasPriority)
        {
            PositionObjectsManager.SetPriority(uniqueID, hasPriority);
            LogMethodCallInfo("SetPrioritySetPriority called");
            return true;
        }

        public void EnableAlarm(uint uniqueID, bool enableAlarm)
        {
            LogMethodCallInfo("EnableAlarm Service call received");
        }

        /// <summary>
        /// ToList hands the manager a list copy of the IDs, and a null array makes ToList throw
        /// ArgumentNullException before the manager is reached.
        /// </summary>
        public void RemovePositionObjects(uint[] uniqueIDs)
        {
            PositionObjectsManager.RemovePositionObjects(uniqueIDs.ToList());
            LogMethodCallInfo("RemovePositionObjects Service call received");
        }

        public void ExportToExternal(ExternalExport externalExport, uint[] uniqeIDs)
        {
            PositionObjectsManager.ExportToExternal(externalExport, uniqeIDs);
            LogMethodCallInfo("ExportToExternal Service call received");
        }

        /// <summary>
        /// The default of 0 is passed to the wrapper unchanged. Each subscribe method builds the
        /// wrapper if needed, so they can be called in any order.
        /// </summary>
        public void SubscribeToPositionObjectChanges(uint updateFrequencyMs=0)
        {
            LogMethodCallInfo("PositionObjectsServices.SubscribeToPositionObjectChanges");
            CheckInitializeCallback();
            if (_callback == null)
                return;
            _callback.SubscribeToPositionObjectChanges(updateFrequencyMs);
        }

        public void SubscribeToPositionObjectRemoval()
        {
            LogMethodCallInfo("PositionObjectsServices.SubscribeToPositionObjectRemoval");
            CheckInitializeCallback();
            if (_callback == null) 
                return;
            _callback.SubscribeToPositionObjectRemoval();
        }

        public void SubscribeToAlarmObjects()
        {
            LogMethodCallInfo("PositionObjectsServices.SubscribeToObjectAlarm");
            CheckInitializeCallback();
            if (_callback == null)
                return;
            _callback.SubscribeToObjectAlarm();
        }

        public void InitiateTrack(string fan, double latitudeRad, double longitudeRad, double depth)
        {
            PositionObjectsManager.InitiateTrack(fan, latitudeRad, longitudeRad, depth);
            LogMethodCallInfo("InitiateTrack Service call received");
        }

        public void AddComment(uint uniqueID, string comment)
        {
            PositionObjectsManager.AddComment(uniqueID, comment);
            LogMethodCallInfo("AddComment Service call received");
        }

        public GeneralPositionObject[] GetPositionObjects()
        {
            // Depends on a callback wrapper existing; one is created here when no earlier subscribe
            // has done so.
            CheckInitializeCallback();
            // The wrapper converts each manager object into the contract type sent to the client,
            // so three manager objects yield an array of three.
            return PositionObjectsManager.GetPositionObjects().Select(positionObject => _callback.CreateGeneralPositionObject(positionObject)).ToArray();
        }

        public string[] GetExportedFileList()
        {
            LogMethodCallInfo("GetExportedFileList Service call received");
            return PositionObjectsManager.GetExportedFileList();
        }

        public string ImportObjectsFromFile(string filePath)
        {
            LogMethodCallInfo("ImportObjectsFromFile Service call received");
            return PositionObjectsManager.ImportObjectsFromFile(filePath);
        }

        public uint GetMaxTrackHistoryLengthInMinutes()
        {
            LogMethodCallInfo("GetMaxTrackHistoryLengthInMinutes Service call received");
            return PositionObjectsManager.MaxTrackHistoryLengthInMinutes;
        }

        /// <summary>
        /// The value is written straight through to the manager on the calling thread before the
        /// call is logged.
        /// </summary>
        public void UpdateMaxTrackHistoryLengthInMinutes(uint maxTrackHistoryLengthInMinutes)
        {
            PositionObjectsManager.MaxTrackHistoryLengthInMinutes = maxTrackHistoryLengthInMinutes;
            LogMethodCallInfo("UpdateMaxTrackHistoryLengthInMinutes");

        }

        public void SetAlarmState(uint uniqueId, AlarmState alarmState)
        {
            PositionObjectsManager.SetAlarmState(uniqueId, alarmState);
        }

        public void SetAlarmSound(uint uniqueId, bool sound)
        {
            PositionObjectsManager.SetAlarmSound(uniqueId, sound);
        }

        #endregion

        /// <summary>
        /// The wrapper is built once per service instance from the current callback channel, and
        /// the manager property it is given locates the manager first if it is not cached yet.
        /// </summary>
        private void CheckInitializeCallback()
        {
            if (_callback != null) 
                return;
            _callback = new PositionObjectsServiceCallback(GetWcfChannel<IPositionObjectsServiceCallback>()){ PositionObjectsManager = PositionObjectsManager};
        }

        /// <summary>
        /// The wrapper is terminated before it is dropped. Clearing the field means a later
        /// CheckInitializeCallback builds a fresh wrapper instead of reusing a terminated one.
        /// </summary>
        private void CheckTerminateCallback()
        {
            if (_callback == null)
                return;
            _callback.Terminate();
            _callback = null;
        }

        /// <summary>
        /// The manager is located on first access and cached. If the lookup returns null, nothing
        /// is cached and the next access tries again.
        /// </summary>
        private IPositionObjectsManager PositionObjectsManager
        {
            get { return _positionObjectsManager ?? (_positionObjectsManager = LocateService<IPositionObjectsManager>()); }
        }
    }
}
