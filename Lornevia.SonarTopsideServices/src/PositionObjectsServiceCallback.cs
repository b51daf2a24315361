/*
 * Relays position-object events from a manager to a client callback. The owner assigns
 * PositionObjectsManager and then calls any of the three Subscribe methods, each of which attaches
 * a handler and sets a flag. Terminate detaches only the handlers whose flags are set, then clears
 * the callback and the manager. Each handler returns early when the callback is gone and swallows
 * any exception, so a failing client call does not propagate back into the manager's event raise.
 * Position updates are first converted to GeneralPositionObject, which copies each nullable field
 * only when it holds a value.
 */
using System;
using System.Linq;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.TopsideApiContracts.PositionObjects;
using Lornevia.TopsideApiInterfaces;

namespace Lornevia.SonarTopsideServices
{
    internal class PositionObjectsServiceCallback
    {   
        /// <summary>
        /// Terminate sets this to null, and every handler tests for null and returns, so events
        /// that arrive after termination are dropped.
        /// </summary>
        private IPositionObjectsServiceCallback _callback;
        /// <summary>
        /// Each of these three flags is set by its matching Subscribe method and read by Terminate,
        /// so Terminate only detaches handlers that were actually attached.
        /// </summary>
        private bool _positionObjectDataSubscribed;
        private bool _positionObjectRemovalSubscribed;
        private bool _objectAlarmSubscribed;

        internal PositionObjectsServiceCallback(IPositionObjectsServiceCallback cb)
        {            
            _callback = cb;
        }

        /// <summary>
        /// Must be assigned before any Subscribe call. Terminate clears it, so subscribing again
        /// afterwards needs a fresh assignment.
        /// </summary>
        internal IPositionObjectsManager PositionObjectsManager { get; set; }

        internal void Terminate()
        {
			if (_positionObjectDataSubscribed)
			{
				PositionObjectsManager.OnPositionObjectData -= PositionObjectsManagerOnPositionObjectData;
			}
			if (_positionObjectRemovalSubscribed)
			{
				PositionObjectsManager.OnRemovePositionObjectData -= PositionObjectsManager_OnRemovePositionObjectData;
			}		
            if (_objectAlarmSubscribed)
            {
                ((IAlarmObjects) PositionObjectsManager).OnObjectAlarmsUpdated -= OnObjectAlarmsUpdated;
            }
            _callback = null;
            PositionObjectsManager = null;
        }

	    internal void SubscribeToPositionObjectChanges(uint updateFrequencyMs)
	    {            
		    // Calling this twice attaches the handler twice, so each update would then be
		    // forwarded twice.
		    PositionObjectsManager.OnPositionObjectData += PositionObjectsManagerOnPositionObjectData;
		    _positionObjectDataSubscribed = true;
	    }

	    internal void SubscribeToPositionObjectRemoval()
	    {
		    PositionObjectsManager.OnRemovePositionObjectData += PositionObjectsManager_OnRemovePositionObjectData;
		    _positionObjectRemovalSubscribed = true;
	    }

	    /// <summary>
	    /// The alarm event is declared on IAlarmObjects, so the manager must also implement that
	    /// interface. Otherwise the cast throws InvalidCastException before the flag is set.
	    /// </summary>
	    public void SubscribeToObjectAlarm()
	    {
		    ((IAlarmObjects) PositionObjectsManager).OnObjectAlarmsUpdated += OnObjectAlarmsUpdated;
		    _objectAlarmSubscribed = true;
	    }

		private void OnObjectAlarmsUpdated(GeographicalPosition[] addedobjectalarms)
		{
			try
			{
				if (_callback == null)
				{
					return;
				}
				_callback.NotifyAlarmObjectsUpdated(addedobjectalarms);
			}
			catch (Exception)
			{
			}
		}

		private void PositionObjectsManager_OnRemovePositionObjectData(uint[] removepositionobjectdataeventargs)
	    {
		    try
		    {
				if (_callback == null)
				{
					return;
				}
                _callback.NotifyPositionObjectsRemoved(removepositionobjectdataeventargs);
            }
            catch (Exception)
		    {
			}
		}

		private void PositionObjectsManagerOnPositionObjectData(IPositionObject positionObjectArg)
		{            
            try
            {
	            // The conversion runs inside the try block, so an exception thrown while
	            // converting is swallowed as well.
	            var updatedPosobject = CreateGeneralPositionObject(positionObjectArg);
				if (_callback == null)
				{
					return;
				}
                // The manager raises one object per event, which is wrapped in a one-element array
                // to match the client's batch method.
                _callback.NotifyPositionObjectsUpdated(new []{updatedPosobject});
            }
            catch (Exception)
            {
            }
		}

