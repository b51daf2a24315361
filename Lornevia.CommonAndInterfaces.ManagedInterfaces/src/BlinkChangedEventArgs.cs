/*
 * Immutable event payload pairing a source string with a blink flag, both set once in the
 * constructor.
 */
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	public class BlinkChangedEventArgs : EventArgs
	{
		public string Source
		{
			get;
			private set;
		}
		public bool Blink
		{
			get;
			private set;
		}

		public BlinkChangedEventArgs(string source, bool blink)
		{
			Source = source;
			Blink = blink;
		}
	}
}
