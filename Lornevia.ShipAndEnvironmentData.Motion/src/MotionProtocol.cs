using System.Collections.Generic;

namespace Lornevia.ShipAndEnvironmentData.Motion
{
	/// <summary>
	/// The motion protocols in the order they were added: the protocol name written to the port's
	/// Protocol parameter and the name shown in the protocol combo box, both by that index.
	/// </summary>
	public class MotionProtocol
	{
		private readonly List<string> protocolNames = new List<string>();
		private readonly List<string> displayNames = new List<string>();

		/// <summary>
		/// Adds a protocol at the next index.
		/// </summary>
		public void AddProtocol(string protocolName, string displayName)
		{
			protocolNames.Add(protocolName);
			displayNames.Add(displayName);
		}

		/// <summary>
		/// The display name of the protocol at index i.
		/// </summary>
		public string GetDisplayName(int i)
		{
			return displayNames[i];
		}

		/// <summary>
		/// The display name of the protocol with this protocol name; null when none was added.
		/// </summary>
		public string GetDisplayName(string protocolName)
		{
			int i = protocolNames.IndexOf(protocolName);
			return i < 0 ? null : displayNames[i];
		}

		/// <summary>
		/// The protocol name of the protocol at index i.
		/// </summary>
		public string GetProtocolName(int i)
		{
			return protocolNames[i];
		}
	}
}
