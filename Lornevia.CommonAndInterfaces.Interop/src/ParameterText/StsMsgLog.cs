/*
 * Turns two native texts, MuteAllMessageSound and NoMessageDialogPopup, into strings, or null
 * where the native pointer is null.
 */
namespace Lornevia.CommonAndInterfaces.Interop.ParameterText
{
	public class StsMsgLog
	{
		public static unsafe string MuteAllMessageSoundString
		{
			get
			{
				sbyte* ptr = NativeTexts.MuteAllMessageSound;
				return (ptr == null) ? null : new string(ptr);
			}
		}

		public static unsafe string NoMessageDialogPopupString
		{
			get
			{
				sbyte* ptr = NativeTexts.NoMessageDialogPopup;
				return (ptr == null) ? null : new string(ptr);
			}
		}
	}
}