        /// <summary>
        /// Each nullable source value is copied only when present; otherwise the property keeps
        /// whatever the GeneralPositionObject constructor gave it. For example, a source with Type
        /// null and LatitudeRad 1.2 sets only LatitudeRad, and Type stays at its default.
        /// </summary>
        public GeneralPositionObject CreateGeneralPositionObject(IPositionObject positionObjectDataEventArgs)
        {
            var updatedPosobject = new GeneralPositionObject();

            if (positionObjectDataEventArgs.Type != null)
            {
                updatedPosobject.Type = (PositionObjectType) positionObjectDataEventArgs.Type;
            }
            if (positionObjectDataEventArgs.ReusableIdentifier != null)
            {
                updatedPosobject.ReusableIdentifier = (uint) positionObjectDataEventArgs.ReusableIdentifier;
            }
            if (positionObjectDataEventArgs.UniqueIdentifier != null)
            {
                updatedPosobject.UniqueIdentifier = (uint) positionObjectDataEventArgs.UniqueIdentifier;
            }
            if (positionObjectDataEventArgs.LatitudeRad != null)
            {
                updatedPosobject.LatitudeRad = (double)positionObjectDataEventArgs.LatitudeRad;
            }
            if (positionObjectDataEventArgs.LongitudeRad != null)
            {
                updatedPosobject.LongitudeRad = (double) positionObjectDataEventArgs.LongitudeRad;
            }
            if (positionObjectDataEventArgs.AbsoluteDepth != null)
            {
                updatedPosobject.AbsoluteDepth = (float) positionObjectDataEventArgs.AbsoluteDepth;
            }
            if (positionObjectDataEventArgs.Priority != null)
            {
                updatedPosobject.Priority = (bool) positionObjectDataEventArgs.Priority;
            }
            if (positionObjectDataEventArgs.Time != null)
            {
                updatedPosobject.Time = (ulong) positionObjectDataEventArgs.Time;
            }
            if (positionObjectDataEventArgs.IsManual != null)
            {
                updatedPosobject.IsManual = (bool) positionObjectDataEventArgs.IsManual;
            }
            if (positionObjectDataEventArgs.ExternalIdentifier != null)
            {
				updatedPosobject.ExternalIdentifier = (uint)positionObjectDataEventArgs.ExternalIdentifier;
            }
            if (positionObjectDataEventArgs.Speed != null)
            {
				updatedPosobject.Speed = (float)positionObjectDataEventArgs.Speed;
            }
            if (positionObjectDataEventArgs.CourseRad != null)
            {
				updatedPosobject.CourseRad = (float)positionObjectDataEventArgs.CourseRad;
            }
            if (positionObjectDataEventArgs.TrackState != null)
            {
				updatedPosobject.TrackState = (PositionObjectTrackState)positionObjectDataEventArgs.TrackState;
            }
            if (positionObjectDataEventArgs.SinkRate != null)
            {
				updatedPosobject.SinkRate = (float)positionObjectDataEventArgs.SinkRate;
            }
            if (positionObjectDataEventArgs.AlarmState != null)
            {
				// AlarmState is read through .Value instead of being cast, so its underlying type
				// is kept as is.
				updatedPosobject.AlarmState = positionObjectDataEventArgs.AlarmState.Value;
            }
            if (positionObjectDataEventArgs.AlarmSound != null)
            {
				updatedPosobject.AlarmSound = (bool)positionObjectDataEventArgs.AlarmSound;
            }
            if (positionObjectDataEventArgs.Range != null)
            {
				updatedPosobject.Range = (float)positionObjectDataEventArgs.Range;
            }
            if (positionObjectDataEventArgs.BearingRad != null)
            {
				updatedPosobject.BearingRad = (float)positionObjectDataEventArgs.BearingRad;
            }
            // The corner and history point sequences are copied into new arrays, so both source
            // sequences must be non-null, because ToArray throws on null.
            updatedPosobject.CornerPoints = positionObjectDataEventArgs.CornerPoints.ToArray();
            // These three properties are assigned without a null check, so a null value passes
            // straight through to the client.
            updatedPosobject.Name = positionObjectDataEventArgs.Name;
            updatedPosobject.Comments = positionObjectDataEventArgs.Comments;
            updatedPosobject.HistoryPoints = positionObjectDataEventArgs.HistoryPoints.ToArray(); 
            updatedPosobject.HistoryPositionInformation = positionObjectDataEventArgs.HistoryPositionInformation;
            return updatedPosobject;
        }
    }
}
