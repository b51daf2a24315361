using System;
using System.Collections.Generic;
using System.Linq;
using Lornevia.CommonAndInterfaces;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.TopsideApiInterfaces.OwnShip;
using ParameterText = Lornevia.CommonAndInterfaces.Interop.ParameterText;

namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
	/// <summary>
	/// This class represent info about the vessel itself. The reference point of the ship is the origo.
	/// Physical and archologcal data are located on the vessel related to the origo.
	/// The origo is offset 0,0,0 and is the intersection point between the keel-line, the center of the vessel and the bow to stern line.
	/// Physical-sensor-data (heading, roll, pitch, heave, surge, sway) and navigation data (gps, log etc.) may be located
	/// at some offset from Ships origo, and the Ship should compansate for this.
	/// For sensor/navigation data, there is a point and an offset (or a ship, by offset) hierarchy.
	/// To define offsets for the navigation data, the ship must give an interface for manipulating the point data
	/// between these connections. (Via-point interface + set offset from id)
	/// </summary>
	class Vessel : ParameterProviderComponent, IOwnVessel
	{
		/// <summary>
		/// Persisted under ParameterText.InstrumentPosition.ShipLengthString; default 50 m, allowed
		/// range 0 to 300 m.
		/// </summary>
		internal readonly DoubleParameter _shipLength = new DoubleParameter();
		internal readonly DoubleParameter _shipWidth = new DoubleParameter();
		/// <summary>
		/// The reference point that is located on the vessel.
		/// The reference point contain position (depth, latitude, longitude), attitude (heading, pitch, roll,
		/// heave, surge, sway, heading rate and up down velocity)
		/// </summary>
		public readonly Point ReferencePoint = new Point();
		/// <summary>
		/// All points but the reference point are Via-points.
		/// </summary>
		private readonly Dictionary<String, Point> _viaPoints = new Dictionary<string, Point>();
		public Dictionary<string, Point> ViaPoints { get { return _viaPoints; } }
		/// <summary>
		/// Name of the vessel from configuration.
		/// </summary>
		public string VesselName;
		public double Length;
		public double Width;
		public double Draft;
		public double WaterLine;
		/// <summary>
		/// position transformer from locla vessel coordinates to world coordinate system
		/// </summary>
		private readonly PositionTransform _positionTransform = new PositionTransform();

		/// <summary>
		/// This interface is from owneship manager. Due to component order initialisation 
		/// problems, this interface is set after otherwise 
		/// initialisation.
		/// </summary>
		public IOwnshipUtility OwnshipUtility { private get; set; }

		/// <summary>
		/// Storage for persistent data
		/// </summary>
		private IHierarchicalParameterStg _configStorage;

		private const Double EPSILON = 0.001;


		internal Vessel()
		{
			// The parameters are registered here, before configuration is loaded;
			// OnLoadConfiguration later overwrites their values and only then hooks the change
			// handlers, so loading does not write back to storage.
			Add(_shipLength.Initialize(ParameterText.InstrumentPosition.ShipLengthString, "Length of vessel [m]", 50, 0, 300, 50));
			Add(_shipWidth.Initialize(ParameterText.InstrumentPosition.ShipWidthString, "Width of vessel [m]", 10, 0, 300, 10));
			Add(ReferencePoint.Installation.OffsetX.Initialize(ParameterText.InstrumentPosition.ShipOrigoXString, "Ships origo [m]. Origo position relative half vessel length.", 0, -300, 300, 0));
			Add(ReferencePoint.Installation.OffsetY.Initialize(ParameterText.InstrumentPosition.ShipOrigoYString, "Ships origo [m]. Origo position relative half vessel width.", 0, -300, 300, 0));
			Add(ReferencePoint.Installation.OffsetZ.Initialize(ParameterText.InstrumentPosition.ShipOrigoZString, "Ships origo [m]. Origo position above vessel keel.", 0, -30, 30, 0));
		}

		internal void AddParametersToOwner(Action<ParameterBase> adder)
		{
			foreach (Point p in _viaPoints.Values)
			{
				// Each via point's current offset is passed as the default, so the registered
				// parameter starts at the loaded value. Names are the point name plus a suffix,
				// e.g. "GpsOffsetX" for a point named "Gps".
				Add(p.Installation.OffsetX.Initialize(p.Name + "OffsetX", p.Name + " offset relative origo in meters", p.Installation.OffsetX, -300, 300, 0));
				Add(p.Installation.OffsetY.Initialize(p.Name + "OffsetY", p.Name + " offset relative origo in meters", p.Installation.OffsetY, -300, 300, 0));
				Add(p.Installation.OffsetZ.Initialize(p.Name + "OffsetZ", p.Name + " offset relative origo in meters", p.Installation.OffsetZ, -300, 300, 0));

				Add(p.Installation.AlphaX.Initialize(p.Name + "AlphaX", p.Name + " rotation around X", p.Installation.AlphaX, -360, 360, 0));
				Add(p.Installation.AlphaY.Initialize(p.Name + "AlphaY", p.Name + " rotation around Y", p.Installation.AlphaY, -360, 360, 0));
				Add(p.Installation.AlphaZ.Initialize(p.Name + "AlphaZ", p.Name + " rotation around Z", p.Installation.AlphaZ, -360, 360, 0));
			}
		}

		protected override bool OnLoadConfiguration()
		{
			if (ConfigStg == null)
			{
				return false;
			}

			// Name of the component
			ComponentName = "Vessel";
			// Name of the vessel
			VesselName = ConfigStg.GetValue("Name", "MyVessel");

			// Length and width of the ship

			_shipLength.Set(ConfigStg.GetValue(ParameterText.InstrumentPosition.ShipLengthString, _shipLength));
			_shipWidth.Set(ConfigStg.GetValue(ParameterText.InstrumentPosition.ShipWidthString, _shipWidth));

			// A missing origo key falls back to 0, not to the parameter's current value as length
			// and width do.
			ReferencePoint.Installation.OffsetX.Set(ConfigStg.GetValue(ParameterText.InstrumentPosition.ShipOrigoXString, 0.0));
			ReferencePoint.Installation.OffsetY.Set(ConfigStg.GetValue(ParameterText.InstrumentPosition.ShipOrigoYString, 0.0));
			ReferencePoint.Installation.OffsetZ.Set(ConfigStg.GetValue(ParameterText.InstrumentPosition.ShipOrigoZString, 0.0));

			// Subscribed after the values are set, so the Set calls above do not echo the loaded
			// values back into ConfigStg.
			_shipLength.ParameterValueChanged += ParameterValueChanged;
			_shipWidth.ParameterValueChanged += ParameterValueChanged;

			ReferencePoint.Installation.OffsetX.ParameterValueChanged += ParameterValueChanged;
			ReferencePoint.Installation.OffsetY.ParameterValueChanged += ParameterValueChanged;
			ReferencePoint.Installation.OffsetZ.ParameterValueChanged += ParameterValueChanged;

			// "ViaPoints" substorage
			_configStorage = ConfigStg.Clone("ViaPoints");

			// A sub-storage whose point fails to load is skipped. Two points with the same Name
			// make Dictionary.Add throw.
			foreach (string name in _configStorage.GetSubStgs())
			{
				Point point = new Point();
				// load configuration for each point, and add to the collection of points
				if (point.LoadConfiguration(_configStorage.Clone(name), ""))
				{
					_viaPoints.Add(point.Name, point);
				}
			}

			// The history list is created on every load, which discards any earlier track.
			_historyPoints = new VesselHistoryPointList(6, 60);

			return true;
		}

		private void ParameterValueChanged(DoubleParameter sender, ParameterValueChangedEventArgs<double> args)
		{
			if (ConfigStg != null)
			{
				ConfigStg.SetValue(args.Name, args.Value);
			}
		}

		protected override bool OnAcquireServices()
		{
			// OwnshipUtility is set after construction; acquiring services fails until it has been
			// assigned.
			if (OwnshipUtility == null)
			{
				return false;
			}
			OwnshipUtility.OperationModeChanged += OwnshipUtilityOperationModeChanged;
			return base.OnAcquireServices();
		}

		protected override bool OnReleaseServices()
		{
			if (OwnshipUtility == null)
			{
				return false;
			}
			OwnshipUtility.OperationModeChanged -= OwnshipUtilityOperationModeChanged;
			return base.OnReleaseServices();
		}

		private void OwnshipUtilityOperationModeChanged(OperationMode newMode)
		{
			// Both the enter-replay and the leave-replay path start a fresh track, so live and
			// replayed positions are never joined.
			if (_historyPoints != null)
			{
				_historyPoints.Clear();
			}

			if (newMode == OperationMode.Replay)
			{
				// Create new buffer for return live
				if (_returnFromReplay == null)
				{
					_returnFromReplay = new ReturnFromReplayVesselValues();
					_returnFromReplay.ShipLengthAndWidth.Len = ShipLength;
					_returnFromReplay.ShipLengthAndWidth.Wid = ShipWidth;
					_returnFromReplay.OriginOffsetFromCenter = ReferencePoint.Installation.Offset;
				}
				foreach (KeyValuePair<string, Point> point in ViaPoints)
				{
					if (point.Value.Installation.ReturnFromReplay == null)
					{
						point.Value.Installation.ReturnFromReplay = new Installation.ReturnFromReplayInstallationValues();
						point.Value.Installation.ReturnFromReplay.Offset = point.Value.Installation.Offset;
						point.Value.Installation.ReturnFromReplay.Alpha = point.Value.Installation.Alpha;
					}
				}
			}
			else
			{
				// Ship size and origo are restored before the via points are restored.
				if (_returnFromReplay != null)
				{
					// Setting vessel offsets calls LocationChanged events of vessel points, which in turn set the installations
					SetShipParameters(_returnFromReplay.ShipLengthAndWidth, _returnFromReplay.OriginOffsetFromCenter);
					_returnFromReplay = null;
				}
				foreach (KeyValuePair<string, Point> point in ViaPoints)
				{
					if (point.Value.Installation.ReturnFromReplay != null)
					{
						// The via points' own live offsets and angles are applied again here, and
						// each snapshot is cleared so the next replay takes a new one.
						point.Value.SetInstallationOffset(point.Value.Installation.ReturnFromReplay.Offset);
						point.Value.SetInstallationAlpha(point.Value.Installation.ReturnFromReplay.Alpha);
						point.Value.Installation.ReturnFromReplay = null;
					}
				}
			}
		}

		internal void OffsetPosition(Double refLatDeg, Double refLonDeg, Double refDepthM, 
			Double rollDeg, Double pitchDeg, Double headingDeg, 
			Installation offset, out Double latDeg, out Double lonDeg, out Double depthM)
		{
			// Set the phisical orientarion from the reference point.
			_positionTransform.SetMru(rollDeg, pitchDeg, headingDeg);
			// Sets the shared _positionTransform state. The MRU and position must be set before
			// every Htcs2World call, because CorrectPosition uses the same instance.
			_positionTransform.SetPosition(refLatDeg, refLonDeg, refDepthM);

			latDeg = 0;
			lonDeg = 0;
			depthM = 0;
			// Transform local vessel coordinates to world coordinates.
			_positionTransform.Htcs2World(offset.OffsetX, offset.OffsetY, offset.OffsetZ,
				out latDeg, out lonDeg, out depthM);
		}

		internal void OffsetPosition(Double refLatDeg, Double refLonDeg, Double refDepthM,
			Double rollDeg, Double pitchDeg, Double headingDeg,
			Double offsetX, Double offsetY, Double offsetZ, out Double latDeg, out Double lonDeg, out Double depthM)
		{
			// Set the phisical orientarion from the reference point.
			_positionTransform.SetMru(rollDeg, pitchDeg, headingDeg);
			_positionTransform.SetPosition(refLatDeg, refLonDeg, refDepthM);

			latDeg = 0;
			lonDeg = 0;
			depthM = 0;
			// Transform local vessel coordinates to world coordinates.
			_positionTransform.Htcs2World(offsetX, offsetY, offsetZ,
				out latDeg, out lonDeg, out depthM);
		}

		internal Double DegToRad(Double degVal)
		{
			return degVal * Math.PI / 180.0;
		}

		/// <summary>
		/// Moves a sensor position to the vessel origo by applying the negated via-point offset. An
		/// unknown instrumenPosition uses a zero offset, so the position is only copied. Returns
		/// true only when a history point was added.
		/// </summary>
		internal Boolean CorrectPosition(String instrumenPosition, IParameterValue<Double> latitudeDegParameter, IParameterValue<Double> longitudeDegParameter,
			Double rollDeg, Double pitchDeg, Double headingDeg)
		{
			// Variables to save timestamp of original position and corrected depth
			UInt64 timestamp = latitudeDegParameter.Timestamp;
			Double xOffset = 0;
			Double yOffset = 0;
			Double zOffset = 0;

			// Test if there exists an installation for input data, if not, this correction is skipped
			if (ViaPoints.ContainsKey(instrumenPosition))
			{
				Point p = ViaPoints[instrumenPosition];
				xOffset = -p.Installation.OffsetX;
				yOffset = -p.Installation.OffsetY;
				zOffset = -p.Installation.OffsetZ;
			}

			// Temporary storage for longitude and latitude
			Double latitudeDeg = latitudeDegParameter.UnCorrectedBestValue;
			Double longitudeDeg = longitudeDegParameter.UnCorrectedBestValue;
			Double height = 0.0;

			_positionTransform.SetMru(rollDeg, pitchDeg, headingDeg);
			// Depth is fixed at 0, so only latitude and longitude are corrected; the height output
			// is not stored in the parameters.
			_positionTransform.SetPosition(latitudeDegParameter.UnCorrectedBestValue, longitudeDegParameter.UnCorrectedBestValue, 0.0);
			_positionTransform.Tcs2World(xOffset, yOffset, zOffset, out latitudeDeg, out longitudeDeg, out height);

			// Store remaining data
			latitudeDegParameter.Value = latitudeDeg;
			longitudeDegParameter.Value = longitudeDeg;

			// A zero timestamp is treated as no time, and nothing goes into the track.
			if (_historyPoints != null && timestamp != 0)
			{
				Double orignLatitudeDeg, orignLongitudeDeg, origHeight;
				var origin = OriginOffsetFromCenter;
				// Shifts the corrected position with heading only (roll and pitch are 0) by
				// -(ShipLength/2 + origin.X) and -origin.Y. Example: length 50 and origin.X 0 give
				// -25 m along X.
				OffsetPosition(latitudeDegParameter.Value, longitudeDegParameter.Value, 0,
					0, 0, headingDeg, -(ShipLength / 2 + origin.X), -origin.Y,
					0, out orignLatitudeDeg, out orignLongitudeDeg, out origHeight);

				Double latitudeRad = DegToRad(orignLatitudeDeg);
				Double longitudeRad = DegToRad(orignLongitudeDeg);

				if (_historyPoints.CheckTime(timestamp))
				{
					_historyPoints.AddHistoryPoint(new HistoryPoint(latitudeRad, longitudeRad, origHeight, timestamp));
					return true;
				}
				// When the timestamp is not accepted and CheckTimeWrap reports a wrap, the track
				// is cleared so it does not mix times from before and after the wrap.
				if (_historyPoints.CheckTimeWrap(timestamp))
				{
					_historyPoints.Clear();
				}
			}
			return false;
		}

		/// <summary>
		/// This method calculates the ships origo depth from a vertical depth.
		/// </summary>
		internal Boolean CalculateVesselOrigoDepth(String instrumenPosition, Double depth, 
			Double rollRad, Double pitchRad, out Double origoDepth)
		{
			// Test if there exists an installation for input data, if not, this correction is skipped
			if (ViaPoints.ContainsKey(instrumenPosition))
			{
				// A new Point stands for the origo, which is offset 0,0,0.
				Point thisPoint = new Point();
				PositionInformation posInfo;
				// Get the position from the original point, to this point (always the origo).
				_positionTransform.RelativePositionBetweenPoints(_viaPoints[instrumenPosition], thisPoint, 
					rollRad, pitchRad, out posInfo);
				
				// Example: a depth of 5 m with RelativeZ -1.2 gives an origo depth of 3.8 m. An
				// unknown point returns the depth unchanged and false.
				origoDepth = depth + posInfo.RelativeZ;

				return true;
			}
			origoDepth = depth;
			return false;
		}

		internal void ResetTrackLine()
		{
			// _historyPoints is only created in OnLoadConfiguration; calling this before a
			// successful load throws NullReferenceException. The same holds for
			// ClearTrackLineHistory.
			_historyPoints.Clear();
		}

		#region IVessel

		public Double ShipLength { get { return _shipLength.Value; } }

		public Double ShipWidth { get { return _shipWidth.Value; } }

		public Vector1 OriginOffsetFromCenter { get { return ReferencePoint.Installation.Offset; } }

		public void SetShipParameters(Size1 shipDimension, Vector1 originOffsetFromCenter)
		{
			_shipLength.Set(shipDimension.Len);
			_shipWidth.Set(shipDimension.Wid);
			ReferencePoint.SetInstallationOffset(originOffsetFromCenter);
		}

		public IHistoryList<HistoryPoint> TrackLineHistory { get { return _historyPoints; } }


		public void ClearTrackLineHistory()
		{
			_historyPoints.Clear();
		}
	
		#endregion

		#region For subscriptions to location changed events

		internal void SubscribeLocationChange(String pointName, EventHandler<InstallationUpdateArgs> action)
		{
			foreach (Point p in _viaPoints.Values)
			{
				// Matches on Point.Name and stops at the first match; an unknown name does
				// nothing.
				if (p.Name == pointName)
				{
					p.SubscribeLocationChange(action);
					break;
				}
			}
		}

		internal void UnSubscribeLocationChange(String pointName, EventHandler<InstallationUpdateArgs> action)
		{
			foreach (Point p in _viaPoints.Values)
			{
				if (p.Name == pointName)
				{
					p.UnSubscribeLocationChange(action);
					break;
				}
			}
		}

		#endregion

		#region Return from replay data

		internal class ReturnFromReplayVesselValues
		{
			public Size1 ShipLengthAndWidth;
			public Vector1 OriginOffsetFromCenter;
		}
		private ReturnFromReplayVesselValues _returnFromReplay = null;

		#endregion

		/// <summary>
		/// Elements that are valid after events
		/// </summary>
		private VesselHistoryPointList _historyPoints = null;
	}
}
