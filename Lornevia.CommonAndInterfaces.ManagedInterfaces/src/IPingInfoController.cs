namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	using System;

	/// <summary>
	/// Interface for handling optinal ping info controller
	/// </summary>
	public interface IPingInfoController
	{
		/// <summary>
		/// Optional controller; PingExecuted is raised after each ping, separate from
		/// PingInfoEvent.
		/// </summary>
		event EventHandler<PingInfoEventArgs> PingInfoEvent;

		event EventHandler PingExecuted;
	}
}
