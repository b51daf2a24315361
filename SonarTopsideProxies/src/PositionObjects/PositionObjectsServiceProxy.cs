/*
 * Client-side proxy for a remote IPositionObjectsService that serves both position objects and
 * alarm objects. ConnectToServer creates the callback, initializes the channel with it and
 * subscribes to object changes, removals and alarm updates. The public events attach handlers
 * directly to that callback's events. Every service call marks the proxy faulted and logs on
 * failure, then returns false, 0 or an empty result instead of throwing.
 */
using System;

using Lornevia.TopsideApiContracts.PositionObjects;

namespace SonarTopsideProxies.PositionObjects
{
	using System.Collections.Generic;
	using System.Linq;

	using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
	using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;
	using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
	using Lornevia.TopsideApiInterfaces;
	using Lornevia.WcfUtilities.Base;
	using Lornevia.WcfUtilities.Intranet;

	[ServiceProxyBehavior]
	public class PositionObjectsServiceProxy
	: IntranetProxyBase <IPositionObjectsService>
	, IPositionObjectsManager
	, IAlarmObjects
	{
		/// <summary>
		/// This field is set only by ConnectToServer. The event accessors, GetPositionObjects and
		/// GetPriorityTarget dereference it, so ConnectToServer must have run first.
		/// </summary>
		private PositionObjectsServiceCallback _callback ;

		/// <summary>
		/// Shutdown of the communication proxies
		/// </summary>
		public override void Shutdown ()
		{
			// Terminate is not wrapped in a catch, so its exceptions reach the caller.
			Terminate () ;
		} // end - shutdown
		
		public override void ConnectToServer ( string baseAddress )
		{
			// Setup connection to PositionObjects service.
			Initialize ( _callback = new PositionObjectsServiceCallback () , baseAddress );
			
			// Each subscribe step catches its own failure, so one failed subscription neither
			// stops the others nor makes ConnectToServer throw. Changes are requested with the
			// default rate argument of 0.
			SubscribeToPositionObjectChanges () ;
			SubscribeToPositionObjectRemoval () ;
			SubscribeToObjectAlarmChanges () ;
		} // end - ConnectToServer

		/// <summary>
		/// Handlers are stored on the current callback. A later ConnectToServer creates a new
		/// callback, and handlers added before that stay on the old one.
		/// </summary>
		public event AlarmObjectsUpdatedDataEventHandler OnObjectAlarmsUpdated
		{
			add
			{
				_callback.OnObjectAlarmsUpdated += value;
			}			
			remove
			{
				_callback.OnObjectAlarmsUpdated -= value;
			}
		}
		public event PositionObjectDataEventHandler OnPositionObjectData
		{
			add
			{
				_callback.OnPositionObjectData += value;
			}
			
			remove
			{
				_callback.OnPositionObjectData -= value;
			}
		}

		public event RemovePositionObjectDataEventHandler OnRemovePositionObjectData
		{
			add
			{
				_callback.OnRemovePositionObjectData += value;
			}
			
			remove
			{
				_callback.OnRemovePositionObjectData -= value;
			}
		}

		public event PriorityTargetChangedEvent OnPriorityTargetChanged
		{
			add
			{
				_callback.OnPriorityTargetChanged += value;
			}
			
			remove
			{
				_callback.OnPriorityTargetChanged -= value;
			}
		}

		private void SubscribeToPositionObjectChanges ( uint updateFrequencyMs = 0 )
		{
			try
			{
				Service.SubscribeToPositionObjectChanges ( updateFrequencyMs );
			} // end - try
			catch ( Exception exception )
			{
				SetServiceFaulted () ;
				LogMessage ( "SubscribeToPositionObjectChanges failed: " + exception.Message ) ;
			} // end - catch
		} // end - method
		
		private void SubscribeToPositionObjectRemoval ()
		{
			try
			{
				Service.SubscribeToPositionObjectRemoval () ;
			} // end - try
			catch ( Exception exception )
			{
				SetServiceFaulted () ;
				LogMessage ( "SubscribeToPositionObjectRemoval failed: " + exception.Message ) ;
			} // end - catch
		} // end - method
		
		private void SubscribeToObjectAlarmChanges ()
		{
			try
			{
				Service.SubscribeToAlarmObjects () ;
			} // end - try
			catch ( Exception exception )
			{
				SetServiceFaulted () ;
				LogMessage ( "SubscribeToObjectAlarm failed: " + exception.Message ) ;
			} // end - catch
		} // end - method

		public List <IPositionObject> GetPositionObjects ()
		{
			List <IPositionObject> positionObjects = new List <IPositionObject> () ;

			try
			{
				GeneralPositionObject [ ] genposobjs = Service.GetPositionObjects () ;

				// CreatePositionObject copies each record's fields and turns its corner and
				// history points into lists. If the service call throws, the returned list is
				// empty.
				positionObjects.AddRange ( genposobjs.Select ( generalPositionObject => _callback.CreatePositionObject ( generalPositionObject ) ) ) ;
			} // end - try
			catch ( Exception exception )
			{
				SetServiceFaulted () ;
				LogMessage ( "GetPositionObjects failed: " + exception.Message ) ;
			} // end - catch
			
			return ( positionObjects ) ;
		} // end - method

		public uint MaxTrackHistoryLengthInMinutes
		{
			get
			{
				try
				{
					// The getter returns 0 after a failure, which callers cannot tell apart from a
					// stored length of 0.
					return ( Service.GetMaxTrackHistoryLengthInMinutes () ) ;
				} // end - try
				catch ( Exception exception )
				{
					SetServiceFaulted () ;
					LogMessage ( "GetMaxTrackHistoryLengthInMinutes failed: " + exception.Message ) ;
				} // end - catch

				return ( 0 ) ;
			}

			set
			{
				try
				{
					Service.UpdateMaxTrackHistoryLengthInMinutes ( value ) ;
				} // end - try
				catch ( Exception exception )
				{
					SetServiceFaulted () ;
					LogMessage ( "UpdateMaxTrackHistoryLengthInMinutes failed: " + exception.Message ) ;
				} // end - catch
			}
		} // end - maxTrackHistoryLengthInMinutes

		public void UpdatePositionObject(IPositionObject positionObject)
		{
			try
			{
				// Only the object's latitude, longitude and depth are sent, through
				// MovePositionObject, and the bool result is discarded. Exceptions from reading
				// the Value properties are caught by the same handler.
				Service.MovePositionObject((uint) positionObject.UniqueIdentifier, positionObject.LatitudeRad.Value, positionObject.LongitudeRad.Value, positionObject.AbsoluteDepth.Value);
			}
			catch (Exception exception)
			{
				SetServiceFaulted();

				LogMessage("UpdatePositionObject failed: " + exception.Message);
			}
		} // end - method

		public void AddComment ( uint uniqueID, string comment )
		{
			try
			{
				Service.AddComment(uniqueID, comment);
			} // end - try
			catch (Exception exception)
			{
				SetServiceFaulted();

				LogMessage("AddComment failed: " + exception.Message);
			} // end - catch
		} // end - method
		
		/// <summary>
		/// A false result covers both a false reply from the service and a failed call.
		/// </summary>
		public bool MovePositionObject ( uint uniqueID , double latitudeRad , double longitudeRad , double depth )
		{
			try
			{
				return ( Service.MovePositionObject ( uniqueID , latitudeRad , longitudeRad , depth ) ) ;
			} // end - try
			catch (Exception exception)
			{
				SetServiceFaulted();
				LogMessage("SetPriority failed: " + exception.Message);
			} // end - catch

			return ( false ) ;
		} // end - method

		/// <summary>
		/// A null object is ignored without contacting the service. Otherwise only its type,
		/// position, depth and comments are sent, with send passed through.
		/// </summary>
		public void AddPositionObject(IPositionObject positionObject, bool send = false)
		{
			if (positionObject == null)
			{
				return;
			}
			
			try
			{
				Service.AddPositionObject(positionObject.Type.Value, positionObject.LatitudeRad.Value, positionObject.LongitudeRad.Value, positionObject.AbsoluteDepth.Value, positionObject.Comments, send);
			} // end - try
			catch (Exception exception)
			{
				SetServiceFaulted();
				LogMessage("AddPositionObject failed: " + exception.Message);
			} // end - catch
		} // end - method

		public void RemovePositionObject(uint positionObjectUniqueId)
		{
			try
			{
				// The single id is wrapped in a one-element array so that both removal methods use
				// the same service call.
				Service.RemovePositionObjects(new uint[1] { positionObjectUniqueId });
			} // end - try
			catch (Exception exception)
			{
				SetServiceFaulted();
				LogMessage("RemovePositionObject failed: " + exception.Message);
			} // end - catch
		} // end - method

		public void RemovePositionObjects ( List <uint> positionObjectsUniqueID )
		{
			try
			{
				// A null list makes ToArray throw inside the try, so it is logged and marks the
				// proxy faulted.
				Service.RemovePositionObjects(positionObjectsUniqueID.ToArray());
			} // end - try
			catch (Exception exception)
			{
				SetServiceFaulted();
				LogMessage("RemovePositionObjects failed: " + exception.Message);
			} // end - catch
		} // end - method

		public void ExportToExternal(ExternalExport externalExport, uint[] uniqeIDs)
		{
			try
			{
				Service.ExportToExternal(externalExport, uniqeIDs);
			} // end - try
			catch (Exception exception)
			{
				SetServiceFaulted();
				LogMessage ("ExportToExternal failed: " + exception.Message);
			} // end - catch
		} // end - method

		public string [] GetExportedFileList()
		{
			try
			{
				return Service.GetExportedFileList();
			} // end - try
			catch (Exception exception)
			{
				SetServiceFaulted();
				LogMessage("GetExportedFiles failed: " + exception.Message);
			} // end - catch
			return new string [0];
		} // end - Method

		public string ImportObjectsFromFile(string filePath)
		{
			try
			{
				return Service.ImportObjectsFromFile(filePath);
			}
			catch(Exception exception)
			{
				SetServiceFaulted();
				LogMessage("ImportObjectsFromFile failed: " + exception.Message);
			}
			return "";
		} // end - Method

		public void InitiateTrack(string fan, double latitudeRad, double longitudeRad, double depth)
		{
			try
			{
				Service.InitiateTrack(fan, latitudeRad, longitudeRad, depth);
			} // end - try
			catch (Exception exception)
			{
				SetServiceFaulted();
				LogMessage ( "InitiateTrack failed: " + exception.Message );
			} // end - catch
		} // end - method
		
		/// <summary>
		/// This call does not touch the cached priority target, which changes only when the
		/// callback receives an update or removal notification.
		/// </summary>
		public void SetPriority(uint uniqueID, bool hasPriority)
		{
			try
			{
				Service.SetPriority(uniqueID, hasPriority);
			}
			catch (Exception exception)
			{
				SetServiceFaulted();
				LogMessage ( "SetPriority failed: " + exception.Message ) ;
			}
		} // end - method
		
		public void SetAlarmState(uint uniqueId, AlarmState alarmState)
		{
			try
			{
				Service.SetAlarmState(uniqueId, alarmState);
			}
			catch (Exception exception)
			{
				SetServiceFaulted();
				LogMessage ( "SetAlarmState failed: " + exception.Message ) ;
			}
		} // end - method
		
		public void SetAlarmSound(uint uniqueId, bool sound)
		{
			try
			{
				Service.SetAlarmSound(uniqueId, sound);
			}
			catch (Exception exception)
			{
				SetServiceFaulted();
				LogMessage ( "SetAlarmSound failed: " + exception.Message ) ;
			}
		} // end - method

		public IPositionObject GetPriorityTarget()
		{
			// Returns null until an update with Priority set arrives. The cache resets to null
			// when that object loses priority or is removed.
			return _callback.GetPriorityTarget() ;
		}

	}  // end - class
} // end - namespace
