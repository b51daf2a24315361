/*
 * Holds the caption, label, text and keyboard visibility for a licence dialog that hides Apply and
 * makes OK the default button. ParseLicenceString strips the input down to its hexadecimal
 * characters and enables OK only for a 35-character result.
 */
using System.Linq;
using System.Windows;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;

namespace Lornevia.FormsAndControls.CommonWpfForms
{

	public class LicenceInputFormViewModel : FormViewModel
	{
		#region Fields
		private const string HexCharacters = "0123456789ABCDEF";
		private string _inputString;
		private string _inputLabel = "Input String: ";
		private string _inputCaption = "Caption";
		private Visibility _keyboardVisibility;

		#endregion

		#region Constructor
		public LicenceInputFormViewModel()
		{
			ApplyButtonVisibility = Visibility.Collapsed;
			OkIsDefault = true;
		}
		#endregion

		#region Properties

		public Visibility
			KeyboardVisibility
		{
			get
			{
				return _keyboardVisibility;
			}
			set
			{
				_keyboardVisibility = value;
				Notify("KeyboardVisibility");
			}
		}

		public string
			InputLabel
		{
			get
			{
				return _inputLabel;
			}
			set
			{
				_inputLabel = value;
				Notify("InputLabel");
			}
		}

		public string
			InputCaption
		{
			get
			{
				return _inputCaption;
			}
			set
			{
				_inputCaption = value;
				Notify("InputCaption");
			}
		}

		public string
			InputString
		{
			get
			{
				return _inputString;
			}
			set
			{
				_inputString = value;
				Notify("InputString");
			}
		}
		#endregion
		#region Core Methods

		/// <summary>
		/// inputString must not be null. Each run of hex characters is appended in order, so "ab-12
		/// x3" becomes "AB-12 X3" and then "AB123"; all other characters are dropped.
		/// </summary>
		public string ParseLicenceString(string inputString)
		{
			int inputCharacter = 0;
			string parsedLicence = "";
			inputString = inputString.ToUpper();
			while (inputCharacter < inputString.Length)
			{
				while (inputCharacter < inputString.Length && !HexCharacters.Contains(inputString[inputCharacter]))
				{
					inputCharacter++;
				}
				if (inputCharacter < inputString.Length)
				{
					int startPos = inputCharacter;

					while (inputCharacter < inputString.Length && HexCharacters.Contains(inputString[inputCharacter]))
					{
						inputCharacter++;
					}
					int length = inputCharacter - startPos;

					parsedLicence = parsedLicence + inputString.Substring(startPos, length);
				}
			}
			OkIsEnabled = false;
			// A 35-character result loses its first character, leaving 34, and enables OK; any
			// other length is returned unchanged with OK disabled.
			if (parsedLicence.Length == 35)
			{
				parsedLicence = parsedLicence.Substring(1, 34);
				OkIsEnabled = true;
			}
			return parsedLicence;
		}
		#endregion
	}
}
