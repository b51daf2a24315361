/*
 * Turns the native texts for instrument-position parameters (ship size and origo, transducer
 * offsets, alpha and installation, and GPS, MRU and radar offsets) into managed strings. Each
 * static getter reads one NativeTexts pointer once, gives null for a null pointer and otherwise
 * builds a new string from the zero-terminated bytes. Nothing is cached or shared between getters,
 * so they are independent and every call decodes afresh.
 */
namespace Lornevia.CommonAndInterfaces.Interop.ParameterText
{
	/// <summary>
	/// Static-only holder; each getter is named after the NativeTexts member it reads, with String
	/// appended.
	/// </summary>
	public class InstrumentPosition
	{
		/// <summary>
		/// Decoding uses Encoding.Default and ends at the first zero byte, so a pointer to a lone
		/// zero byte gives "" rather than null.
		/// </summary>
		public static unsafe string ShipLengthString
		{
			get
			{
				sbyte* ptr = NativeTexts.ShipLength;
				return (ptr == null) ? null : new string(ptr);
			}
		}

		public static unsafe string ShipWidthString
		{
			get
			{
				sbyte* ptr = NativeTexts.ShipWidth;
				return (ptr == null) ? null : new string(ptr);
			}
		}

		/// <summary>
		/// ShipOrigoX, Y and Z read three distinct members; nothing here ties them together or
		/// checks that all three are present.
		/// </summary>
		public static unsafe string ShipOrigoXString
		{
			get
			{
				sbyte* ptr = NativeTexts.ShipOrigoX;
				return (ptr == null) ? null : new string(ptr);
			}
		}

		public static unsafe string ShipOrigoYString
		{
			get
			{
				sbyte* ptr = NativeTexts.ShipOrigoY;
				return (ptr == null) ? null : new string(ptr);
			}
		}

		public static unsafe string ShipOrigoZString
		{
			get
			{
				sbyte* ptr = NativeTexts.ShipOrigoZ;
				return (ptr == null) ? null : new string(ptr);
			}
		}

		/// <summary>
		/// The transducer Offset, Alpha and Installation groups each come in X, Y, Z triples, and
		/// every one reads its own pointer.
		/// </summary>
		public static unsafe string TransducerOffsetXString
		{
			get
			{
				sbyte* ptr = NativeTexts.TransducerOffsetX;
				return (ptr == null) ? null : new string(ptr);
			}
		}

		public static unsafe string TransducerOffsetYString
		{
			get
			{
				sbyte* ptr = NativeTexts.TransducerOffsetY;
				return (ptr == null) ? null : new string(ptr);
			}
		}

		public static unsafe string TransducerOffsetZString
		{
			get
			{
				sbyte* ptr = NativeTexts.TransducerOffsetZ;
				return (ptr == null) ? null : new string(ptr);
			}
		}

		public static unsafe string TransducerAlphaXString
		{
			get
			{
				sbyte* ptr = NativeTexts.TransducerAlphaX;
				return (ptr == null) ? null : new string(ptr);
			}
		}

		public static unsafe string TransducerAlphaYString
		{
			get
			{
				sbyte* ptr = NativeTexts.TransducerAlphaY;
				return (ptr == null) ? null : new string(ptr);
			}
		}

		public static unsafe string TransducerAlphaZString
		{
			get
			{
				sbyte* ptr = NativeTexts.TransducerAlphaZ;
				return (ptr == null) ? null : new string(ptr);
			}
		}

		/// <summary>
		/// From here on the local is named pointer; the read-once, null-check, decode sequence is
		/// unchanged.
		/// </summary>
		public static unsafe string TransducerInstallationXString
		{
			get
			{
				sbyte* pointer = NativeTexts.TransducerInstallationX;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string TransducerInstallationYString
		{
			get
			{
				sbyte* pointer = NativeTexts.TransducerInstallationY;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string TransducerInstallationZString
		{
			get
			{
				sbyte* pointer = NativeTexts.TransducerInstallationZ;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		/// <summary>
		/// A null for one axis, for example GPSOffsetY, does not affect X or Z, so callers must
		/// check each result separately.
		/// </summary>
		public static unsafe string GPSOffsetXString
		{
			get
			{
				sbyte* pointer = NativeTexts.GPSOffsetX;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string GPSOffsetYString
		{
			get
			{
				sbyte* pointer = NativeTexts.GPSOffsetY;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string GPSOffsetZString
		{
			get
			{
				sbyte* pointer = NativeTexts.GPSOffsetZ;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		/// <summary>
		/// MRU has both offset and alpha triples, like the transducer, while GPS and radar have
		/// offset triples only.
		/// </summary>
		public static unsafe string MRUOffsetXString
		{
			get
			{
				sbyte* pointer = NativeTexts.MRUOffsetX;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string MRUOffsetYString
		{
			get
			{
				sbyte* pointer = NativeTexts.MRUOffsetY;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string MRUOffsetZString
		{
			get
			{
				sbyte* pointer = NativeTexts.MRUOffsetZ;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string MRUAlphaXString
		{
			get
			{
				sbyte* pointer = NativeTexts.MRUAlphaX;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string MRUAlphaYString
		{
			get
			{
				sbyte* pointer = NativeTexts.MRUAlphaY;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string MRUAlphaZString
		{
			get
			{
				sbyte* pointer = NativeTexts.MRUAlphaZ;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		/// <summary>
		/// Each getter reaches its text by member name, so adding another axis or sensor here also
		/// needs a matching NativeTexts member.
		/// </summary>
		public static unsafe string RadarOffsetXString
		{
			get
			{
				sbyte* pointer = NativeTexts.RadarOffsetX;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string RadarOffsetYString
		{
			get
			{
				sbyte* pointer = NativeTexts.RadarOffsetY;
				return (pointer == null) ? null : new string(pointer);
			}
		}

		public static unsafe string RadarOffsetZString
		{
			get
			{
				sbyte* pointer = NativeTexts.RadarOffsetZ;
				return (pointer == null) ? null : new string(pointer);
			}
		}
	}
}
