using System;
using Lornevia.CommonAndInterfaces.GeoTransform;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.GeographicalHelpers;
using Lornevia.TopsideApiInterfaces.OwnShip;

namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
	/// <summary>
	/// Calculates the position of the towed body
	/// in a Lornevia.CommonAndInterfaces.GeoTransform.Vector3 CCF based on
	/// the vessel's underwater local coordinate system.
	/// It is fully contained in the Lornevia.ShipAndEnvironmentData.OwnShipManager.
	/// The vessel's UCS is maintained by OwnShip Manager.
	/// OwnShip Manager contains a complete module called OwnShip Manager.Layback.
	/// The LCS is generated from UCS+ towed body's location + towed body's layback
	/// -> Update LCS events triggered from UCS-Update events and 
	///    specialized Towed Body Update events.
	/// </summary>
	public class Layback : ILayback, ILaybackCalculator
	{
		/// <summary>
		/// All offsets are in the vessel's local frame; NaN components from events are stored as
		/// zero.
		/// </summary>
		protected Vector3 _transducerTranslation  = Vector3.Zero;
		protected Vector3 _cableCounterTranslation = Vector3.Zero;
		protected Vector3 _cableCounterRotation = Vector3.Zero;
							 
		protected IServiceProvider _integrator; 
		protected double _cableCounterLength;
		protected double _vesselSpeed;
		protected double _vesselHeave;
		protected double _waterLevelDepth;

		public Layback(Vector3 transducerTranslation)
		{
			_transducerTranslation   = transducerTranslation;
		}

		#region Initialize /release

		public bool OnAcquireServices(IServiceProvider integrator)
		{
			_integrator = integrator;
			OnAcquireServicesEvents();
			OnAcquireServicesConfigure();

			return true;
		}

		public bool OnReleaseServices()
		{
			OnReleaseServicesEvents();
			return true;
		}
		#endregion
		#region Event Triggers
		public event EventHandler<Lornevia.CommonAndInterfaces.ManagedInterfaces.PointEventArgs> LaybackUpdateEvent;
		protected void OnLaybackUpdateEvent(object sender, PointEventArgs eventArgs)
		{
			EventHandler<Lornevia.CommonAndInterfaces.ManagedInterfaces.PointEventArgs> handler = LaybackUpdateEvent;
			if (null != handler) handler(sender, eventArgs);		
		}
		#endregion
		#region Properties various

		public double XOffset { get; set; }
		public double YOffset { get; set; }
		public double ZOffset { get; set; }

		#endregion
		#region Upstream Events (from OwnShip Manager)
		// LCS Updates are triggered only from these upstream events
		/// <summary>
		/// The LCS must be updated whenever a NavigationPosEvent is received.
		/// </summary>
		private void NavigationPositionUpdateEvent(object sender, EventArgs e)
		{
			Lornevia.CommonAndInterfaces.ManagedInterfaces.PositionUpdateEventArgs navigationPositionUpdateEventArgs = e as Lornevia.CommonAndInterfaces.ManagedInterfaces.PositionUpdateEventArgs;
			
			if (null != navigationPositionUpdateEventArgs)
			{				   
				Vector3 towedBodyPos  = CalculateTowedBodyPosition();
				UpdateTowedBodyPosition(towedBodyPos);
			}
			
		}

		/// <summary>
		/// The LCS must be updated whenever a MotionDataEvent is received.
		/// </summary>
		private void MotionDataEvent(object sender, EventArgs e)
		{
			Lornevia.CommonAndInterfaces.ManagedInterfaces.MotionDataEventArgs motionDataEventArgs = e as Lornevia.CommonAndInterfaces.ManagedInterfaces.MotionDataEventArgs;
			
			if (null != motionDataEventArgs)
			{				   
				// A NaN from any sensor becomes zero, which the validity checks below treat as not
				// available.
				_vesselHeave = double.IsNaN(motionDataEventArgs.Heave) ? 0 : motionDataEventArgs.Heave; 
				Vector3 towedBodyPos  = CalculateTowedBodyPosition();
				UpdateTowedBodyPosition(towedBodyPos);
			}
		}


		/// <summary>
		/// The LCS must be updated whenever CableCounterInstallationUpdateEvent is received.
		/// </summary>
		private void CableCounterInstallationUpdateEvent(object sender, EventArgs e)
		{
			Lornevia.CommonAndInterfaces.ManagedInterfaces.TransformationEventArgs eventArgs = e as Lornevia.CommonAndInterfaces.ManagedInterfaces.TransformationEventArgs;
			
			if (null != eventArgs)
			{
				// only the translation is relevant, the rotation values arise from the tow body gear tension
				// and cannot be monitored by the cable counter (encoders and optical cable counters monitor
				// only spinning revolutions).
				_cableCounterTranslation = new Vector3(double.IsNaN(eventArgs.XOffset) ? 0 : eventArgs.XOffset, double.IsNaN(eventArgs.YOffset) ? 0 : eventArgs.YOffset, double.IsNaN(eventArgs.ZOffset) ? 0 : eventArgs.ZOffset); 
				// The rotation is stored but never used in the position calculation.
				_cableCounterRotation = new Vector3(double.IsNaN(eventArgs.XRotation) ? 0 : eventArgs.XRotation, double.IsNaN(eventArgs.YRotation) ? 0 : eventArgs.YRotation, double.IsNaN(eventArgs.ZRotation) ? 0 : eventArgs.ZRotation); 
				Vector3 towedBodyPos  = CalculateTowedBodyPosition();
				UpdateTowedBodyPosition(towedBodyPos);
			}
			
		}

		/// <summary>
		/// The LCS must be updated whenever CableCounterCableLengthUpdateEvent is received.
		/// </summary>
		private void CableCounterCableLengthUpdateEvent(object sender, EventArgs e)
		{
			Lornevia.CommonAndInterfaces.ManagedInterfaces.LengthEventArgs eventArgs = e as Lornevia.CommonAndInterfaces.ManagedInterfaces.LengthEventArgs;
			
			if (null != eventArgs)
			{
				_cableCounterLength = double.IsNaN(eventArgs.Value) ? 0 : eventArgs.Value;
				Vector3 towedBodyPos  = CalculateTowedBodyPosition();
				UpdateTowedBodyPosition(towedBodyPos);
			}
			
		}

		/// <summary>
		/// The LCS must be updated whenever an NavigationSpeedUpdateEvent event is received.
		/// </summary>
		private void NavigationSpeedUpdateEvent(SpeedValueWithTimeStamp obj)
		{
			if (null != obj)
			{
				_vesselSpeed = double.IsNaN(obj.Value) ? 0 : obj.Value;
				Vector3 towedBodyPos  = CalculateTowedBodyPosition();
				UpdateTowedBodyPosition(towedBodyPos);
			}
		}

		/// <summary>
		/// The LCS must be updated whenever an WaterLevelUpdateEvent event is received.
		/// </summary>
		private void WaterLevelUpdateEvent(object sender, EventArgs e)
		{
			Lornevia.CommonAndInterfaces.ManagedInterfaces.DepthEventArgs eventArgs = e as Lornevia.CommonAndInterfaces.ManagedInterfaces.DepthEventArgs;
		
			if (null != eventArgs)
			{

				_waterLevelDepth = double.IsNaN(eventArgs.Depth) ? 0 : eventArgs.Depth;
				Vector3 towedBodyPos  = CalculateTowedBodyPosition();
				UpdateTowedBodyPosition(towedBodyPos);
			}
		}

		/// <summary>
		/// The vessel's translation is recorded.
		/// </summary>
		public void TransducerInstallationUpdateEvent(object sender, EventArgs e)
		{
			Lornevia.CommonAndInterfaces.ManagedInterfaces.TransformationEventArgs eventArgs = e as Lornevia.CommonAndInterfaces.ManagedInterfaces.TransformationEventArgs;

			if (null != eventArgs)
			{
				_transducerTranslation = new Vector3(double.IsNaN(eventArgs.XOffset) ? 0 : eventArgs.XOffset, double.IsNaN(eventArgs.YOffset) ? 0 : eventArgs.YOffset, double.IsNaN(eventArgs.ZOffset) ? 0 : eventArgs.ZOffset);

				Vector3 towedBodyPos  = CalculateTowedBodyPosition();
				// update the Local Coordinate System so that the towed body's center point is the CCFs center.
				UpdateTowedBodyPosition(towedBodyPos);    
			}
			
		}
		#endregion
		#region Is valid checks		
		public bool IsIntegratorValid()
		{
			if (null == _integrator)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Written as a negated greater-than so that NaN also counts as invalid, along with zero
		/// and negatives.
		/// </summary>
		public bool IsVesselSpeedValid(double vesselSpeed)
		{
			// layback calculations cannot be based on a not available vessel speed.
			if (!(vesselSpeed > 0.0))
			{
				return false;
			}
			return true;
		}

		public bool IsTowCableLengthValid(double towCableLength)
		{
			// layback calculations cannot be based on a not available cable length.
			if (!(towCableLength > 0.0))
			{
				return false;
			}
			return true;
		}

		public bool IsWaterLevelDepthValid(double waterLevelDepth)
		{
			// layback calculations cannot be based on a not available water level depth.
			if (!(waterLevelDepth > 0.0))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Heave never makes the calculation invalid.
		/// </summary>
		public bool IsVesselHeaveValid(double vesselHeave)
		{
			// a negative or positive value of heave would be exceptional rather than normal situation,
			// it simply causes tow body's depth variations.
			return true;
		}
		#endregion
		#region Acquire /release services
		/// <summary>
		/// acquires the services and registers to events.
		/// </summary>
		protected void OnAcquireServicesEvents()
		{
			if (IsIntegratorValid())
			{
				Lornevia.CommonAndInterfaces.ManagedInterfaces.IOwnShipManagerM ownShipManager = _integrator.GetService(typeof(Lornevia.CommonAndInterfaces.ManagedInterfaces.IOwnShipManagerM)) as Lornevia.CommonAndInterfaces.ManagedInterfaces.IOwnShipManagerM;
				if (null != ownShipManager)
				{
					// Every handler added here must be removed in OnReleaseServicesEvents; the
					// service is fetched again there, so it must return the same instance.
					ownShipManager.NavigationPositionUpdateEvent +=    NavigationPositionUpdateEvent;
					ownShipManager.NavigationSpeedUpdateEvent +=       NavigationSpeedUpdateEvent; 
					ownShipManager.CableCounterCableLengthUpdateEvent +=    CableCounterCableLengthUpdateEvent;
					ownShipManager.CableCounterCableInstallationUpdateEvent +=   CableCounterInstallationUpdateEvent;
					ownShipManager.WaterLevelUpdateEvent +=            WaterLevelUpdateEvent;
					ownShipManager.MotionDataEvent +=                  MotionDataEvent;
				}
			}		
		}

		protected void OnReleaseServicesEvents()
		{
			if (IsIntegratorValid())
			{
				Lornevia.CommonAndInterfaces.ManagedInterfaces.IOwnShipManagerM ownShipManager = _integrator.GetService(typeof(Lornevia.CommonAndInterfaces.ManagedInterfaces.IOwnShipManagerM)) as Lornevia.CommonAndInterfaces.ManagedInterfaces.IOwnShipManagerM;
				if (null != ownShipManager)
				{
					ownShipManager.MotionDataEvent -=                  MotionDataEvent;
					ownShipManager.WaterLevelUpdateEvent -=            WaterLevelUpdateEvent;
					ownShipManager.CableCounterCableInstallationUpdateEvent -=   CableCounterInstallationUpdateEvent;
					ownShipManager.CableCounterCableLengthUpdateEvent -=    CableCounterCableLengthUpdateEvent;
					ownShipManager.NavigationSpeedUpdateEvent -=      NavigationSpeedUpdateEvent;
					ownShipManager.NavigationPositionUpdateEvent -=   NavigationPositionUpdateEvent;
				}
			}
		}

		/// <summary>
		///  Tries to acquire the cable counter installation and the manual sensor values at startup.
		///  If the services are not available the default will be used.
		/// </summary>
		protected void OnAcquireServicesConfigure()
		{
			if (IsIntegratorValid())
			{
				IOwnShipConfiguration ownShipConfiguration = _integrator.GetService(typeof(IOwnShipConfiguration)) as IOwnShipConfiguration;
				if (null != ownShipConfiguration)
				{
					// first time: initialize cable counter installation
					Lornevia.CommonAndInterfaces.TopsideApiDataTypes.ConfiguredSensor[] configSensorList = ownShipConfiguration.GetConfiguredSensorList();
					if (configSensorList != null)
					{
						Lornevia.CommonAndInterfaces.TopsideApiDataTypes.ConfiguredSensor sensorCableCounter =
							System.Linq.Enumerable.ToList(configSensorList).Find(s => "CableCounter" == s.SensorType);
						if (sensorCableCounter != null)
						{
							_cableCounterTranslation = new Vector3(sensorCableCounter.XOffset, sensorCableCounter.YOffset, sensorCableCounter.ZOffset);
							_cableCounterRotation    = new Vector3(sensorCableCounter.XRotation, sensorCableCounter.YRotation, sensorCableCounter.ZRotation);
						}
					}
				}

				Lornevia.TopsideApiInterfaces.OwnShip.IOwnShipSensorInfo ownShipSensorInfo = _integrator.GetService(typeof(IOwnShipSensorInfo)) as IOwnShipSensorInfo;
				if (null != ownShipSensorInfo)
				{
					// Manual values are the starting point until the matching live events replace
					// them.
					_waterLevelDepth  = ownShipSensorInfo.ManualWaterLevel;
					_cableCounterLength = ownShipSensorInfo.ManualCableLength;
					_vesselSpeed        = ownShipSensorInfo.ManualSpeed;
				}
			}
		}
		#endregion
		#region Calculations
        public double CalculateTowedBodyDepth(Vector3 cableCounterTranslation,
                                      double cableLength,
                                      double waterLevelDepth,
                                      double vesselSpeed,
                                      double vesselHeave)
		{
            // The cable is assumed to hang at a fixed 45 degrees; for example 100 m of cable gives
            // about 70.7 m of vertical and of horizontal run.
            double lengthFullyUnwrappedCableInWater = cableLength * Math.Cos(Helper.ToRadians(45));
            // Speed and heave are accepted but not used in the result.
            double towedBodyDepth = cableCounterTranslation.Z + lengthFullyUnwrappedCableInWater - waterLevelDepth;
            return towedBodyDepth;
		}

        public Vector3 CalculateTowedBodyPosition(Vector3 cableCounterTranslation,
                                          double cableLength,
                                          Vector3 transducerTranslation,
                                          double towedBodyDepth)
		{
            double lengthFullyUnwrappedCableInWater = cableLength * Math.Cos(Helper.ToRadians(45));
            // The body trails astern along negative X: a counter at X 2 m, transducer X 1 m and
            // 100 m of cable give about 2 - 70.7 - 1 = -69.7 m.
            double towedBodyLocalX = cableCounterTranslation.X - lengthFullyUnwrappedCableInWater - transducerTranslation.X;
            double towedBodyLocalY = cableCounterTranslation.Y - transducerTranslation.Y;
            // Subtracting the counter Z again removes the offset added in the depth, leaving the
            // cable's vertical run minus the water level.
            double towedBodyLocalZ = towedBodyDepth - cableCounterTranslation.Z;

            Vector3 towedBodyPosition = new Vector3(towedBodyLocalX, towedBodyLocalY, towedBodyLocalZ);
            return towedBodyPosition;
		}

		/// <summary>
        /// Calculates the position of the Towed Body based on the calculation utility functions.
		/// </summary>
        public Vector3 CalculateTowedBodyPosition()
		{
			// A water level of zero is passed here, so the stored water level depth never affects
			// the position.
			double towedBodyDepth  = CalculateTowedBodyDepth(_cableCounterTranslation, 
				_cableCounterLength, 
				0.0, 
				_vesselSpeed, 
				_vesselHeave);

			return CalculateTowedBodyPosition(
				_cableCounterTranslation, 
				_cableCounterLength,
				_transducerTranslation,
				towedBodyDepth);
		}
		#endregion

        /// <summary>
        /// The position is only stored in the offsets; LaybackUpdateEvent is not raised from here.
        /// </summary>
        public void UpdateTowedBodyPosition(Vector3 towedBodyPosition)
		{
            XOffset = towedBodyPosition.X;
            YOffset = towedBodyPosition.Y;
            ZOffset = towedBodyPosition.Z;
		}
	}
}
