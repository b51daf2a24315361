using System;
using System.Linq;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes.NavigationAndMotion
{
    /// <summary>
    /// Helper class fo basic navigation and moiton operations.
    /// </summary>
    public static class NavigationAndMotionDataHelper
    {
        /// <summary>
        /// Returns a default MotionData which has all movements set to 0.
        /// </summary>
        /// <returns>A default MotionData.</returns>
        public static MotionData GetDefaultMotionData()
        {
            // Zero on every axis describes no movement. Each call returns a new instance, so
            // callers may change the result freely.
            return new MotionData()
            {
                Heave = 0,
                Sway = 0,
                Surge = 0,
                Yaw = 0,
                Pitch = 0,
                Roll = 0
            };
        }


        /// <summary>
        /// Returns a set of motion data stamped with the given time.
        /// </summary>
        /// <param name="data">The motion data.</param>
        /// <param name="time">A valid .NET DateTime which will be converted via the ToFileTime() method.</param>
        /// <returns>A MotionDataWithTimeStamp object.</returns>
        public static MotionDataWithTimeStamp GetTimeStampedMotionData(MotionData data, DateTime time)
        {
            // The time goes through GetTime, so it gets the same file-time conversion and the same
            // range limit.
            return new MotionDataWithTimeStamp()
            {
                Time = GetTime(time),
                MotionData = data
            };
        }

        /// <summary>
        /// Returns a default manual setting.
        /// 
        /// Where ManualValue is set to 0 and IsManual is false.
        /// </summary>
        /// <returns>A default ManualSetting.</returns>
		public static ManualSetting GetDefaultManualSetting()
		{
			return new ManualSetting()
			{
				IsManual = false,
				ManualValue = 0
			};
		}


        /// <summary>
        /// Returns a default DoubleValueWithValidity which has its Value
        /// set to 0 and IsValid is false.
        /// </summary>
        /// <returns>A DoubleValueWithValidity.</returns>
		public static DoubleValueWithValidity GetDefaultDoubleValueWithValidity()
		{
			// IsValid is false, so the zero is a placeholder and not a reading.
			return new DoubleValueWithValidity()
			{
				IsValid = false,
				Value = 0
			};
		}

        /// <summary>
        /// Returns a default PositionInfo object.
        /// </summary>
        /// <returns>A PositionInfo object.</returns>
		public static PositionInfo GetDefaultPosition()
		{
			// The position is 0,0 but marked not valid and not manual, so consumers must check the
			// flags and not treat the coordinates as real.
			return new PositionInfo()
			{
				SurfacePosition = new Common.SurfacePosition() { Latitude = 0, Longitude = 0 },
				IsManualSurfacePosition = false,
				IsValidSurfacePosition = false,
				DepthValue = new DoubleValueWithValidity()
				{
					Value = 0,
					IsValid = false
				},
				ManualVesselDepthSetting = new ManualSetting()
				{
					IsManual = false,
					ManualValue = 0
				}
			};
		}

        /// <summary>
        /// Returns a default set of navigation data.
        /// </summary>
        /// <returns>A NavigationData object.</returns>
		public static NavigationData GetDefaultNavigationData()
		{
			// Each member gets its own instance from the helpers, so changing one default leaves
			// the others alone.
			return new NavigationData()
			{
				CourseValue = GetDefaultDoubleValueWithValidity(),
				HeadingValue = GetDefaultDoubleValueWithValidity(),
				SpeedValue = GetDefaultDoubleValueWithValidity(),
				ManualCourseSetting = GetDefaultManualSetting(),
				ManualHeadingSetting = GetDefaultManualSetting(),
				ManualSpeedSetting = GetDefaultManualSetting(),
				Position = GetDefaultPosition()
			};
		}

        /// <summary>
        /// Returns a Lornevia Time object from a DateTime.
        /// </summary>
        /// <param name="time">The date or time to use.</param>
        /// <returns>A Lornevia Time argument.</returns>
		public static Time GetTime(DateTime time)
		{
		    // ToFileTime treats an Unspecified Kind as local and converts to UTC, then counts 100
		    // ns ticks from the Windows file-time epoch. One second after the epoch gives
		    // 10,000,000. Earlier times throw, so the result is never negative when it reaches the
		    // UInt64 conversion.
		    return new Time()
		    {
                Filetime = Convert.ToUInt64(time.ToFileTime())
		    };
		}


        /// <summary>
        /// Returns a time stamped version of NavigationData.
        /// </summary>
        /// <param name="data">The NavigationData to base the time stamped data on.</param>
        /// <param name="time">The time of the data as a .NET DateTime.</param>
        /// <param name="hasTimedOut">True if the sensor data has timed out.</param>
        /// <returns>A NavigationDataWithTimeStamp object.</returns>
        public static NavigationDataWithTimeStamp GetTimeStampedNavigationData(NavigationData data, DateTime time, bool hasTimedOut)
        {
            // HasTimedOut is passed through unchanged and is independent of the validity flags
            // inside data.
            return new NavigationDataWithTimeStamp()
            {
                HasTimedOut = hasTimedOut,
                Time = GetTime(time),
                NavigationData = data
            };
        }
    }

}
