/*
 * Event payload whose public field holds the newly selected region.
 */
using System;
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
	public class SelectedLayerChangedEventArgs : EventArgs
	{
		public IBaseRegion SelectedLayer;

		public SelectedLayerChangedEventArgs(IBaseRegion selectedLayer)
		{
			SelectedLayer = selectedLayer;
		}
	}
}
