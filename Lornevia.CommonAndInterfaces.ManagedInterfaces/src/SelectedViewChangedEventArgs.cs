/*
 * Event payload whose public field holds the newly selected view source.
 */
using System;
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	public class SelectedViewChangedEventArgs : EventArgs
	{
		public IPaneViewSource SelectedView;

		public SelectedViewChangedEventArgs(IPaneViewSource selectedView)
		{
			SelectedView = selectedView;
		}
	}
}
