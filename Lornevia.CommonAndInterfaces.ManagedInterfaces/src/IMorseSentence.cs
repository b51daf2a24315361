using System.Collections.Generic;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
  /// <summary>
  /// Normal use of Morse software pattern: create a class that returns a List of IBasicMorseElement elements
  /// After creating Morse sentence, transmit it using IMorseTransmitter interface that will be implemented
  /// for all supported Morse output channels (sound, light, controll actions etc...)
  /// </summary>
	public interface IMorseSentence
	{
		/// <summary>
		/// Tokens are transmitted in list order, so the order of the returned list is the Morse
		/// order.
		/// </summary>
		IList<IBasicMorseElement> GetAllTokens();
	}
}
