/*
 * Converts the four native market-segment names into managed strings, one static getter each; a
 * null pointer gives null, otherwise the zero-terminated bytes are decoded anew on every read.
 */
namespace Lornevia.CommonAndInterfaces.Interop.ParameterText
{
	public class OptionsManagerMarketSegments
	{
		/// <summary>
		/// Nothing here lists the segments together, so code needing all four must call each
		/// getter.
		/// </summary>
		public static unsafe string MarketSegmentFisheryString
		{
			get
			{
				sbyte* ptr = NativeTexts.MarketSegmentFishery;
				return (ptr == null) ? null : new string(ptr);
			}
		}

		public static unsafe string MarketSegmentNavalString
		{
			get
			{
				sbyte* ptr = NativeTexts.MarketSegmentNaval;
				return (ptr == null) ? null : new string(ptr);
			}
		}

		public static unsafe string MarketSegmentScientificString
		{
			get
			{
				sbyte* ptr = NativeTexts.MarketSegmentScientific;
				return (ptr == null) ? null : new string(ptr);
			}
		}

		public static unsafe string MarketSegmentHydrographyString
		{
			get
			{
				sbyte* ptr = NativeTexts.MarketSegmentHydrography;
				return (ptr == null) ? null : new string(ptr);
			}
		}
	}
}
