/*
 * Generic immutable pair of a value and a ulong time stamp. Typed subclasses for speed, course,
 * heading, position and surface position only forward to the base constructor and add no members.
 * Each kind of reading therefore gets its own type while sharing Value and TimeStamp.
 */
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.NavigationAndMotion;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	public class ValueWithTimeStamp<T> : IValueWithTimeStamp<T>
	{
		/// <summary>
		/// Both fields are set once in the constructor, but for a reference-type T the referenced
		/// object itself can still change.
		/// </summary>
		private readonly T _value;
		private readonly ulong _timeStamp;

		public T Value { get { return _value; } }
		public ulong TimeStamp { get { return _timeStamp; } }

		/// <summary>
		/// Stores both arguments as given, with no validation.
		/// </summary>
		public ValueWithTimeStamp(T value, ulong timeStamp)
		{
			_value = value;
			_timeStamp = timeStamp;
		}
	}
}

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	public class SpeedValueWithTimeStamp : ValueWithTimeStamp<double>
	{
		public SpeedValueWithTimeStamp(double value, ulong timeStamp)
			: base(value, timeStamp)
		{
		}
	}
}

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	public class CourseValueWithTimeStamp : ValueWithTimeStamp<double>
	{
		public CourseValueWithTimeStamp(double value, ulong timeStamp)
			: base(value, timeStamp)
		{
		}
	}
}

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	public class HeadingValueWithTimeStamp : ValueWithTimeStamp<double>
	{
		public HeadingValueWithTimeStamp(double value, ulong timeStamp)
			: base(value, timeStamp)
		{
		}
	}
}

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	public class PositionWithTimeStamp : ValueWithTimeStamp<PositionInfo>
	{
		public PositionWithTimeStamp(PositionInfo value, ulong timeStamp)
			: base(value, timeStamp)
		{
		}
	}
}
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;

	public class SurfacePositionWithTimeStamp : ValueWithTimeStamp<SurfacePosition>
	{
		public SurfacePositionWithTimeStamp(SurfacePosition value, ulong timeStamp)
			: base(value, timeStamp)
		{
		}
	}
}
