using System;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
	/// <summary>
	/// -Class of data Event arguments
	/// </summary>
	public class InstallationUpdateArgs : EventArgs
	{
		/// <summary>
		/// -Imtialize the class
		/// </summary>
		/// <param name="offset">x,y,z meters</param>
		/// <param name="alpha">x,y,z meters</param>
		public InstallationUpdateArgs(Vector1 offset, Vector1 alpha)
		{
			// Vector1 values are copied into read-only properties, so a receiver cannot change the
			// installation through these args.
			Offset = offset;
			Alpha = alpha;
		}
		/// <summary>
		/// Offset from origo
		/// </summary>
		public Vector1 Offset { get; private set; }
		/// <summary>
		/// Angles for the rotation
		/// </summary>
		public Vector1 Alpha { get; private set; }
	}
}
