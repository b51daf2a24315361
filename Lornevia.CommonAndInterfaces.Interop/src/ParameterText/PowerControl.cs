/*
 * Converts the native power-control texts into managed strings. There is one static getter per
 * text; each reads its NativeTexts pointer once, gives null for null and otherwise returns a
 * string decoded up to the first zero byte.
 */
namespace Lornevia.CommonAndInterfaces.Interop.ParameterText
{
	public class PowerControl
	{
		public static unsafe string PowerControlManagerString
		{
			get
			{
				sbyte* ptr = NativeTexts.PowerControlManager;
				return (ptr == null) ? null : new string(ptr);
			}
		}

		/// <summary>
		/// Reads NativeTexts.Voltage just as OwnShipParam.VoltageString does, so both getters
		/// return equal text.
		/// </summary>
		public static unsafe string VoltageString
		{
			get
			{
				sbyte* ptr = NativeTexts.Voltage;
				return (ptr == null) ? null : new string(ptr);
			}
		}

		public static unsafe string LevelString
		{
			get
			{
				sbyte* ptr = NativeTexts.Level;
				return (ptr == null) ? null : new string(ptr);
			}
		}

		/// <summary>
		/// The SHV and SHH power and fan getters read four separate members; one being null does
		/// not affect the others.
		/// </summary>
		public static unsafe string PowerSHVOnOffString
		{
			get
			{
				sbyte* ptr = NativeTexts.PowerSHVOnOff;
				return (ptr == null) ? null : new string(ptr);
			}
		}

		public static unsafe string PowerSHHOnOffString
		{
			get
			{
				sbyte* ptr = NativeTexts.PowerSHHOnOff;
				return (ptr == null) ? null : new string(ptr);
			}
		}

		public static unsafe string PowerFansSHHOnOffString
		{
			get
			{
				sbyte* ptr = NativeTexts.PowerFansSHHOnOff;
				return (ptr == null) ? null : new string(ptr);
			}
		}

		public static unsafe string PowerFansSHVOnOffString
		{
			get
			{
				sbyte* ptr = NativeTexts.PowerFansSHVOnOff;
				return (ptr == null) ? null : new string(ptr);
			}
		}
	}
}
