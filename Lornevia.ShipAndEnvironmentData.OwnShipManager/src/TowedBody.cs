/*
 * Gathers the towed body's sensor readings as named parameters and derives Heading from
 * AzimuthCorrected plus the manual HeadingQuickCalibration, wrapped into 0 to 360 degrees. The
 * constructor wires the change handlers and initializes Heading and HeadingQuickCalibration.
 * AddParametersToOwner then initializes the remaining parameters and hands every parameter to the
 * owner. The calibration value is kept in two places: a hierarchical configuration storage
 * attached by LoadConfiguration or SaveConfiguration, and a persist-state context under the key
 * "CompassDeviation". Sound velocity changes are forwarded as SoundVelocityChanged events.
 */
using System;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using OwnShipParam = Lornevia.CommonAndInterfaces.Interop.ParameterText.OwnShipParam;
using EKText = Lornevia.CommonAndInterfaces.Interop.EKDefinitions.EKText;

namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
	public class TowedBody : IComponentRunControl, ISoundVelocityValueProvider, IPersistStateDN
	{
		/// <summary>
		/// Bit tested in persistStateFlag by LoadState_r; when it is set, the stored calibration is
		/// not loaded.
		/// </summary>
		private const int PersistReadOnlyFlag = 1;

		public string Name { get { return "STTBH"; } }
		public DoubleParameter Salinity = new DoubleParameter();//35 TowedBody CTD
		public DoubleParameter Temperature = new DoubleParameter();
		public DoubleParameter SoundVelocity = new DoubleParameter();
		public DoubleParameter Roll = new DoubleParameter();
		public DoubleParameter Pitch = new DoubleParameter();
		public DoubleParameter Heading = new DoubleParameter();
		public DoubleParameter Azimuth = new DoubleParameter();
		public DoubleParameter AzimuthCorrected = new DoubleParameter();

		public DoubleParameter HeadingQuickCalibration = new DoubleParameter(); // Manual correcgtion factor
		public DoubleParameter CableLength = new DoubleParameter(); // Cable length from winch
		public DoubleParameter HumidityInBody = new DoubleParameter();
		public DoubleParameter TemperatureInBody = new DoubleParameter();
		public DoubleParameter Voltage175 = new DoubleParameter();
		public DoubleParameter Voltage12 = new DoubleParameter();
		public DoubleParameter Voltage6 = new DoubleParameter();
		public DoubleParameter Voltage5 = new DoubleParameter();
		public DoubleParameter Leak = new DoubleParameter();

		public DoubleParameter Altitude = new DoubleParameter();
		public DoubleParameter AltitudeDelayed = new DoubleParameter();

		public DoubleArrayParameter DepthArray = new DoubleArrayParameter();
		public DoubleArrayParameter TowedBodyDepthArray = new DoubleArrayParameter();
	
		/// <summary>
		/// Null until LoadConfiguration or SaveConfiguration assigns it; while it is null,
		/// calibration changes are not written anywhere.
		/// </summary>
		private IHierarchicalParameterStg _configStg
		{
			get;
			set;
		}
		/// <summary>
		/// Constructor
		/// </summary>
		internal TowedBody()
		{
			SoundVelocity.ParameterValueChanged += SoundVelocityParameterValueChanged;

			Heading.TimestampChangedNotificationsEnabled = true;

			// Only AzimuthCorrected drives Heading; the raw Azimuth has no handler, so changing it
			// leaves Heading unchanged.
			AzimuthCorrected.ParameterValueChanged += this.HeadingInputChanged;
			HeadingQuickCalibration.ParameterValueChanged += this.HeadingQuickCalibrationParameterValueChanged;
			// These two parameters are initialized here, so AddParametersToOwner only registers
			// them and does not initialize them again.
			HeadingQuickCalibration.Initialize(OwnShipParam.HeadingQuickCalibrationString, "Azimuth-Heading Manual Correction factor [deg]", 0.0, -180, 180, 0.0);
			// The 0 to 360 range matches what NonNegativeDegrees returns.
			Heading.Initialize(OwnShipParam.HeadingString, "Heading, Towed Body MRU using both Deviation Curve and Manual Correction, [deg]", 0, 0, 360, 0.0);
			Heading.SetAttribute("AngleType", "deg");
		}

		/// <summary>
		/// The owner receives each parameter as Initialize returns it. Timestamp notifications are
		/// switched on only for the sensor values listed at the end; SoundVelocity, both azimuths,
		/// CableLength, Leak, the altitudes and the arrays are left out.
		/// </summary>
		internal void AddParametersToOwner(Action<ParameterBase> adder)
		{

			adder.Invoke(
				Salinity.Initialize(EKText.SalinityString, "Salinity measured by Towed Body CTD probe, [0/00]", 35, 0, 100, 35));
			adder.Invoke(
				Temperature.Initialize(EKText.TemperatureString, "Water Temperature measured by Towed Body CTD probe, [deg]", 5, -5, 50, 5));
			adder.Invoke(
				SoundVelocity.Initialize(EKText.SoundVelocityTransducerString, "SoundVelocity at transducer surface, measured by CTD probe, [m/s]", 1490.0, 1390, 1700, 1500.0));
			adder.Invoke(
				Roll.Initialize(OwnShipParam.RollString, "Bank-Roll, measured by Towed Body MRU, [deg]", 0.0));
			adder.Invoke(
				Pitch.Initialize(OwnShipParam.PitchString, "Elevation-Pitch, measured by Towed Body MRU, [deg]", 0.0));
			adder.Invoke(Heading);
			adder.Invoke(
				Azimuth.Initialize(OwnShipParam.AzimuthString, "Azimuth-Heading, measured by Towed Body MRU, [deg]", 0.0));
			adder.Invoke(
				AzimuthCorrected.Initialize(OwnShipParam.AzimuthCorrectedString, "Azimuth-Heading, Towed Body MRU using Deviation Curve, [deg]", 0.0));
			adder.Invoke(HeadingQuickCalibration);
			adder.Invoke(
				CableLength.Initialize(OwnShipParam.CableLengthString, "Tow cabel length, measured by winch, [m]", 0.0));
			adder.Invoke(
				HumidityInBody.Initialize(OwnShipParam.HumidityInBodyString, "Humidity measured inside TowedBody", 0.0));
			adder.Invoke(
				TemperatureInBody.Initialize(OwnShipParam.TemperatureInBodyString, "Temperature measured inside TowedBody", 0.0));
			adder.Invoke(
				Voltage175.Initialize(OwnShipParam.Voltage175String, "Supply voltage to TowedBody electronics 175V", 0.0));
			adder.Invoke(
				Voltage12.Initialize(OwnShipParam.Voltage12String, "Supply voltage to TowedBody electronics 12V", 0.0));
			adder.Invoke(
				Voltage6.Initialize(OwnShipParam.Voltage6String, "Supply voltage to TowedBody electronics 6V", 0.0));
			adder.Invoke(
				Voltage5.Initialize(OwnShipParam.Voltage5String, "Supply voltage to TowedBody electronics 5V", 0.0));
			adder.Invoke(
				Leak.Initialize(OwnShipParam.LeakString, "Water/Current Leak?", 0.0));
			adder.Invoke(
				Altitude.Initialize(OwnShipParam.AltitudeString, "TowedBody altitude, based on current water depth, under vessel.[m]", 0.0));
			adder.Invoke(
				AltitudeDelayed.Initialize(OwnShipParam.AltitudeDelayedString, "TowedBody altitude, based on recorded water depth TowedBody layback behind vessel.[m]", 0.0));
			// Both depth arrays start empty, with no elements.
			adder.Invoke(
				DepthArray.Initialize(OwnShipParam.DepthBsArrayString, "Array of depth below surface for each meter behind the vessel, as measured along the trackline. [m]", new double[0] { }));
			adder.Invoke(
				TowedBodyDepthArray.Initialize(OwnShipParam.DepthTowedBodyArrayString, "Array of depth for each meter behind the towed body, as measured along the trackline. [m]", new double[0] { }));

			Salinity.TimestampChangedNotificationsEnabled = true;
			Temperature.TimestampChangedNotificationsEnabled = true;
			Roll.TimestampChangedNotificationsEnabled = true;
			Pitch.TimestampChangedNotificationsEnabled = true;
			HumidityInBody.TimestampChangedNotificationsEnabled = true;
			TemperatureInBody.TimestampChangedNotificationsEnabled = true;
			Voltage175.TimestampChangedNotificationsEnabled = true;
			Voltage12.TimestampChangedNotificationsEnabled = true;
			Voltage6.TimestampChangedNotificationsEnabled = true;
			Voltage5.TimestampChangedNotificationsEnabled = true;

		}
		/// <summary>
		/// Load the configuraton
		/// </summary>
		/// <param name="stg">Configuration based on the ship.config installation setting</param>
		public bool LoadConfiguration(IHierarchicalParameterStg stg)
		{

			// The storage is replaced even when stg is null, which detaches any earlier storage. A
			// missing key loads 0.0, and the method returns true in every case.
			_configStg = stg;

			if (_configStg != null)
			{
				HeadingQuickCalibration.Set(_configStg.GetValue(HeadingQuickCalibration.Name, 0.0));
			}

			return true;
		}

		/// <summary>
		/// Not in use at the moment
		/// </summary>
		/// <param name="integrator"></param>
		/// <returns></returns>
		public bool AcquireServices(IServiceProvider integrator)
		{
			return true;
		}
		public bool ReleaseServices()
		{
			return true;
		}

		/// <summary>
		/// Not supported
		/// </summary>
		/// <returns></returns>
		public bool Start()
		{
			// Start and Stop always throw, so callers must not drive this object through run
			// control.
			throw new NotSupportedException();
		}
		/// <summary>
		/// Not supported
		/// </summary>
		/// <returns></returns>
		public bool Stop()
		{
			throw new NotSupportedException();
		}
		/// <summary>
		/// Both values come straight from the SoundVelocity parameter, so they change together
		/// whenever it is updated.
		/// </summary>
		public double CurrentSoundVelocity => SoundVelocity.Value;
        /// <summary>
        /// Readback the timstamp for the current sound velocity.
        /// </summary>
        public ulong TimeStamp => SoundVelocity.TimeStamp;

        #region -- event passons ---
        /// <summary>
        /// Sound velocity change
        /// </summary>
        public event SoundVelocityValueChanged SoundVelocityChanged;

		/// <summary>
		/// With no subscribers the change is dropped. Otherwise the new value is sent with the
		/// parameter's own timestamp.
		/// </summary>
		private void SoundVelocityParameterValueChanged(DoubleParameter sender, ParameterValueChangedEventArgs<double> args)
		{
			if (SoundVelocityChanged == null)
			{
				return;
			}
			SoundVelocityChanged(this, args.Value, sender.TimeStamp);
		}

		/// <summary>
		/// The new calibration is written to the attached configuration storage first, and then
		/// Heading is recomputed with it.
		/// </summary>
		private void HeadingQuickCalibrationParameterValueChanged(DoubleParameter sender, ParameterValueChangedEventArgs<double> args)
		{
			if (_configStg != null)
			{
				_configStg.SetValue(HeadingQuickCalibration.Name, HeadingQuickCalibration.Value);
			}
			HeadingInputChanged(sender, args);

		}
		private void HeadingInputChanged(DoubleParameter sender, ParameterValueChangedEventArgs<double> args)
		{

			// Heading is stamped with AzimuthCorrected's timestamp even when only the calibration
			// changed. Example: azimuth 350 plus calibration 15 gives 365, which wraps to 5.
			Heading.TimedUpdate(NonNegativeDegrees(AzimuthCorrected.Value + HeadingQuickCalibration.Value), AzimuthCorrected.TimeStamp);

		}
		/// <summary>
		/// Shifts the value by whole turns until it lies in [0, 360). For example, -30 becomes 330
		/// and 720 becomes 0. A NaN fails both comparisons and is returned unchanged.
		/// </summary>
		private double NonNegativeDegrees(double degrees)
		{
			while (degrees >= 360)
			{
				degrees -= 360.0;
			}

			while (degrees < 0.0)
			{
				degrees += 360.0;
			}

			return degrees;
		}
		#endregion
	
		/// <summary>
		/// The value is read from the persist-state context under "CompassDeviation", not under the
		/// parameter name used by the configuration storage. If the key is absent, the current
		/// calibration is kept.
		/// </summary>
		public void LoadState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
		{
			result = 0; // Presently not used by PersistStateSite
			ParamStg stg = new ParamStg(pUnkStateContext);
			if ((PersistReadOnlyFlag & persistStateFlag) == 0)
			{
				HeadingQuickCalibration.Value = stg.GetDoubleValue("CompassDeviation", HeadingQuickCalibration.Value);
			}
		}

		/// <summary>
		/// Writes the calibration every time, whatever bits are set in persistStateFlag.
		/// </summary>
		public void SaveState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
		{
			result = 0; // Presently not used by PersistStateSite
			ParamStg stg = new ParamStg(pUnkStateContext);

			stg.SetDoubleValue("CompassDeviation", HeadingQuickCalibration.Value);
		}

		/// <summary>
		/// Attaches the storage for later automatic saving by the calibration change handler, then
		/// writes the current value once. It returns true even when stg is null and nothing is
		/// written.
		/// </summary>
		public bool SaveConfiguration(IHierarchicalParameterStg stg)
		{
			_configStg = stg;

			if (_configStg != null)
			{
				_configStg.SetValue(HeadingQuickCalibration.Name, HeadingQuickCalibration.Value);
			}

			return true;
		}

	}
}
