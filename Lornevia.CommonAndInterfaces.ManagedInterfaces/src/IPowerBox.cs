using System.Collections.Generic;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	/// <summary>
	/// Start must succeed before plug status can be read or plugs switched.
	/// </summary>
	public interface IPowerBox
	{
		/// <summary>
		/// Start communication with PowerBox.
		/// </summary>
		/// <returns>True if started else false.</returns>
		bool Start();

		/// <summary>
		/// Stops communication with PowerBox.
		/// </summary>
		void Stop();

		/// <summary>
		/// Returns a Dictionary with the power status for each plug.
		/// </summary>
		/// <param name="timeout">time to wait for response in ms.</param>
		/// <returns>
		/// Dictionary where boolean is: on = true and off = false.</returns>
		Dictionary<string, IPlugStatus> ReadPlugStatus(int timeout);

		/// <summary>
		/// Turn the PowerBox power on or off.
		/// </summary>
		/// <param name="on">power on if true, off if false.</param>
		void TurnOn(bool on);

		/// <summary>
		/// Turn on a plug.
		/// </summary>
		/// <param name="plugNo">PowerBox plug number</param>
		/// <param name="on">on if true, off if false</param>
		void TurnOn(int plugNo, bool on);
	}
}
