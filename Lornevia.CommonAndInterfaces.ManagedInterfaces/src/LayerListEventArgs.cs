using System.Collections.Generic;
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	/// <summary>
	/// Arguments for the LayerListEvent
	/// </summary>
	public class LayerListEventArgs : EventArgs, ICloneable
	{
		/// <summary>
		/// Create LayerListEventArgs instance
		/// </summary>
		public LayerListEventArgs(List<IDepthLayer> list)
		{
			// The caller's list itself is stored, not a copy.
			LayerList = list;
		}

		/// <summary>
		/// The layer list
		/// </summary>
		public List<IDepthLayer> LayerList { get; private set; }

		/// <summary>
		/// A shallow copy: the clone shares the same list instance, so adding or removing layers
		/// through either one affects both.
		/// </summary>
		public object Clone()
		{
			return MemberwiseClone();
		}
	}
}
