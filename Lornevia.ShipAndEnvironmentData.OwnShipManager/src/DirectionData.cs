/*
 * Keeps the own ship's heading and course in degrees, fills them from the best available telegram
 * values, and passes on every change. After LoadConfiguration and AcquireServices,
 * UpdateValueLists subscribes BearingOnTelegramValueChanged to each bearing telegram value. That
 * handler lets the deriver pick a value and writes it into the two parameters. The parameters'
 * ValueChanged handlers then raise HeadingChanged (in radians) or CourseChanged (in degrees) and
 * hand the value to the shared Navigation object. A manually entered heading skips the telegrams
 * and can also be copied into course, and the heading selection and source overrule are saved back
 * to configuration when they change.
 */
using System;
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.GeoTransform;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Utility;

namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
	/// <summary>
	/// DirectionData holds the data that is used for course and heading.
	/// </summary>
	internal class DirectionData : IObjectRunControl
	{
		private readonly ITelegramUsageMap _telegramUsageMap;
		private readonly IParameterProviderWrapper _parameterProvider;
		/// <summary>
		/// Null until LoadConfiguration casts the config manager into it;
		/// HeadingToBeUsedValueChanged skips writing while it is still null.
		/// </summary>
		private IHierarchicalParameterStg _configurationStorage;
		private readonly Navigation _navigation;

		/// <summary>
		/// Source name reported by the deriver on the last telegram-driven heading update; it is
		/// not updated while heading is manual.
		/// </summary>
		public string ActualHeadingDataSourceUsed { get; set; }
		/// <summary>
		/// Set only by UpdateValueLists to the telegram with the lowest priority number; live
		/// telegram updates do not change it.
		/// </summary>
		public string ActualHeadingDataSourceUsedInReplay { get; set; }

		#region Course

		public event Action<CourseValueWithTimeStamp> CourseChanged;
		private CourseValueWithTimeStamp CurrentCourseWithTimeStamp { get { return new CourseValueWithTimeStamp(CourseDegParameterValue.Value, CourseDegParameterValue.Timestamp); } }
		private double CurrentHeading { get { return Helpers.ToRadians(HeadingDegParameterValue.Value); } }
		public double CurrentCourse { get { return CourseDegParameterValue.Value; } }

		#endregion

		#region Heading

		private HeadingValueWithTimeStamp CurrentHeadingWithTimeStamp { get { return new HeadingValueWithTimeStamp(Helpers.ToRadians(HeadingDegParameterValue.Value), HeadingDegParameterValue.Timestamp); } }
		public event Action<HeadingValueWithTimeStamp> HeadingChanged;

		#endregion

		#region Parameters

		/// <summary>
		/// Heading is stored in degrees, but HeadingChanged subscribers receive it converted to
		/// radians, while course stays in degrees for CourseChanged.
		/// </summary>
		internal readonly DoubleParameterValue HeadingDegParameterValue = new DoubleParameterValue(OwnShipParam.HeadingString, "Vessel Heading [deg]", 0, -400, 800, 0);
		internal readonly DoubleParameterValue CourseDegParameterValue = new DoubleParameterValue(OwnShipParam.CourseString, "Vessel course over ground [deg]", 0, -400, 800, 0);

		internal readonly StringParameter HeadingToBeUsed = new StringParameter();
		internal StringParameter HeadingPriorityOverrule = new StringParameter();

		#endregion

		/// <summary>
		/// Chooses the best value for a parameter from _directionValueList, as called in
		/// BearingOnTelegramValueChanged.
		/// </summary>
		readonly NavigationValueDeriver _navigationValueDeriver = new NavigationValueDeriver();

		// Cached list of parameterBase values
		List<ITelegramValue> _directionValueList = new List<ITelegramValue>();

		internal DirectionData(
			ITelegramUsageMap telegramUsageMap,
			IParameterProviderWrapper parameterProvider,
			Navigation navigation)
		{
			_telegramUsageMap = telegramUsageMap;
			_parameterProvider = parameterProvider;
			_navigation = navigation;

			// Limits HeadingToBeUsed to the tow-body or own-ship choice through a value-list
			// attribute, with own ship as the initial value.
			HeadingToBeUsed.Initialize(OwnShipParam.HeadingToBeUsedString, "Selections: '" + OwnShipParam.HeadingToBeUsedTowBodyString + "' or '" + OwnShipParam.HeadingToBeUsedOwnShipString + "'", OwnShipParam.HeadingToBeUsedOwnShipString);
			string valueList = OwnShipParam.HeadingToBeUsedTowBodyString + ParamAttributes.ValueListSeparator + OwnShipParam.HeadingToBeUsedOwnShipString;
			HeadingToBeUsed.AddAttribute(ParamAttributes.ValueList, valueList);

			HeadingToBeUsed.ValueChanged += HeadingToBeUsedValueChanged;

			HeadingDegParameterValue.AddAttribute("AngleType", "deg");
			CourseDegParameterValue.AddAttribute("AngleType", "deg");
			HeadingPriorityOverrule.Initialize("HeadingPriorityOverrule", "String controlling what telegram to use. In auto the telegram priority from configuration is used.", "");
		}

		/// <summary>
		/// Reads Value and Timestamp back from the parameter instead of using the arguments, and
		/// notifies local subscribers before Navigation.
		/// </summary>
		private void CourseDegParameterOnValueChanged(double parameterValue, ulong time)
		{
			var courseValue = new CourseValueWithTimeStamp(CourseDegParameterValue.Value, CourseDegParameterValue.Timestamp);
			var handler = CourseChanged;
			if (handler != null)
				handler(courseValue);

			_navigation.OnCourseChanged(courseValue);
		}

		/// <summary>
		/// Same path as course, but heading is converted to radians first, so 180 degrees is sent
		/// out as about 3.1416.
		/// </summary>
		private void HeadingDegParameterOnValueChanged(double parameterValue, ulong time)
		{
			var headingValue = new HeadingValueWithTimeStamp(Helpers.ToRadians(this.HeadingDegParameterValue.Value), this.HeadingDegParameterValue.Timestamp);
			var handler = this.HeadingChanged;

			if (handler != null)
				handler(headingValue);

			this._navigation.OnHeadingChanged(headingValue);
		}

		/// <summary>
		/// Acts only when the heading is manual; for telegram-driven values this handler does
		/// nothing.
		/// </summary>
		private void HeadingDegParameterValueOnParameterValueChanged(IParameterValue telegramValue)
		{
			if (HeadingDegParameterValue.IsManual == true)
			{
				HeadingDegParameterValue.TimedUpdate(HeadingDegParameterValue.Value, HeadingDegParameterValue.Timestamp);
				HeadingDegParameterValue.InputStatus = InputStatus.Manual;

				if (_navigation != null)
				{
					_navigation.TrigManualHeadingEvent();

					// If course is not Auto then put it to manual and set the new course to the manual heading
					if (CourseDegParameterValue.InputStatus != InputStatus.Auto)
					{
						// Course follows the manual heading unless it is on Auto: a manual heading
						// of 270 also sets course to 270 and marks it manual.
						CourseDegParameterValue.TimedUpdate(HeadingDegParameterValue.Value, HeadingDegParameterValue.Timestamp);
						CourseDegParameterValue.InputStatus = InputStatus.Manual;
					}

					// Runs whether or not course was copied from heading.
					_navigation.DeriveSpeedAthwartFromCourse();
				}
			}
		}

		/// <summary>
		/// Must run before UpdateValueLists attaches the overrule handler, because that handler
		/// writes to this storage; the overrule becomes Auto when HeadingSource is not stored.
		/// </summary>
		public void LoadConfiguration(object pUnkConfigManager)
		{
			_configurationStorage = (IHierarchicalParameterStg)pUnkConfigManager;

			HeadingPriorityOverrule.Set(_configurationStorage.GetValue("HeadingSource", "Auto"));
			HeadingToBeUsed.Set(_configurationStorage.GetValue(OwnShipParam.HeadingToBeUsedString, HeadingToBeUsed));
		}

		/// <summary>
		/// ReleaseServices removes these same three handlers.
		/// </summary>
		public void AcquireServices(object pUnkRunContext)
		{
			((DoubleParameter)CourseDegParameterValue.ParameterBase).ValueChanged += CourseDegParameterOnValueChanged;
			((DoubleParameter)HeadingDegParameterValue.ParameterBase).ValueChanged += HeadingDegParameterOnValueChanged;
			HeadingDegParameterValue.OnParameterValueChanged += HeadingDegParameterValueOnParameterValueChanged;
		}

		public void Start()
		{ }

		public void ReleaseServices()
		{
			((DoubleParameter)CourseDegParameterValue.ParameterBase).ValueChanged -= CourseDegParameterOnValueChanged;
			((DoubleParameter)HeadingDegParameterValue.ParameterBase).ValueChanged -= HeadingDegParameterOnValueChanged;
			HeadingDegParameterValue.OnParameterValueChanged -= HeadingDegParameterValueOnParameterValueChanged;
		}

		public void Stop()
		{ }

		/// <summary>
		/// Saves the new selection, but only once the configuration storage has been loaded.
		/// </summary>
		private void HeadingToBeUsedValueChanged(string parameterValue, ulong time)
		{
			if (_configurationStorage != null)
				_configurationStorage.SetValue(OwnShipParam.HeadingToBeUsedString, parameterValue);
		}

		/// <summary>
		/// Delegates to the heading parameter's ValueByTime, so the result is in degrees.
		/// </summary>
		public double GetHeadingValueByTime(ulong time)
		{
			return HeadingDegParameterValue.ValueByTime(time);
		}

		/// <summary>
		/// Detaches from every value in the current list and from the overrule, then empties the
		/// list; calling this before UpdateValueLists keeps each value subscribed only once.
		/// </summary>
		public void ResetValueLists()
		{
			foreach (ITelegramValue value in _directionValueList)
			{
				var bearingTelegramValue = value as ITelegramValue<Double>;
				if (bearingTelegramValue != null)
				{
					bearingTelegramValue.OnTelegramValueChanged -= BearingOnTelegramValueChanged;
				}
			}
			HeadingPriorityOverrule.ParameterValueChanged -= DirectionPriorityOverruleParameterValueChanged;
			_directionValueList.Clear();
		}

		public void UpdateValueLists()
		{
			if (_telegramUsageMap != null)
			{
				// Asks for heading, course, true course and magnetic course values as one
				// semicolon-separated name list.
				_directionValueList = _telegramUsageMap.GetValues(OwnShipParam.HeadingString + ";" + OwnShipParam.CourseString + ";CourseTrue;CourseMagnetic");

				// Lower Priority numbers win. With priorities 3, 1, 1 the first value with 1 is
				// kept because the comparison is strict, and a value at 9999 or above is never
				// chosen.
				int highestPrio = 9999;

				// Subscribe to changes
				foreach (ITelegramValue value in _directionValueList)
				{
					var bearingTelegramValue = value as ITelegramValue<Double>;
					if (bearingTelegramValue != null)
					{
						bearingTelegramValue.OnTelegramValueChanged += BearingOnTelegramValueChanged;

						if (highestPrio > bearingTelegramValue.Priority)
						{
							highestPrio = bearingTelegramValue.Priority;
							ActualHeadingDataSourceUsedInReplay = bearingTelegramValue.TelegramName;
						}
					}
				}

				// Navigation fills the overrule parameter from the new list before the change
				// handler below is attached.
				_navigation.UpdatePriorityOverruleParameter(_directionValueList, HeadingPriorityOverrule);

				HeadingPriorityOverrule.ParameterValueChanged += DirectionPriorityOverruleParameterValueChanged;
			}
		}

		/// <summary>
		/// Zeroes both angles and clears their history on any mode change, whatever the new mode
		/// is.
		/// </summary>
		public void ModeChanged(OperationMode newMode)
		{
			// Clear 
			HeadingDegParameterValue.Value = 0.0;
			CourseDegParameterValue.Value = 0.0;
			CourseDegParameterValue.ResetHistory();
			HeadingDegParameterValue.ResetHistory();
		}

		/// <summary>
		/// Saves the chosen source under HeadingSource, the same key LoadConfiguration reads.
		/// </summary>
		private void DirectionPriorityOverruleParameterValueChanged(StringParameter sender, ParameterValueChangedEventArgs<string> args)
		{
			_configurationStorage.SetValue("HeadingSource", args.Value);
		}

		// Subscribe to heading changes and extract new heading data if any available.
		internal void BearingOnTelegramValueChanged(ITelegramValue telegramValue)
		{
			string prioritySource;

			// A manual heading is left unchanged here, but course is still derived below.
			if (HeadingDegParameterValue.IsManual == false)
			{
				// For heading the overrule is passed as both arguments; course uses Auto in place
				// of the first.
				_navigationValueDeriver.DeriveDirections(_directionValueList, HeadingDegParameterValue, out prioritySource, HeadingPriorityOverrule, HeadingPriorityOverrule);
				ActualHeadingDataSourceUsed = prioritySource;

				// Only the telegram that matches the heading's TelegramType, and is not invalid,
				// writes the value; other telegrams only feed the derivation.
				if (telegramValue.TelegramName == HeadingDegParameterValue.TelegramType && telegramValue.InputStatus != InputStatus.Invalid)
				{
					HeadingDegParameterValue.Value = HeadingDegParameterValue.UnCorrectedBestValue;
				}
			}

			_navigationValueDeriver.DeriveDirections(_directionValueList, CourseDegParameterValue, out prioritySource, "Auto", HeadingPriorityOverrule);
			// Course is written whenever the triggering telegram matches its TelegramType.
			if (telegramValue.TelegramName == CourseDegParameterValue.TelegramType)
			{
				CourseDegParameterValue.Value = CourseDegParameterValue.UnCorrectedBestValue;
			}

			// Derive speed athwart if needed
			if (telegramValue.TelegramName == HeadingDegParameterValue.TelegramType || telegramValue.TelegramName == CourseDegParameterValue.TelegramType)
			{
				// Speed athwart is derived again only when a heading or course telegram triggered
				// this call.
				this._navigation.DeriveSpeedAthwartFromCourse();
			}
		}
	}
}
