/*
 * Turns the native ActivateCollectSystemInfo text into a string, null for a null pointer.
 */
namespace Lornevia.CommonAndInterfaces.Interop.ParameterText
{
	public class OperationControl
	{
		public static unsafe string ActivateCollectSystemInfoString
		{
			get
			{
				sbyte* ptr = NativeTexts.ActivateCollectSystemInfo;
				return (ptr == null) ? null : new string(ptr);
			}
		}
	}
}
