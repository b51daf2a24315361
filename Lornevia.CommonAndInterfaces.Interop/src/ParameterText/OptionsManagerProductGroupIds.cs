/*
 * Converts three native product-group texts to strings, one static getter each, returning null
 * where the native pointer is null and a fresh string otherwise.
 */
namespace Lornevia.CommonAndInterfaces.Interop.ParameterText
{
	public class OptionsManagerProductGroupIds
	{
		public static unsafe string ProductGroupEchosounderString
		{
			get
			{
				sbyte* ptr = NativeTexts.ProductGroupEchosounder;
				return (ptr == null) ? null : new string(ptr);
			}
		}

		/// <summary>
		/// Reads its own member, independent of the Echosounder and Trawl texts.
		/// </summary>
		public static unsafe string ProductGroupSonarString
		{
			get
			{
				sbyte* ptr = NativeTexts.ProductGroupSonar;
				return (ptr == null) ? null : new string(ptr);
			}
		}

		public static unsafe string ProductGroupTrawlString
		{
			get
			{
				sbyte* ptr = NativeTexts.ProductGroupTrawl;
				return (ptr == null) ? null : new string(ptr);
			}
		}
	}
}
