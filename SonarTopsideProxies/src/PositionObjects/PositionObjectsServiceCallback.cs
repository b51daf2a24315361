using System;

using System.Linq;

using Lornevia.WcfUtilities.Client;

using Lornevia.TopsideApiContracts.PositionObjects;

namespace SonarTopsideProxies.PositionObjects
{
	using System.Collections.Concurrent;

    using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;
	using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
	using Lornevia.TopsideApiInterfaces;
    using Lornevia.TopsideApiInterfaces.PositionObject;

	// Implement methods from the IPositionObjectsServiceCallback interface to handle asynchronous
	// callbacks from the PositionObjects Service
	internal class PositionObjectsServiceCallback
	: ServiceCallbackBase
	, IPositionObjectsServiceCallback
	{
		/// <summary>
		/// Cached priority target, updated from change and removal notifications. It stays null
		/// until a notification with Priority set arrives.
		/// </summary>
		private IPositionObject _priorityTarget ;
		public event RemovePositionObjectDataEventHandler OnRemovePositionObjectData ; // Subscriber event
		public event PositionObjectDataEventHandler OnPositionObjectData ; // Subscriber event
		public event PriorityTargetChangedEvent OnPriorityTargetChanged ; // Subscriber event
		public event AlarmObjectsUpdatedDataEventHandler OnObjectAlarmsUpdated;

		internal IPositionObject GetPriorityTarget ()
		{
			return _priorityTarget ;
		} // end - method

		///<summary>
		/// Notify about change on one or more position objects.
		/// If the object is new (i.e. previously unknown to the caller) it will be added to the position-object-collection
		/// If it already exist it will be updated
		/// </summary>
		public void NotifyPositionObjectsUpdated ( GeneralPositionObject [ ] positionObjects )
		{
			try
			{
				// Currently only support processing one position object in a position object notification
				// If we eventually need more make an enhancement here
				GeneralPositionObject generalPositionObject = positionObjects[0] ;
				
				IPositionObject positionObject = CreatePositionObject ( generalPositionObject ) ;
				
				// Update priority target if needed
				IPositionObject newPriorityTarget = GetNewPriorityTarget ( positionObject ) ;
				// This compares references, so the change event is raised only when
				// GetNewPriorityTarget picks a different object. A further update of the same
				// target refreshes the cached instance without raising the event.
				if ( newPriorityTarget != _priorityTarget )
				{
					_priorityTarget = newPriorityTarget ;
					
					if ( OnPriorityTargetChanged != null )
					{
						OnPriorityTargetChanged ( _priorityTarget ) ;
					} // end - if
				} // end - if

				// Subscribers get the priority change before the object update.
				if (OnPositionObjectData != null)
				{

					OnPositionObjectData(positionObject); 
				} // end - if
			} // end - try
			catch ( Exception e )
			{
				LogMessage ( "Exception in NotifyPositionObjectsUpdated: " + e.Message ) ;
			} // end - catch
		} // end - NotifyPositionObjectsUpdated

		/// <summary>
		/// A priority object with a new identifier takes over as target. An object that has lost
		/// priority clears the target only if it is the current target. A priority update for the
		/// current target refreshes the cached instance. All other cases keep the existing target.
		/// </summary>
		private IPositionObject GetNewPriorityTarget ( IPositionObject positionObject )
		{
			IPositionObject newPriorityTarget = _priorityTarget ;
			if ( positionObject.Priority == true )
			{
				if ( _priorityTarget == null || _priorityTarget.UniqueIdentifier != positionObject.UniqueIdentifier )
				{
					newPriorityTarget = positionObject ;
				} // end - if
				else
				{
					_priorityTarget = positionObject ;
					newPriorityTarget = positionObject ;
				} // end - else
			} // end - if
			else
			{
				if ( _priorityTarget != null && _priorityTarget.UniqueIdentifier == positionObject.UniqueIdentifier )
				{
					newPriorityTarget = null ;
				} // end - if
			} // end - else

			return newPriorityTarget ;
		} // end - method

		/// <summary>
		/// Notify that one or more position objects has been removed.
		/// </summary>
		public void NotifyPositionObjectsRemoved ( uint [ ] removedIds )
		{
			try
			{
				// If the current priority target is among the removed identifiers, the target is
				// cleared and subscribers get null.
				if ( _priorityTarget != null && removedIds.Any ( uid => uid == _priorityTarget.UniqueIdentifier ) == true )
				{
					_priorityTarget = null ;

					if ( OnPriorityTargetChanged != null )
					{
						OnPriorityTargetChanged ( _priorityTarget ) ;
					} // end - if
				} // end - if
				
				if ( OnRemovePositionObjectData != null )
				{
					OnRemovePositionObjectData ( removedIds ) ;
				} // end - if

			} // end - try
			catch ( Exception e )
			{
				LogMessage ( "Exception in NotifyPositionObjectsRemoved: " + e.Message ) ;
			} // end - catch
		} // end - NotifyPositionObjectsRemoved

		public void NotifyAlarmObjectsUpdated ( GeographicalPosition [ ] geographicalPosition )
		{
			try
			{
				if ( OnObjectAlarmsUpdated != null )
				{
					OnObjectAlarmsUpdated ( geographicalPosition ) ;
				} // end - if
			} // end - try
			catch ( Exception e )
			{
				LogMessage ( "Exception in NotifyObjectAlarmsUpdated: " + e.Message ) ;
			} // end - catch
		} // end - local method

		public IPositionObject CreatePositionObject ( GeneralPositionObject newPositionObject )
		{
			// The corner and history lists are copied with ToList, so a null CornerPoints or
			// HistoryPoints throws here.
			return new PositionObject
				                     {
					                     Type = newPositionObject.Type ,
					                     ReusableIdentifier = newPositionObject.ReusableIdentifier ,
					                     UniqueIdentifier = newPositionObject.UniqueIdentifier ,
					                     LatitudeRad = newPositionObject.LatitudeRad ,
					                     LongitudeRad = newPositionObject.LongitudeRad ,
					                     AbsoluteDepth = newPositionObject.AbsoluteDepth ,
					                     Priority = newPositionObject.Priority ,
					                     Comments = newPositionObject.Comments ,
					                     Time = newPositionObject.Time ,
					                     Name = newPositionObject.Name ,
					                     IsManual = newPositionObject.IsManual ,
					                     ExternalIdentifier = newPositionObject.ExternalIdentifier ,
					                     Speed = newPositionObject.Speed ,
					                     CourseRad = newPositionObject.CourseRad ,
					                     SinkRate = newPositionObject.SinkRate ,
					                     AlarmState = newPositionObject.AlarmState ,
					                     AlarmSound = newPositionObject.AlarmSound ,
					                     TrackState = newPositionObject.TrackState ,
					                     Range = newPositionObject.Range ,
					                     BearingRad = newPositionObject.BearingRad ,
					                     CornerPoints = newPositionObject.CornerPoints.ToList() ,
					                     HistoryPoints = newPositionObject.HistoryPoints.ToList() ,

					                     HistoryPositionInformation = newPositionObject.HistoryPositionInformation ,
				                     } ;
		} // end - method
	} // end - class
} // end - namespace
