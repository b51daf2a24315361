/*
 * Turns the native product-name texts into managed strings with one static getter per name. Each
 * getter reads its pointer once, returns null if it is null and otherwise decodes up to the first
 * zero byte.
 */
namespace Lornevia.CommonAndInterfaces.Interop.ParameterText
{
	public class OptionsManagerProductNames
	{
		/// <summary>
		/// Getters keep the member's name plus String, so a product's text is reached only through
		/// that exact identifier.
		/// </summary>
		public static unsafe string ProductNameEK15String
		{
			get
			{
				sbyte* ptr = NativeTexts.ProductNameEK15;
				return (ptr == null) ? null : new string(ptr);
			}
		}

		public static unsafe string ProductNameEK80String
		{
			get
			{
				sbyte* ptr = NativeTexts.ProductNameEK80;
				return (ptr == null) ? null : new string(ptr);
			}
		}

		public static unsafe string ProductNameES70String
		{
			get
			{
				sbyte* ptr = NativeTexts.ProductNameES70;
				return (ptr == null) ? null : new string(ptr);
			}
		}

		public static unsafe string ProductNamePI50String
		{
			get
			{
				sbyte* ptr = NativeTexts.ProductNamePI50;
				return (ptr == null) ? null : new string(ptr);
			}
		}

		public static unsafe string ProductNameSA9510String
		{
			get
			{
				sbyte* ptr = NativeTexts.ProductNameSA9510;
				return (ptr == null) ? null : new string(ptr);
			}
		}

		/// <summary>
		/// Reads NativeTexts.ProductNameSA9510S_Server, a member distinct from ProductNameSA9510,
		/// so the two texts can differ.
		/// </summary>
		public static unsafe string ProductNameSA9510S_ServerString
		{
			get
			{
				sbyte* ptr = NativeTexts.ProductNameSA9510S_Server;
				return (ptr == null) ? null : new string(ptr);
			}
		}

		public static unsafe string ProductNameST2400String
		{
			get
			{
				sbyte* ptr = NativeTexts.ProductNameST2400;
				return (ptr == null) ? null : new string(ptr);
			}
		}

		public static unsafe string ProductNameSN90String
		{
			get
			{
				sbyte* ptr = NativeTexts.ProductNameSN90;
				return (ptr == null) ? null : new string(ptr);
			}
		}
	}
}
